using System;
using System.Collections.Generic;
using LorraVik.Core.Enums;
using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	/// <summary>
	/// One match: the other member, the latest message and the latest gift (None when none).
	/// </summary>
	public class Matches
	{
		[JsonProperty ("_id")]
		public string Id { get; set; }

		[JsonProperty ("fullName")]
		public string FullName { get; set; }

		[JsonProperty ("avatars")]
		public List<AvatarModel> Avatars { get; set; }

		[JsonProperty ("isNewMatch")]
		public bool IsNewMatch { get; set; }

		[JsonProperty ("latestMessage")]
		public MessageModel LatestMessage { get; set; }

		[JsonProperty ("giftType")]
		public GiftType GiftType { get; set; }

		[JsonProperty ("createdDate")]
		public DateTime CreatedDate { get; set; }

		[JsonProperty ("blocks")]
		public List<string> Blocks { get; set; }
	}
}
