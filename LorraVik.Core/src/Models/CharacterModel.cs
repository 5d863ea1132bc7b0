/*
 * Pairs a UserProfile with a like or dislike choice and a list of block strings, each bound to its
 * JSON key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	public class CharacterModel
	{
		public CharacterModel ()
		{
		}

		[JsonProperty("character")]
		public UserProfile Character { get; set; }

		[JsonProperty("likeDislike")]
		public LikeModel LikeDisLike {get;set;}

        [JsonProperty("blocks")]
        public List<string> Blocks { get; set; }
	}
}
