/*
 * A rookie-promotion offer with its player, price and flags, plus notification, seen and claim
 * dates in "/Date(ms...)/" text form. Each date getter parses the millisecond count on first read
 * and caches it, ignoring any offset.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace WCF
{
	[System.Serializable]
	public class RookiePromotionNotification
	{
		public int GameNotificationId;
		public bool IsSeen;
		[SerializeField]
		private string NotificationDate;
		private System.DateTime _NotificationDate;
		[SerializeField]
		private string SeenDate;
		private System.DateTime _SeenDate;
		[SerializeField]
		private string ClaimDate;
		private System.DateTime _ClaimDate;
		public bool IsClaimed;
		public bool IsSigned;
		/// <summary>
		/// The offered player, filled by JsonUtility with the same Player class used elsewhere.
		/// </summary>
		public Player Player;
		public int RookieRecruitmentPrice;
		public RookiePromotionNotification()
		{
		}
		public DateTime notificationDate 
		{
			get 
			{
				if(_NotificationDate.Year == 1)
				{
					// "/Date(1512933147040+0130)/"
					_NotificationDate = new DateTime(1970, 1, 1);
					_NotificationDate = _NotificationDate
						.AddMilliseconds(long.Parse(Regex.Match(NotificationDate, @"-?\d+").Value));
				}
				return _NotificationDate;
			}
		}
		public DateTime seenDate 
		{
			get 
			{
				// Unlike notificationDate, an empty or missing SeenDate skips parsing and returns
				// the default year-1 DateTime instead of throwing.
				if(_SeenDate.Year == 1 && !string.IsNullOrEmpty(SeenDate))
				{
					// "/Date(1512933147040+0130)/"
					_SeenDate = new DateTime(1970, 1, 1);
					_SeenDate = _SeenDate
						.AddMilliseconds(long.Parse(Regex.Match(SeenDate, @"-?\d+").Value));
				}
				return _SeenDate;
			}
		}
		public DateTime claimDate 
		{
			get 
			{
				// The same guard applies to ClaimDate: with no date text, the year-1 default is
				// returned.
				if(_ClaimDate.Year == 1 && !string.IsNullOrEmpty(ClaimDate))
				{
					// "/Date(1512933147040+0130)/"
					_ClaimDate = new DateTime(1970, 1, 1);
					_ClaimDate = _ClaimDate
						.AddMilliseconds(long.Parse(Regex.Match(ClaimDate, @"-?\d+").Value));
				}
				return _ClaimDate;
			}
		}
	}
}
