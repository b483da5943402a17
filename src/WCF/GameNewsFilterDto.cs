/*
 * Filter settings for a game-news request, written as JSON either directly by SaveToString or
 * nested inside GetGameNews.
 */
using System;
using UnityEngine;

namespace WCF
{
	[System.Serializable]
	public class GameNewsFilterDto
	{
		public string SearchTeam;
		public DateTime NewsFromDate;
		public DateTime NewsToDate;
		public LanguageType LanguageType;
		public GameNewsFilterDto()
		{
		}

		public string SaveToString()
		{
			return JsonUtility.ToJson(this);
		}
	}
}
