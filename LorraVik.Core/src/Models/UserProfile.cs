/*
 * Holds a member's profile as its JSON gives it, with each property bound to its key. Two
 * read-only display strings are built from the favourite lists and are never serialized.
 */
using System.Collections.Generic;
using LorraVik.Core.Enums;
using Newtonsoft.Json;

namespace LorraVik.Core.Models
{
	/// <summary>
	/// A member's profile: the signed-in user's own (GetProfile) or another's (CharacterModel).
	/// </summary>
	public class UserProfile
	{
		/// <summary>
		/// The JSON key is _id, while the property is named UserId.
		/// </summary>
		[JsonProperty ("_id")]
		public string UserId { get; set; }

		[JsonProperty ("email")]
		public string Email { get; set; }

		[JsonProperty ("fullName")]
		public string FullName { get; set; }

		[JsonProperty ("age")]
		public int Age { get; set; }

		[JsonProperty ("gender")]
		public Gender Gender { get; set; }

		[JsonProperty ("introduction")]
		public string Introduction { get; set; }

		[JsonProperty ("favoriteAnimes")]
		public List<string> FavoriteAnimes { get; set; }

		[JsonProperty ("favoriteCharacters")]
		public List<string> FavoriteCharacters { get; set; }

		[JsonProperty ("race")]
		public string Race { get; set; }

		[JsonProperty ("religion")]
		public Religion Religion { get; set; }

		[JsonProperty ("typeOfAnimeFan")]
		public AnimeFan TypeOfAnimeFan { get; set; }

		[JsonProperty ("favoriteAnimeSong")]
		public string FavoriteAnimeSong { get; set; }

		[JsonProperty ("hometown")]
		public string Hometown { get; set; }

		/// <summary>
		/// Each entry holds an uploaded file's name, and AvatarModel.AvatarUrl turns it into a
		/// media address.
		/// </summary>
		[JsonProperty ("avatars")]
		public List<AvatarModel> Avatars { get; set; }

		/// <summary>
		/// Stays null when the key is absent, so check it before reading IsPremium or Swipes.
		/// </summary>
		[JsonProperty ("subscription")]
		public Subcription Subcription { get; set; }

		/// <summary>
		/// The lists joined for display, e.g. "Naruto, Bleach"; blank entries are left out.
		/// </summary>
		[JsonIgnore]
		public string FavoriteAnimeStr => Join (FavoriteAnimes);

		[JsonIgnore]
		public string FavoriteCharacterStr => Join (FavoriteCharacters);

		/// <summary>
		/// A null list gives an empty string, and so does a list of only blank or null entries. For
		/// example, null, "  " and "Naruto" give "Naruto".
		/// </summary>
		static string Join (List<string> items) => items == null ? string.Empty : string.Join (", ", items.FindAll (x => !string.IsNullOrWhiteSpace (x)));
	}
}
