using LorraVik.Core.Enums;
using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	/// <summary>
	/// Discovery settings: distance in miles (0 = all users) and the gender looked for.
	/// </summary>
	public class DistanceObject
	{
		[JsonProperty ("distance")]
		public int Distance { get; set; }

		[JsonProperty ("interestedInGender")]
		public Gender InterestedGender { get; set; }
	}
}
