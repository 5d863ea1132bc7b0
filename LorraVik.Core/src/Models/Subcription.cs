using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	/// <summary>
	/// Spelled "Subcription" like the properties that hold it; the JSON key is "subscription".
	/// </summary>
	public class Subcription
	{
		[JsonProperty ("isPremium")]
		public bool IsPremium { get; set; }

		[JsonProperty ("isTrial")]
		public bool IsTrial { get; set; }

		/// <summary>
		/// Swipes left today.
		/// </summary>
		[JsonProperty ("swipes")]
		public int Swipes { get; set; }
	}
}
