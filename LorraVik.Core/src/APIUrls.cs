/*
 * Maps each API endpoint to its full address by appending a relative path to the configured base
 * address. The paths have no leading slash, so the base must end in one, as the default ending in
 * api/ does.
 */
namespace LorraVik.Core
{
	/// <summary>
	/// Built from AppConstants.ApiBaseUrl on each read, so a changed base address applies at once.
	/// </summary>
	public static class APIUrls
	{
		public static string SignUp => AppConstants.ApiBaseUrl + "auth/sign-up";
		public static string SignIn => AppConstants.ApiBaseUrl + "auth/sign-in";
		public static string RenewToken => AppConstants.ApiBaseUrl + "auth/renew-token";
		public static string ValidateEmail => AppConstants.ApiBaseUrl + "auth/validate-email";
		public static string ResetPassword => AppConstants.ApiBaseUrl + "auth/reset-password";
		public static string UpdateUser => AppConstants.ApiBaseUrl + "user";
		public static string UploadFile => AppConstants.ApiBaseUrl + "files";
		public static string Character => AppConstants.ApiBaseUrl + "character";
		public static string MatchFeed => AppConstants.ApiBaseUrl + "match-feed";
		public static string Matches => AppConstants.ApiBaseUrl + "matches";
		public static string Messages => AppConstants.ApiBaseUrl + "messages";
		/// <summary>
		/// Older messages for lazy loading come from a sub-path of the Messages endpoint.
		/// </summary>
		public static string LazyLoadingMessage => AppConstants.ApiBaseUrl + "messages/older";
	}
}
