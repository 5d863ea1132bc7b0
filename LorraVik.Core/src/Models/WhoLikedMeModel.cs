/*
 * A user who liked the current account, read from JSON with name, age, activity and creation
 * dates, location, avatars, a new-like flag and block strings. Distance has no JSON key of its own
 * and is meant to be filled in separately.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	/// <summary>
	/// Who liked me model.
	/// </summary>
	public class WhoLikedMeModel
	{
		public WhoLikedMeModel ()
		{
		}

		[JsonProperty("_id")]
		public string Id { get; set; }

		[JsonProperty("fullName")]
		public string FullName { get; set; }

		[JsonProperty("age")]
		public int Age { get; set; }

		/// <summary>
		/// This key is capitalised and the property is lowercase, unlike the rest; go by the
		/// attribute when matching fields.
		/// </summary>
		[JsonProperty("LastActiveDate")]
		public DateTime lastActiveDate { get; set; }

		[JsonProperty("createdDate")]
		public DateTime CreatedDate { get; set; }

		[JsonProperty("location")]
		public double[] Location { get; set; }

		/// <summary>
		/// The liked date.
		/// </summary>
		[JsonProperty("likedDate")]
		public DateTime LikedDate { get; set; }

		/// <summary>
		/// Gets or sets the distance.
		/// </summary>
		/// <value>The distance.</value>
		public float? Distance { get; set; }

		[JsonProperty ("avatars")]
		public List<AvatarModel> Avatars { get; set; }

		[JsonProperty ("isNewLike")]
		public bool IsNewLike { get; set; }

		[JsonProperty("blocks")]
		public List<string> Blocks {get;set;}
	}
}
