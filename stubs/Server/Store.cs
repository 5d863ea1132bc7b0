// Stand-in for the LorraVik backend: the in-memory store and the rules the REST API keeps (accounts and
// tokens, profiles, discovery settings, likes and matches, gifts, blocks, messages, uploaded files).
// The caller holds a lock on the store around every call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorraVik.Core.Enums;
using LorraVik.Core.Extensions;
using LorraVik.Core.Models;
using Newtonsoft.Json.Linq;

namespace LorraVik.Server
{
	/// <summary>
	/// An error the API answers with its HTTP status and, in the body, StatusCode and the message as Data.
	/// </summary>
	class ApiError : Exception
	{
		public ApiError(int status, string message) : base(message) { Status = status; }
		public int Status { get; }
	}

	class Member
	{
		public UserProfile Profile;
		public string Password;
		public Gender InterestedIn;
		public int Distance;
		public double? Latitude, Longitude;
		public DateTime CreatedDate, LastActiveDate;
		public int UnreadLikes, UnreadMatches;
		public HashSet<string> Devices = new HashSet<string>();
		public string Id => Profile.UserId;
	}

	class Reaction
	{
		public string From, To;
		public bool IsLike, IsNew;
		public DateTime Date;
	}

	class Match
	{
		public string A, B;
		public DateTime Date;
		public HashSet<string> NewFor = new HashSet<string>();
	}

	class Gift
	{
		public string From, To;
		public GiftType Type;
	}

	class Store
	{
		const int DailySwipes = 25, FeedPage = 10, MessagePage = 20, TokenDays = 30;
		const double EarthRadiusMiles = 3958.8;

		readonly Dictionary<string, Member> mMembers = new Dictionary<string, Member>();
		readonly Dictionary<string, (string MemberId, DateTime Exp)> mTokens = new Dictionary<string, (string, DateTime)>();
		readonly List<Reaction> mReactions = new List<Reaction>();
		readonly List<Match> mMatches = new List<Match>();
		readonly List<Gift> mGifts = new List<Gift>();
		readonly List<MessageModel> mMessages = new List<MessageModel>();
		readonly HashSet<(string By, string Whom)> mBlocks = new HashSet<(string, string)>();
		readonly Dictionary<string, byte[]> mFiles = new Dictionary<string, byte[]>();
		long mLastId;

		// Ids in the 24-hex-digit form the app's "_id" keys carry; they grow, so they also order messages.
		string NewId() => (++mLastId).ToString("x24");

		public static string S(JObject body, string name) => (string)body.GetValue(name, StringComparison.OrdinalIgnoreCase);
		public static int I(JObject body, string name) => (int?)body.GetValue(name, StringComparison.OrdinalIgnoreCase) ?? 0;
		static double D(JObject body, string name) =>
			(double?)body.GetValue(name, StringComparison.OrdinalIgnoreCase) ?? throw new ApiError(400, name + " is missing.");

		#region Accounts and tokens

		public Member Authenticate(string authorization)
		{
			var token = authorization != null && authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
				? authorization.Substring(7).Trim() : null;
			if (token != null && mTokens.TryGetValue(token, out var t) && t.Exp > DateTime.UtcNow)
				return mMembers[t.MemberId];
			throw new ApiError(401, "Your session has expired. Please sign in again.");
		}

		/// <summary>
		/// A new token; earlier ones stay valid until their own expiry.
		/// </summary>
		public UserData Issue(Member member)
		{
			var token = Guid.NewGuid().ToString("N");
			var exp = DateTime.UtcNow.AddDays(TokenDays);
			mTokens[token] = (member.Id, exp);
			return new UserData { Token = token, Exp = exp.Ticks };
		}

