namespace LorraVik.Core
{
	public static class AppConstants
	{
		/// <summary>
		/// The API's base address and the chat server's address are settings pointing at this
		/// machine; the device and the tests point them at the server they start.
		/// </summary>
		public static string ApiBaseUrl { get; set; } = "http://127.0.0.1:5080/api/";
		public static string ChatServerUrl { get; set; } = "ws://127.0.0.1:5080/chat";
		/// <summary>
		/// Where uploaded photos, chat images and gift pictures are fetched from.
		/// </summary>
		public static string MediaUrl { get; set; } = "http://127.0.0.1:5080/images/";

		public const string NotInternetConnectionMessage = "No internet connection. Please check your network and try again.";
		public const int TimeDelayView = 1000;
		public static readonly string[] ProductIds = { "lorravik.premium.monthly" };
	}
}
