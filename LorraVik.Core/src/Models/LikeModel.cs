/*
 * Holds one nullable isLike flag, left null when JSON gives none.
 */
using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	public class LikeModel
	{
		public LikeModel ()
		{
		}

		[JsonProperty("isLike")]
		public bool? IsLike{ get; set; }
	}
}
