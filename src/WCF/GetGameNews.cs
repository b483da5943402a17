/*
 * Request body for fetching game news. The constructor defaults to the first ten items with ten
 * comments each and an empty filter, and SaveToString returns the JSON to send.
 */
using UnityEngine;


namespace WCF
{
	[System.Serializable]
	public class GetGameNews
	{
		public int skip;
		public int take;
		public int numberOfComments;
		public GameNewsFilterDto filter;

		public GetGameNews()
		{
			skip = 0;
			take = 10;
			numberOfComments = 10;
			filter = new GameNewsFilterDto();
		}

		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}
}
