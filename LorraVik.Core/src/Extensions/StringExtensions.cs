using System.Text.RegularExpressions;

namespace LorraVik.Core.Extensions
{
	public static class StringExtensions
	{
		/// <summary>
		/// One "@", something before it, and a dotted domain after it, with no spaces.
		/// </summary>
		public static bool IsValidEmail (this string email)
		{
			return email != null && Regex.IsMatch (email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
		}

		/// <summary>
		/// Turns an uploaded file's name into its image address, the same media base that gift and
		/// chat images use. Null or empty gives an empty string.
		/// </summary>
		public static string GetAvatarFromFile (this string fileName)
		{
			return string.IsNullOrEmpty (fileName) ? string.Empty : AppConstants.MediaUrl + fileName;
		}
	}
}
