/*
 * One token transaction record with activity type, amount and insert date. insertDate parses the
 * milliseconds from the "/Date(...)/" text on first read, ignores any offset, and caches the
 * result.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace WCF
{
	[System.Serializable]
	public class Token
	{
		public int ActivityType;
		public int Amount;
		[SerializeField]
		private string InsertDate;
		private System.DateTime _InsertDate;
		public object TVRightsType;
		public Token()
		{
		}
		public System.DateTime insertDate 
		{
			get 
			{
				if(_InsertDate.Year == 1)
				{
					// "/Date(1512933147040+0130)/"
					_InsertDate = new DateTime(1970, 1, 1);
					_InsertDate = _InsertDate
						.AddMilliseconds(long.Parse(Regex.Match(InsertDate, @"-?\d+").Value));
				}
				return _InsertDate;
			}
		}
	}
}
