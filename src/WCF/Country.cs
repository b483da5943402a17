/*
 * Country record from the service, filled by JsonUtility as part of Person, with codes, language,
 * UTC offset and unit type IDs.
 */
namespace WCF
{

	[System.Serializable]
	public class Country
	{
		public int CountryId;
		public int HeightUnitTypeId;
		public string ISO2Code;
		public string ISO3Code;
		public Language Language;
		public string Name;
		public int UTCOffset;
		public int WeightUnitTypeId;
		public Country()
		{
		}
	}
}
