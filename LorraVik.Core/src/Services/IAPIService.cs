/*
 * Declares the asynchronous server calls the app makes: sign-up, sign-in and token renewal,
 * profile and discovery settings, likes, matches, messages, gifts, device registration and
 * blocking. Eighteen of the thirty calls report only success as a bool. The rest return models
 * such as UserData, UserProfile or lists.
 */
using LorraVik.Core.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorraVik.Core.Models;
using Flurl;
using Flurl.Http;
using LorraVik.Core.ViewModels;

namespace LorraVik.Core.Services
{
	public interface IAPIService
	{
		/// <summary>
		/// Gender and interested-in gender are passed as plain ints, not as enum values.
		/// </summary>
		Task<UserData> SignUp(string email, string password, string fullName, int age, string avatarUrl, int gender, int interestedInGender);
		Task<UserData> SignIn(string email, string password);
		/// <summary>
		/// Takes raw file bytes, the same form that IImageService returns.
		/// </summary>
		Task<FileResponse> Uploadfile(byte[] file);
		Task<bool> ValidateEmail(string email);
		Task<bool> ResetPassword(string email);
		Task<bool> UpdateLocation(double latitude, double longitude);
		Task<UserProfile> GetProfile();
		Task<DistanceObject> GetDiscoverySetting();
		Task<bool> UpdateDiscoverySettings(int distance, int interestedInGender);
		Task<List<WhoLikedMeModel>> GetWhoLikedMe();
		/// <summary>
		/// Religion and fan type are passed as ints, and favorites are passed as string lists.
		/// </summary>
		Task<bool> UpdateProfile(string fullName, int age, int gender, string introduction, string voiceRecordingUrl, List<string> favoriteAnimes, List<string> favoriteCharacters, string race, int religion, int typeOfAnimeFan, string favoriteAnimeSong, string hometown, List<AvatarModel> avatars);
		Task<bool> NotifyDevice(string playerId);
		Task<CharacterModel> GetUser(string characterid);
		Task<bool> LikeAction(string receiverId);
		Task<bool> DislikeAction(string receiverId);
		Task<MatchFeedResponse> GetMatchFeed();
		Task<List<Matches>> GetMatches();
		Task<bool> DeleteDevice(string playerId);
		Task<List<MessageModel>> LoadLastestMessages(string senderId, string receiverId);
		/// <summary>
		/// Takes the same sender and receiver pair as LoadLastestMessages, plus a message id.
		/// </summary>
		Task<List<MessageModel>> LazyLoadingMessages(string senderId, string receiverId, string messageId);
		Task<bool> SendGift(string receiverId, int giftType);
		Task<bool> ResetUnReadLike();
		Task<bool> ResetUnReadMatches();
		Task<bool> UpdateLastActive();
		/// <summary>
		/// Returns UserData, the same type that SignUp and SignIn return.
		/// </summary>
		Task<UserData> RenewToken();
		Task<bool> UpdateReadMatches(string characterid);
		Task<bool> UpdateReadLikes(string characterid);
		Task<bool> UpdateSetting(string email, string password);
		Task<bool> BlockUser(string characterid);
		Task<bool> UnBlockUser(string characterid);

	}

}
