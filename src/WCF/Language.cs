/*
 * Language entry of a Country record: a description and a numeric type.
 */
namespace WCF
{

	[System.Serializable]
	public class Language
	{
		public string Description;
		public int LanguageType;
		public Language()
		{
		}
	}
}
