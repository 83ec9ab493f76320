/*
 * Turns push notifications on or off and stores the choice in settings. The Firebase plugin is
 * only called once Firebase is initialized, but the choice is stored either way.
 */
using FenleFen.Core.Helpers;
using Plugin.FirebasePushNotification;

namespace FenleFen.Core.Services
{
	public class PushService 
	{
		public void SetEnabled(bool enabled)
		{
			if (Helpers.Settings.FirebaseInitialized)
			{
				if (enabled)
				{
					CrossFirebasePushNotification.Current.RegisterForPushNotifications();
				}
				else
				{
					CrossFirebasePushNotification.Current.UnregisterForPushNotifications();
				}
			}
			Helpers.Settings.RegisteredForNotifications = enabled;
		}

		public bool GetEnabled()
		{
			return Helpers.Settings.RegisteredForNotifications;
		}
	}
}
