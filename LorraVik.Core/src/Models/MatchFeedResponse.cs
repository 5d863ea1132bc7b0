/*
 * Deserialization target that pairs the matchFeed list with a Character summary, each read from
 * its JSON key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	public class MatchFeedResponse
	{
		public MatchFeedResponse ()
		{
		}

		[JsonProperty ("matchFeed")]
		public List<MatchFeed> MatchFeeds { get; set; }

		[JsonProperty ("character")]
		public Character Character { get; set; }
	}
}
