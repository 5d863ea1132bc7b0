using LorraVik.Core.Extensions;
using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	public class AvatarModel
	{
		[JsonProperty ("_id")]
		public string Id { get; set; }

		/// <summary>
		/// The uploaded file's name, as FileResponse.FileName gives it.
		/// </summary>
		[JsonProperty ("url")]
		public string Url { get; set; }

		[JsonProperty ("isMain")]
		public bool IsMain { get; set; }

		[JsonIgnore]
		public string AvatarUrl => Url.GetAvatarFromFile ();
	}
}
