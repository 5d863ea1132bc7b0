using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	/// <summary>
	/// Envelope of every API answer. StatusCode is the one echoed in the body (401 logs out).
	/// </summary>
	public class ApiResponse<T>
	{
		[JsonProperty ("isSuccess")]
		public bool IsSuccess { get; set; }

		[JsonProperty ("statusCode")]
		public int StatusCode { get; set; }

		[JsonProperty ("data")]
		public T Data { get; set; }
	}
}
