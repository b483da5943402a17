/*
 * Notification bundle inside LogonData. Only the token-claim and rookie-promotion entries have
 * typed classes; the entries declared as object are left null by JsonUtility.
 */
namespace WCF
{

	[System.Serializable]
	public class GameNotifications
	{
		public object BankruptcyWarningNotification;
		public ClaimTokensNotification ClaimTokensNotification;
		public object FriendlyMatchInviteNotification;
		public RookiePromotionNotification RookiePromotionNotification;
		public object SignTVRightsNotification;
		public object SubscriptionNotification;
		public int TeamId;
		public object TrainingNotification;
		public GameNotifications()
		{
		}
	}
}
