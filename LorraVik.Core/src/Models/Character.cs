/*
 * Character summary mapped from JSON by Newtonsoft.Json: full name, subscription, and counts of
 * unread likes and unread matches.
 */
using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	public class Character
	{
		public Character ()
		{
		}

		[JsonProperty ("fullName")]
		public string FullName { get; set;}

		[JsonProperty ("subscription")]
		public Subcription Subcription { get; set;}

		[JsonProperty ("unreadLikes")]
		public int UnreadLikes { get; set; }

		[JsonProperty ("unreadMatches")]
		public int UnreadMatches { get; set; }
	}
}
