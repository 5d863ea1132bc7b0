using System.Collections.Generic;
using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	/// <summary>
	/// One card of the match feed. The card shows the first avatar, the name and the distance.
	/// </summary>
	public class MatchFeed
	{
		[JsonProperty ("_id")]
		public string Id { get; set; }

		[JsonProperty ("fullName")]
		public string FullName { get; set; }

		[JsonProperty ("distance")]
		public float? Distance { get; set; }

		[JsonProperty ("avatars")]
		public List<AvatarModel> Avatar { get; set; }
	}
}
