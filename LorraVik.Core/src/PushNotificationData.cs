using Newtonsoft.Json;

namespace LorraVik.Core
{
	/// <summary>
	/// The additional data of a push notification: what happened and the member it came from.
	/// </summary>
	public class PushNotificationData
	{
		[JsonProperty ("type")]
		public PushNotificationType Type { get; set; }

		[JsonProperty ("characterId")]
		public string CharacterId { get; set; }
	}
}