		Member ByEmail(string email) =>
			mMembers.Values.FirstOrDefault(m => string.Equals(m.Profile.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

		public void CheckEmailFree(string email, Member self = null)
		{
			if (!email.IsValidEmail())
				throw new ApiError(400, "Please enter a valid email address.");
			var owner = ByEmail(email);
			if (owner != null && owner != self)
				throw new ApiError(409, "Sorry, that email is already taken!");
		}

		public UserData SignUp(JObject body)
		{
			var email = S(body, "Email")?.Trim();
			var name = S(body, "FullName")?.Trim();
			var avatar = S(body, "AvatarUrl");
			CheckEmailFree(email);
			if (string.IsNullOrEmpty(S(body, "Password")))
				throw new ApiError(400, "Please enter a password.");
			if (string.IsNullOrEmpty(name))
				throw new ApiError(400, "Please enter your name.");

			var now = DateTime.UtcNow;
			var member = new Member
			{
				Password = S(body, "Password"),
				InterestedIn = (Gender)I(body, "InterestedInGender"),
				CreatedDate = now,
				LastActiveDate = now,
				Profile = new UserProfile
				{
					UserId = NewId(),
					Email = email,
					FullName = name,
					Age = I(body, "Age"),
					Gender = (Gender)I(body, "Gender"),
					FavoriteAnimes = new List<string>(),
					FavoriteCharacters = new List<string>(),
					Avatars = new List<AvatarModel>()
				}
			};
			if (!string.IsNullOrEmpty(avatar))
				member.Profile.Avatars.Add(new AvatarModel { Id = NewId(), Url = avatar, IsMain = true });
			mMembers[member.Id] = member;
			return Issue(member);
		}

		public UserData SignIn(JObject body)
		{
			var member = ByEmail(S(body, "Email"));
			if (member == null || member.Password != S(body, "Password"))
				throw new ApiError(400, "Wrong email or password.");
			return Issue(member);
		}

		public bool ResetPassword(JObject body)
		{
			// Only a known address is accepted; the mail with the reset link is not part of the stand-in.
			if (ByEmail(S(body, "Email")) == null)
				throw new ApiError(404, "No account uses that email address.");
			return true;
		}

		/// <summary>
		/// Email and/or password; a null leaves that value as it is.
		/// </summary>
		public bool UpdateUser(Member me, JObject body)
		{
			var email = S(body, "Email");
			var password = S(body, "Password");
			if (email != null)
				CheckEmailFree(email.Trim(), me);
			if (password != null && password.Length == 0)
				throw new ApiError(400, "Please enter a password.");
			if (email != null)
				me.Profile.Email = email.Trim();
			if (password != null)
				me.Password = password;
			return true;
		}

		#endregion

		#region Profile, settings, devices

		Subcription Subscription(Member me)
		{
			// No premium and no trial are ever granted here; the swipes left are today's (local day) allowance.
			var today = DateTime.Now.Date;
			var used = mReactions.Count(r => r.From == me.Id && r.Date.ToLocalTime().Date == today);
			return new Subcription { IsPremium = false, IsTrial = false, Swipes = Math.Max(0, DailySwipes - used) };
		}

		public UserProfile OwnProfile(Member me)
		{
			me.Profile.Subcription = Subscription(me);
			return me.Profile;
		}

		/// <summary>
		/// Full update: every field as sent (a null clears it); id, email and subscription stay the server's.
		/// </summary>
		public bool UpdateProfile(Member me, JObject body)
		{
			var profile = body.ToObject<UserProfile>();
			profile.UserId = me.Id;
			profile.Email = me.Profile.Email;
			profile.Avatars = profile.Avatars ?? new List<AvatarModel>();
			foreach (var avatar in profile.Avatars)
				avatar.Id = avatar.Id ?? NewId();
			me.Profile = profile;
			return true;
		}

		public bool UpdateLocation(Member me, JObject body)
		{
			me.Latitude = D(body, "Latitude");
			me.Longitude = D(body, "Longitude");
			return true;
		}

		public DistanceObject DiscoverySettings(Member me) =>
			new DistanceObject { Distance = me.Distance, InterestedGender = me.InterestedIn };

		public bool UpdateDiscoverySettings(Member me, JObject body)
		{
			var distance = I(body, "Distance");
			var gender = I(body, "InterestedInGender");
			if (distance < 0 || gender <= 0 || !Enum.IsDefined(typeof(Gender), gender))
				throw new ApiError(400, "These discovery settings are not valid.");
			me.Distance = distance;
			me.InterestedIn = (Gender)gender;
			return true;
		}

		public bool AddDevice(Member me, JObject body)
		{
			var playerId = S(body, "PlayerId");
			if (string.IsNullOrEmpty(playerId))
				throw new ApiError(400, "PlayerId is missing.");
			me.Devices.Add(playerId);
			return true;
		}

		public bool RemoveDevice(Member me, string playerId)
		{
			if (!me.Devices.Remove(playerId ?? ""))
				throw new ApiError(404, "This device is not registered.");
			return true;
		}

		public bool UpdateLastActive(Member me)
		{
			me.LastActiveDate = DateTime.UtcNow;
			return true;
		}

		public bool ResetUnreadLikes(Member me) { me.UnreadLikes = 0; return true; }

		public bool ResetUnreadMatches(Member me) { me.UnreadMatches = 0; return true; }

		#endregion

		#region Other members: feed, likes, matches, gifts, blocks

		Member Other(Member me, string id)
		{
			if (id == null || !mMembers.TryGetValue(id, out var other))
				throw new ApiError(404, "This member was not found.");
			if (other == me)
				throw new ApiError(400, "That is your own profile.");
			return other;
		}

		Reaction ReactionOf(string from, string to) => mReactions.FirstOrDefault(r => r.From == from && r.To == to);

		bool IsBlocked(string a, string b) => mBlocks.Contains((a, b)) || mBlocks.Contains((b, a));

		/// <summary>
		/// The ids of whichever of the two has blocked the other.
		/// </summary>
		List<string> Blockers(string a, string b) =>
			new[] { a, b }.Where(x => mBlocks.Contains((x, x == a ? b : a))).ToList();

		/// <summary>
		/// Great-circle distance in miles (haversine), or null while either location is unknown.
		/// </summary>
		static float? Miles(Member a, Member b)
		{
			if (a.Latitude == null || b.Latitude == null)
				return null;
			double Rad(double deg) => deg * Math.PI / 180;
			var dLat = Rad(b.Latitude.Value - a.Latitude.Value);
			var dLon = Rad(b.Longitude.Value - a.Longitude.Value);
			var h = Math.Pow(Math.Sin(dLat / 2), 2)
				+ Math.Cos(Rad(a.Latitude.Value)) * Math.Cos(Rad(b.Latitude.Value)) * Math.Pow(Math.Sin(dLon / 2), 2);
			return (float)(2 * EarthRadiusMiles * Math.Asin(Math.Min(1, Math.Sqrt(h))));
		}

		/// <summary>
		/// Members not yet liked or disliked, not blocked either way, of the gender looked for (All = any),
		/// within the distance in miles (0 = all users); plus the caller's summary.
		/// </summary>
		public MatchFeedResponse Feed(Member me)
		{
			var feed = mMembers.Values
				.Where(o => o != me && ReactionOf(me.Id, o.Id) == null && !IsBlocked(me.Id, o.Id)
					&& (me.InterestedIn == Gender.All || o.Profile.Gender == me.InterestedIn))
				.Select(o => (Member: o, Miles: Miles(me, o)))
				.Where(x => me.Distance == 0 || x.Miles <= me.Distance)
				.Take(FeedPage)
				.Select(x => new MatchFeed { Id = x.Member.Id, FullName = x.Member.Profile.FullName, Distance = x.Miles, Avatar = x.Member.Profile.Avatars })
				.ToList();
			return new MatchFeedResponse
			{
				MatchFeeds = feed,
				Character = new Character
				{
					FullName = me.Profile.FullName,
					Subcription = Subscription(me),
					UnreadLikes = me.UnreadLikes,
					UnreadMatches = me.UnreadMatches
				}
			};
		}

		/// <summary>
		/// Another member's profile with the caller's like state (null before any) and the block ids.
		/// </summary>
		public CharacterModel View(Member me, string id)
		{
			var other = Other(me, id);
			var profile = JObject.FromObject(other.Profile).ToObject<UserProfile>();
			profile.Email = null;
			profile.Subcription = null;
			var reaction = ReactionOf(me.Id, other.Id);
			return new CharacterModel
			{
				Character = profile,
				LikeDisLike = reaction == null ? null : new LikeModel { IsLike = reaction.IsLike },
				Blocks = Blockers(me.Id, other.Id)
			};
		}

		/// <summary>
		/// A like or dislike (the later one replaces the earlier). A like both ways makes a match.
		/// </summary>
		public bool React(Member me, JObject body, bool isLike)
		{
			var other = Other(me, S(body, "ReceiverId"));
			var reaction = ReactionOf(me.Id, other.Id);
			if (reaction != null && reaction.IsLike == isLike)
				return true;
			if (reaction == null)
				mReactions.Add(reaction = new Reaction { From = me.Id, To = other.Id });
			reaction.IsLike = isLike;
			reaction.IsNew = isLike;
			reaction.Date = DateTime.UtcNow;
			if (!isLike)
				return true;

			other.UnreadLikes++;
			if (ReactionOf(other.Id, me.Id)?.IsLike == true && !mMatches.Any(m => IsPair(m, me.Id, other.Id)))
			{
				var match = new Match { A = me.Id, B = other.Id, Date = reaction.Date };
				match.NewFor.Add(me.Id);
				match.NewFor.Add(other.Id);
				mMatches.Add(match);
				me.UnreadMatches++;
				other.UnreadMatches++;
			}
			return true;
		}

		static bool IsPair(Match m, string a, string b) => (m.A == a && m.B == b) || (m.A == b && m.B == a);

		public List<WhoLikedMeModel> WhoLikedMe(Member me) =>
			mReactions.Where(r => r.To == me.Id && r.IsLike).OrderByDescending(r => r.Date).Select(r =>
			{
				var o = mMembers[r.From];
				return new WhoLikedMeModel
				{
					Id = o.Id,
					FullName = o.Profile.FullName,
					Age = o.Profile.Age,
					lastActiveDate = o.LastActiveDate,
					CreatedDate = o.CreatedDate,
					Location = o.Latitude == null ? null : new[] { o.Longitude.Value, o.Latitude.Value },
					LikedDate = r.Date,
					// The row prints the distance with .Value, so an unknown one goes out as 0.
					Distance = Miles(me, o) ?? 0,
					Avatars = o.Profile.Avatars,
					IsNewLike = r.IsNew,
					Blocks = Blockers(me.Id, o.Id)
				};
			}).ToList();

		public bool ReadLike(Member me, string likerId)
		{
			var reaction = ReactionOf(likerId, me.Id);
			if (reaction == null || !reaction.IsLike)
				throw new ApiError(404, "This like was not found.");
			reaction.IsNew = false;
			return true;
		}

		public List<Matches> Matches(Member me) =>
			mMatches.Where(m => m.A == me.Id || m.B == me.Id).OrderByDescending(m => m.Date).Select(m =>
			{
				var o = mMembers[m.A == me.Id ? m.B : m.A];
				return new Matches
				{
					Id = o.Id,
					FullName = o.Profile.FullName,
					Avatars = o.Profile.Avatars,
					IsNewMatch = m.NewFor.Contains(me.Id),
					LatestMessage = Conversation(me.Id, o.Id).LastOrDefault(),
					GiftType = mGifts.LastOrDefault(g => g.From == o.Id && g.To == me.Id)?.Type ?? GiftType.None,
					CreatedDate = m.Date,
					Blocks = Blockers(me.Id, o.Id)
				};
			}).ToList();

		public bool ReadMatch(Member me, string otherId)
		{
			var match = mMatches.FirstOrDefault(m => IsPair(m, me.Id, otherId));
			if (match == null)
				throw new ApiError(404, "This match was not found.");
			match.NewFor.Remove(me.Id);
			return true;
		}

		public bool SendGift(Member me, JObject body)
		{
			var other = Other(me, S(body, "ReceiverId"));
			var type = I(body, "GiftType");
			if (type <= 0 || !Enum.IsDefined(typeof(GiftType), type))
				throw new ApiError(400, "This gift does not exist.");
			mGifts.Add(new Gift { From = me.Id, To = other.Id, Type = (GiftType)type });
			return true;
		}

		public bool Block(Member me, JObject body)
		{
			mBlocks.Add((me.Id, Other(me, S(body, "ReceiverId")).Id));
			return true;
		}

		public bool Unblock(Member me, string id)
		{
			if (!mBlocks.Remove((me.Id, Other(me, id).Id)))
				throw new ApiError(404, "You have not blocked this member.");
			return true;
		}

		#endregion

		#region Messages and files

		IEnumerable<MessageModel> Conversation(string a, string b) =>
			mMessages.Where(m => (m.SenderId == a && m.ReceiverId == b) || (m.SenderId == b && m.ReceiverId == a));

		/// <summary>
		/// The latest page of the two members' messages, oldest first; with olderThan, the page before that message.
		/// </summary>
		public List<MessageModel> Messages(Member me, string senderId, string receiverId, string olderThan, bool older)
		{
			if (me.Id != senderId && me.Id != receiverId)
				throw new ApiError(403, "You can only read your own conversations.");
			var list = Conversation(senderId, receiverId).ToList();
			if (older)
			{
				var index = list.FindIndex(m => m.Id == olderThan);
				list = index < 0 ? new List<MessageModel>() : list.GetRange(0, index);
			}
			return list.Skip(Math.Max(0, list.Count - MessagePage)).ToList();
		}

		public MessageModel AddMessage(Member me, string receiverId, string text, bool isImage)
		{
			var message = new MessageModel
			{
				Id = NewId(),
				SenderId = me.Id,
				ReceiverId = Other(me, receiverId).Id,
				Text = text,
				IsImage = isImage,
				CreatedDate = DateTime.UtcNow
			};
			mMessages.Add(message);
			return message;
		}

		public string SaveFile(byte[] data, string originalName)
		{
			var extension = Path.GetExtension(originalName ?? "");
			var name = NewId() + (string.IsNullOrEmpty(extension) ? ".png" : extension.ToLowerInvariant());
			mFiles[name] = data;
			return name;
		}

		public byte[] File(string name) => mFiles.TryGetValue(name, out var data) ? data : null;

		#endregion
	}
}
