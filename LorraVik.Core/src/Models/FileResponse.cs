using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	public class FileResponse
	{
		/// <summary>
		/// Name the server stored the upload under; avatars and image messages carry this name.
		/// </summary>
		[JsonProperty ("fileName")]
		public string FileName { get; set; }
	}
}
