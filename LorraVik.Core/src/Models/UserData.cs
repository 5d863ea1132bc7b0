using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	public class UserData
	{
		[JsonProperty ("token")]
		public string Token { get; set; }

		/// <summary>
		/// Expiry as DateTime ticks (100-nanosecond units from DateTime.MinValue), in UTC.
		/// </summary>
		[JsonProperty ("exp")]
		public long Exp { get; set; }
	}
}
