/*
 * One message mapped from JSON: its id, sender and receiver ids, text, image flag and creation
 * time.
 */
using System;
using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	public class MessageModel
	{
		public MessageModel ()
		{
		}

		[JsonProperty ("_id")]
		public string Id { get; set; }

		[JsonProperty ("senderId")]
		public string SenderId { get; set; }

		[JsonProperty ("receiverId")]
		public string ReceiverId { get; set; }

		[JsonProperty ("text")]
		public string Text { get; set; }

		/// <summary>
		/// The property name differs from the JSON key, so the attribute alone keeps them bound.
		/// </summary>
		[JsonProperty ("isImageMessage")]
		public bool IsImage { get; set; }

		[JsonProperty ("createdDate")]
		public DateTime CreatedDate { get; set; }
	}
}
