using System;
using System.Globalization;

namespace LorraVik.Core
{
	/// <summary>
	/// How long ago a date was, as list rows show it: "just now", "5 mins ago", "1 hour ago",
	/// "3 days ago", then the date itself after 30 days. A Kind of Unspecified counts as local.
	/// </summary>
	public static class CaculateTime
	{
		public static string CaculateTimeDateTimeToString (DateTime date)
		{
			var span = DateTime.UtcNow - date.ToUniversalTime ();
			if (span.TotalMinutes < 1)
				return "just now";
			if (span.TotalHours < 1)
				return Ago ((int)span.TotalMinutes, "min");
			if (span.TotalDays < 1)
				return Ago ((int)span.TotalHours, "hour");
			if (span.TotalDays < 30)
				return Ago ((int)span.TotalDays, "day");
			return date.ToString ("MMM d, yyyy", CultureInfo.InvariantCulture);
		}

		static string Ago (int count, string unit)
		{
			return string.Format ("{0} {1}{2} ago", count, unit, count == 1 ? "" : "s");
		}
	}
}
