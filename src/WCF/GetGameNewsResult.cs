/*
 * One game-news item from the service, with comments, contents, language codes and a date in text
 * form. The gameNewsDate property parses the "/Date(ms+hhmm)/" text on first read, applies the
 * offset the same way Person.createdDate does, and caches the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace WCF
{
	[System.Serializable]
	public class GetGameNewsResult
	{
		public List<GameNewsComment> GameNewsComments;
		public List<GameNewsContent> GameNewsContents;
		[SerializeField]
		private string GameNewsDate;
		private System.DateTime _GameNewsDate;
		public string GameNewsUid;
		public List<int> Languages;
		public GetGameNewsResult()
	    {
	    }

		public System.DateTime gameNewsDate 
		{
			get 
			{
				if(_GameNewsDate.Year == 1)
				{
					// "/Date(1512933147040+0130)/"
					_GameNewsDate = new DateTime(1970, 1, 1);
					_GameNewsDate = _GameNewsDate
						.AddMilliseconds(long.Parse(Regex.Match(GameNewsDate, @"-?\d+").Value));
					int offset;
					int.TryParse(Regex.Match(GameNewsDate, @"(?<=\d)[+-]\d{4}").Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out offset);
					// An offset of -0245 gives -2*60 + -45 = -165 minutes.
					_GameNewsDate = _GameNewsDate
						.AddMinutes(offset / 100 * 60 + offset % 100);
				}
				return _GameNewsDate;
			}
		}
	}
}
