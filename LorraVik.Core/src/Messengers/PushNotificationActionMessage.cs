using MvvmCross.Plugins.Messenger;

namespace LorraVik.Core.Messengers
{
	/// <summary>
	/// Published when the user opens a push notification while the app runs.
	/// </summary>
	public class PushNotificationActionMessage : MvxMessage
	{
		public PushNotificationActionMessage (object sender, PushNotificationData data) : base (sender)
		{
			Data = data;
		}

		public PushNotificationData Data { get; private set; }
	}
}
