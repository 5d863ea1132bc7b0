/*
 * Plays the app end to end. Each test starts a fresh Phone from launch and runs text commands on
 * it: wait, do a command, set a property, press a dialog button, pick a file, swipe, restart, go
 * offline. It then checks the recorded events, the current view model and the server's own
 * answers. Partner signs up other members through the server's HTTP API with their own bearer
 * tokens, so likes, matches and chat can come from outside the app. Services resolved through Mvx
 * are the app's live cache and API client.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using LorraVik.Core.Services;
using LorraVik.Core.ViewModels;
using LorraVik.Device;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using AndroidStandIn;
using Xunit;

namespace LorraVik.Tests
{
	/// <summary>
	/// Each job of the app, played on the in-process phone against its in-process server, from the app's start.
	/// </summary>
	public class JobTests : IDisposable
	{
		/// <summary>
		/// Written once to the temp folder and shared by every test that picks an image: a 900x700
		/// teal JPEG at quality 80.
		/// </summary>
		static readonly string Photo = MakePhoto ();
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own started phone,
		/// disposed in Dispose.
		/// </summary>
		readonly Phone mPhone = Phone.Start ();

		public void Dispose () => mPhone.Dispose ();

		static string MakePhoto ()
		{
			var path = Path.Combine (Path.GetTempPath (), "lorravik-test-photo.jpg");
			using (var bitmap = new SKBitmap (900, 700))
			using (var file = File.Create (path)) {
				bitmap.Erase (SKColors.Teal);
				bitmap.Encode (file, SKEncodedImageFormat.Jpeg, 80);
			}
			return path;
		}

		/// <summary>
		/// The commands run in order and their outputs are joined with newlines, so Assert.Contains
		/// can find one line in the output of a whole sequence.
		/// </summary>
		string Run (params string[] commands) => string.Join ("\n", commands.Select (mPhone.Run));
		T Vm<T> () => (T)mPhone.ViewModel;
		/// <summary>
		/// The current screen is the latest "screen: " event with its 8-character prefix cut off.
		/// Last throws if no screen has been recorded yet.
		/// </summary>
		string Screen => mPhone.Events.Last (e => e.StartsWith ("screen: ")).Substring (8);
		/// <summary>
		/// Read from the app's cache, so it only holds an id after sign-up or sign-in.
		/// </summary>
		string MyId => Mvx.Resolve<ICachingService> ().UserProfile.UserId;

		/// <summary>From the landing screen to the main feed as a new member: photo, email, password, name and age.</summary>
		string SignUp (string name, string genderCommand = "MaleClickCommand")
		{
			// An 8-hex-character random suffix keeps the email unused on the server, so sign-up is
			// not refused as taken.
			var email = name + Guid.NewGuid ().ToString ("N").Substring (0, 8) + "@mail.com";
			// "wait 3500" lets the splash reach the landing screen. "Ages 7" picks row 7 of the
			// age list; the profile test later reads age 25 after this choice.
			Run ("wait 3500", "do " + genderCommand, "do AddPhotoCommand", "press Choose from Camera Roll", "pick " + Photo,
				"set Email " + email, "set Password secret1", "do ContinueCommand",
				"set YourName " + name, "do AgeItemClickCommand Ages 7", "do FinishCommand");
			// Fails the calling test right here if sign-up did not end on the main feed.
			Assert.Equal ("MainView", Screen);
			return email;
		}

		/// <summary>Another member, on the server directly.</summary>
		class Partner
		{
			/// <summary>
			/// Each partner has its own HttpClient, so its bearer token never leaks into another
			/// partner's calls.
			/// </summary>
			readonly HttpClient mHttp = new HttpClient ();
			readonly string mApi;
			public string Id;

			public Partner (Phone phone, string name, int gender, int interestedIn)
			{
				mApi = phone.Server.ApiBaseUrl;
				// The sign-up response's data carries the token. The member's id is then read from
				// the character endpoint under that token.
				var data = Call (HttpMethod.Post, "auth/sign-up", new { Email = name + Guid.NewGuid ().ToString ("N") + "@mail.com", Password = "secret1", FullName = name, Age = 24, AvatarUrl = "a.jpg", Gender = gender, InterestedInGender = interestedIn });
				// Set as the default header, so every later Call is authorized as this member.
				mHttp.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue ("Bearer", (string)data["token"]);
				Id = (string)Call (HttpMethod.Get, "character")["_id"];
			}

			public JToken Call (HttpMethod method, string path, object body = null)
			{
				var request = new HttpRequestMessage (method, mApi + path);
				if (body != null)
					request.Content = new StringContent (JsonConvert.SerializeObject (body), Encoding.UTF8, "application/json");
				// Sends and blocks on the reply. The body must be JSON with its payload under
				// "data", which is what Call returns; a non-JSON body makes Parse throw.
				var text = mHttp.Send (request).Content.ReadAsStringAsync ().Result;
				return JObject.Parse (text)["data"];
			}

			public void Like (string id) => Call (HttpMethod.Post, "character/likes", new { ReceiverId = id });
		}

		[Fact]
		public void LaunchGoesToLandingThenStraightToMainOnceSignedIn ()
		{
			Run ("wait 3500");
			// A cold start records exactly the splash and then the landing screen, with no other
			// screen in between.
			Assert.Equal (new[] { "screen: SplashScreenView", "screen: LandingView" }, mPhone.Events.Where (e => e.StartsWith ("screen")));
			SignUp ("Kenji");
			// After a restart the saved session skips the landing screen, and the cached profile
			// still holds the name.
			Run ("restart", "wait 3500");
			Assert.Equal ("MainView", Screen);
			Assert.Equal ("Kenji", Mvx.Resolve<ICachingService> ().UserProfile.FullName);
		}

		[Fact]
		public void LandingAndOtherGenderHandTheGendersToSignUp ()
		{
			Run ("wait 3500", "do GotoSignInCommand");
			Assert.Equal ("SignInView", Screen);
			Run ("do GoBackCommand", "do FemaleClickCommand");
			Assert.Equal ("SignUpStep1View", Screen);
			var request = Mvx.Resolve<ICachingService> ().SignUpRequest;
			// The Female button on the landing screen fills in both genders of the cached sign-up
			// request before step one opens.
			Assert.Equal ((LorraVik.Core.Enums.Gender.Female, LorraVik.Core.Enums.Gender.Male), (request.Gender, request.InterestedInGender));

			// The other-gender path sets both genders through its own pickers before continuing.
			Run ("do GoBackCommand", "do OtherGenderCommand", "do SelectYourGenderCommand", "press Other", "do SelectInterestedGenderCommand", "press Male", "do ContinueCommand");
			Assert.Equal ("SignUpStep1View", Screen);
			request = Mvx.Resolve<ICachingService> ().SignUpRequest;
			Assert.Equal ((LorraVik.Core.Enums.Gender.Other, LorraVik.Core.Enums.Gender.Male), (request.Gender, request.InterestedInGender));
		}

		[Fact]
		public void SignUpStepOneNeedsAPhotoAValidFreshEmailAndAPassword ()
		{
			// An existing account whose email is reused below to trigger the taken-email dialog.
			var taken = new Partner (mPhone, "Aiko", 2, 1);
			Run ("wait 3500", "do MaleClickCommand", "set Email kenji@mail.com", "set Password secret1");
			// The photo is checked before the email and password, even though both are already
			// filled in.
			Assert.Contains ("dialog: Hey! Please add a photo of yourself first.", Run ("do ContinueCommand"));
			Run ("press Got it", "do AddPhotoCommand", "press Choose from Camera Roll", "pick " + Photo);
			Assert.True (Vm<SignUpStep1ViewModel> ().HasAvatar);
			// Deleting clears the avatar, so the photo is added again through the other source,
			// "Take a pic".
			Run ("do DeleteCommand");
			Assert.False (Vm<SignUpStep1ViewModel> ().HasAvatar);
			Run ("do AddPhotoCommand", "press Take a pic", "pick " + Photo, "set Email kenji@mail");
			// A bad format shows as a toast.
			Assert.Contains ("toast: Please enter a valid email.", Run ("do ContinueCommand"));
			var takenEmail = (string)taken.Call (HttpMethod.Get, "character")["email"];
			// The server's duplicate check shows as a dialog instead.
			Assert.Contains ("dialog: Sorry, that email is already taken!", Run ("set Email " + takenEmail, "do ContinueCommand"));
			Run ("press Got it", "set Email kenji" + Guid.NewGuid ().ToString ("N") + "@mail.com", "do ContinueCommand");
			Assert.Equal ("SignUpStep2View", Screen);
		}

		[Fact]
		public void SignUpStepTwoValidatesThenSignsUpAndOpensTheFeed ()
		{
			Run ("wait 3500", "do MaleClickCommand", "do AddPhotoCommand", "press Choose from Camera Roll", "pick " + Photo,
				"set Email rin" + Guid.NewGuid ().ToString ("N") + "@mail.com", "set Password secret1", "do ContinueCommand");
			// The terms link opens outside the app and shows up as an "open link:" event.
			Assert.Contains ("open link:", Run ("do GotoTermOfServiceCommand"));
			Assert.Contains ("toast: Please enter your name.", Run ("do FinishCommand"));
			Run ("set YourName Rin", "do AgeItemClickCommand Ages 7", "do FinishCommand");
			Assert.Equal ("MainView", Screen);
			// A new member starts with 25 swipes.
			Assert.Equal (25, Vm<MainViewModel> ().SwipeCount);
			// The session is stored under the UserData settings key.
			Assert.False (string.IsNullOrEmpty (Plugin.Settings.CrossSettings.Current.GetValueOrDefault<string> ("UserData", null)));
		}

		[Fact]
		public void SignInRefusesWrongCredentialsAndOpensTheFeedOnRightOnes ()
		{
			var email = SignUp ("Kenji");
			Run ("do MyProfileClickCommand", "do MoreSettingsCommand", "do LogoutCommand");
			Assert.Equal ("LandingView", Screen);
			Run ("do GotoSignInCommand", "set Email " + email, "set Password wrong12");
			var refused = Run ("do SubmitCommand");
			Assert.Equal ("SignInView", Screen);
			// A wrong password keeps the sign-in screen; its message may come as a toast or a
			// dialog, so the pattern accepts either.
			Assert.Matches ("(toast|dialog): ", refused);
			Run ("set Password secret1", "do SubmitCommand");
			Assert.Equal ("MainView", Screen);
			// Going back from the feed returns to sign-in, where forgot password is reached.
			Run ("do GoBackCommand", "do ForgotPasswordCommand");
			Assert.Equal ("ForgotPasswordView", Screen);
		}

		[Fact]
		public void ForgotPasswordSendsTheResetForAValidEmail ()
		{
			var partner = new Partner (mPhone, "Aiko", 2, 1);
			Run ("wait 3500", "do GotoSignInCommand", "do ForgotPasswordCommand", "set Email aiko@mail");
			// A malformed email gets a toast and the screen stays.
			Assert.Contains ("toast: ", Run ("do SubmitCommand"));
			Assert.Equal ("ForgotPasswordView", Screen);
			Run ("set Email " + (string)partner.Call (HttpMethod.Get, "character")["email"]);
			// A registered email gets a dialog, and pressing Got it returns to sign-in.
			Assert.Contains ("dialog: ", Run ("do SubmitCommand"));
			Run ("press Got it");
			Assert.Equal ("SignInView", Screen);
		}

		[Fact]
		public void MainFeedSwipesLikesAndOffersPremium ()
		{
			var aiko = new Partner (mPhone, "Aiko", 2, 1);
			var yui = new Partner (mPhone, "Yui", 2, 1);
			SignUp ("Kenji");
			// Both partners show up as cards in the new member's feed.
			Assert.Equal (2, Vm<MainViewModel> ().Users.Count);
			// tap-card opens the profile of the top card.
			Run ("tap-card");
			Assert.Equal ("UserProfileView", Screen);
			// Each right swipe or dislike takes one card off the feed.
			Run ("do GoBackCommand", "swipe right");
			Assert.Single (Vm<MainViewModel> ().Users);
			Run ("do DislikeCommand");
			Assert.True (Vm<MainViewModel> ().IsEmpty);
			var likers = aiko.Call (HttpMethod.Get, "character/received-likes").Concat (yui.Call (HttpMethod.Get, "character/received-likes"));
			// Across both partners only one like arrived: the right swipe, not the dislike.
			Assert.Single (likers);
			// The refill races the like and dislike on their way, so the server's count shows on the next start.
			Run ("restart", "wait 3500");
			// 25 swipes minus one like and one dislike leaves 23.
			Assert.Equal ("23/25 swipes left", Vm<MainViewModel> ().SwipeCountStr);

			Assert.Contains ("dialog: Please go premium!", Run ("do GetMoreSwipeCommand"));
			// The trial purchase output contains "unpaid" and the subscription flag stays false.
			Assert.Contains ("unpaid", Run ("press Start 7-Day Free Trial"));
			Assert.False (Vm<MainViewModel> ().IsSubcription);
		}

		[Fact]
		public void NoSwipesLeftIgnoresTheSwipe ()
		{
			// 26 members: 25 are disliked through the API, using up every swipe, and the first is
			// left as the only card.
			var members = Enumerable.Range (0, 26).Select (i => new Partner (mPhone, "Mai" + i, 2, 1)).ToList ();
			SignUp ("Kenji");
			foreach (var member in members.Skip (1))
				Assert.True (Mvx.Resolve<IAPIService> ().DislikeAction (member.Id).Result);
			// The restart makes the feed read the used-up count; the right swipe on the remaining
			// card is then ignored.
			Run ("restart", "wait 3500", "swipe right");
			Assert.Equal ((0, 1), (Vm<MainViewModel> ().SwipeCount, Vm<MainViewModel> ().Users.Count));
			// No like from the ignored swipe reached the server.
			Assert.Empty (members[0].Call (HttpMethod.Get, "character/received-likes"));
		}

		[Fact]
		public void UserProfileAndSendGiftLikeOnceAndSendAGift ()
		{
			var aiko = new Partner (mPhone, "Aiko", 2, 1);
			SignUp ("Kenji");
			// Liking from the profile sets its selected state.
			Run ("tap-card", "do SendLikeCommand");
			Assert.True (Vm<UserProfileViewModel> ().IsLikeSelected);
			var profile = Vm<UserProfileViewModel> ();
			var changed = new System.Collections.Concurrent.ConcurrentQueue<string> ();
			// Property names are queued, since they may change off the test thread.
			profile.PropertyChanged += (sender, e) => changed.Enqueue (e.PropertyName);
			// GetData runs on the device thread. The wait for HasFavoriteAnime to change shows
			// that the reload has reached the view model.
			AndroidDevice.Invoke (() => profile.GetData (aiko.Id));
			Assert.True (AndroidDevice.WaitFor (() => changed.Contains ("HasFavoriteAnime")));
			Run ("do SendAGiftCommand");
			Assert.Equal ("SendGiftView", Screen);
			// The gift screen lists 12 gifts.
			Assert.Equal (12, Vm<SendGiftViewModel> ().Gifts.Count);
			// Gift index 2 asks for confirmation in a dialog.
			Assert.Contains ("dialog: ", Run ("do SendAGiftCommand Gifts 2"));
			// The dialog event lists its buttons in square brackets; the first label is cut out
			// and pressed, e.g. "dialog: text [A, B]" gives "A".
			Run ("press " + mPhone.Events.Last (e => e.StartsWith ("dialog: ")).Split ('[', ']')[1].Split (',')[0]);
			Assert.Equal ("UserProfileView", Screen);
			// Liking and then sending a gift still leaves a single like on the server.
			Assert.Single (aiko.Call (HttpMethod.Get, "character/received-likes"));
		}

		[Fact]
		public void MatchesListTheMatchAndOpenItsChat ()
		{
			var aiko = new Partner (mPhone, "Aiko", 2, 1);
			SignUp ("Kenji");
			// The partner likes first, so the member's right swipe below makes a match.
			aiko.Like (MyId);
			Run ("swipe right", "do MyMatchesClickCommand");
			Assert.Equal ("MyMatchesView", Screen);
			// Assert.Single returns the one match, which is flagged as new.
			var match = Assert.Single (Vm<MyMatchesViewModel> ().MyMatches);
			Assert.True (match.IsNew);
			Run ("do MyMatchItemClickCommand MyMatches 0");
			Assert.Equal ("ChatView", Screen);
			// Opening the match's chat targets the partner.
			Assert.Equal (aiko.Id, Vm<ChatViewModel> ().ReceiverId);
		}

		[Fact]
		public void WhoLikedMeListsLikersAndOffersTheTrialWhenNotSubscribed ()
		{
			SignUp ("Kenji");
			var aiko = new Partner (mPhone, "Aiko", 2, 1);
			aiko.Like (MyId);
			Run ("do WhoLikedMeClickCommand");
			Assert.Equal ("WhoLikedMeView", Screen);
			Assert.Single (Vm<WhoLikedMeViewModel> ().Users);
			Assert.Contains ("dialog: ", Run ("do SelectUserCommand Users 0"));
			Assert.Equal ("WhoLikedMeView", Screen);
			Assert.Contains ("unpaid", Run ("do StartTrialCommand"));
		}

		[Fact]
		public void ChatSendsAndReceivesLiveAndBlocks ()
		{
			var aiko = new Partner (mPhone, "Aiko", 2, 1);
			SignUp ("Kenji");
			aiko.Like (MyId);
			Run ("swipe right");

			using (var socket = new ClientWebSocket ()) {
				socket.ConnectAsync (new Uri (mPhone.Server.ChatUrl), CancellationToken.None).Wait ();
				// The first socket message authenticates with a renewed token and names the
				// sender.
				Send (socket, new { UserData = aiko.Call (HttpMethod.Get, "auth/renew-token")["token"], SenderId = aiko.Id, FullName = "Aiko" });
				for (var i = 1; i <= 25; i++)
					Send (socket, new { SenderId = aiko.Id, ReceiverId = MyId, Text = "Line " + i, IsImage = false });
				// Waits up to 5 seconds until the server holds all 25 lines, judged by the text of
				// the last one.
				Assert.True (SpinWait.SpinUntil (() => (string)aiko.Call (HttpMethod.Get, "messages?senderid=" + aiko.Id + "&receiverid=" + MyId).LastOrDefault ()?["text"] == "Line 25", 5000));

				// The latest page of 20 shows with the list on its last message; reaching the top loads the 5 older ones above, once.
				Run ("do MyMatchesClickCommand", "do MyMatchItemClickCommand MyMatches 0");
				var texts = new Func<string[]> (() => Vm<ChatViewModel> ().Messages.Select (m => m.Message.Text).ToArray ());
				Assert.Equal (Enumerable.Range (6, 20).Select (i => "Line " + i), texts ());
				// The only list view in the content view, found on the device thread.
				var list = AndroidDevice.Invoke (() => AndroidDevice.Walk (AndroidDevice.Current.ContentView).OfType<Android.Widget.AbsListView> ().Single ());
				// Index 19 is the last row of the 20-line page.
				Assert.True (AndroidDevice.WaitFor (() => list.FirstVisiblePosition == 19));
				Run ("scroll-top");
				Assert.Equal (Enumerable.Range (1, 25).Select (i => "Line " + i), texts ());
				Run ("scroll-top");
				// A second scroll to the top adds nothing.
				Assert.Equal (25, texts ().Length);

				Run ("set TextMessage Hello Aiko", "do SendMessageCommand");
				// The typed message reaches the server as the newest line from the member to the
				// partner.
				Assert.True (SpinWait.SpinUntil (() => (string)aiko.Call (HttpMethod.Get, "messages?senderid=" + aiko.Id + "&receiverid=" + MyId).Last ()["text"] == "Hello Aiko", 5000));
				Send (socket, new { SenderId = aiko.Id, ReceiverId = MyId, Text = "Hi Kenji", IsImage = false });
				// A line sent on the socket shows up live in the open chat.
				Assert.True (SpinWait.SpinUntil (() => Vm<ChatViewModel> ().Messages.Any (m => m.Message.Text == "Hi Kenji"), 5000));
			}
			// Make a Report composes an email.
			Assert.Contains ("email: ", Run ("do ShowMenuCommand", "press Make a Report"));
			Run ("do ShowMenuCommand", "press Block");
			// Blocking closes the chat and returns to the matches list.
			Assert.Equal ("MyMatchesView", Screen);
			Run ("do MyMatchItemClickCommand MyMatches 0");
			// Reopening the match shows it as blocked; unblocking also returns to the list.
			Assert.True (Vm<ChatViewModel> ().IsBlocked);
			Run ("do ShowMenuCommand", "press UnBlock");
			Assert.Equal ("MyMatchesView", Screen);
		}

		[Fact]
		public void MyProfileLoadsEditsAndSaves ()
		{
			SignUp ("Kenji");
			Run ("do MyProfileClickCommand");
			var profile = Vm<MyProfileViewModel> ();
			// A new profile shows the sign-up name, age 25 and 6 avatar slots.
			Assert.Equal (("Kenji", 25, 6), (profile.FullName, profile.Age, profile.Avatars.Count));
			Run ("do EditFullNameCommand", "set FullName Kenji Sato");
			Assert.True (profile.EnableFullName);
			// An unsaved name change prompts a save question on leaving.
			Assert.Contains ("Do you want to save", Run ("do GoBackCommand"));
			// After declining, the profile is reopened and slot 1 gets a photo.
			Run ("press No, don't save", "do MyProfileClickCommand", "do AddASelfieCommand Avatars 1", "press Choose from Camera Roll", "pick " + Photo);
			Assert.Equal (2, Vm<MyProfileViewModel> ().Avatars.Count (a => a.HasAvatar));
			// The uploaded selfie's URL; once slot 0 is deleted it should be the only avatar
			// saved.
			var selfie = Vm<MyProfileViewModel> ().Avatars[1].Avatar.Url;
			Run ("do AddAnotherFavoriteAnimeCommand", "set FavoriteAnimes 0 Value Naruto", "do AddAnotherFavoriteCharacterCommand", "set FavoriteCharacters 0 Value Sakura");
			Assert.Contains ("Do you want remove this image?", Run ("do Avatars 0 DeleteCommand"));
			// The name is typed again after the delete confirmation, before saving.
			Assert.Contains ("Nicely done! You saved your profile.", Run ("press Yes", "set FullName Kenji Sato", "do SaveCommand"));
			Run ("press Got It");
			Assert.Equal ("MainView", Screen);
			var saved = Mvx.Resolve<IAPIService> ().GetProfile ().Result;
			// The server's profile holds the new name, both favourites and only the selfie.
			Assert.Equal (("Kenji Sato", "Naruto", "Sakura", selfie), (saved.FullName, saved.FavoriteAnimes.Single (), saved.FavoriteCharacters.Single (), saved.Avatars.Single ().Url));
		}

		[Fact]
		public void SettingsCheckPasswordsSaveAndLogOut ()
		{
			SignUp ("Kenji");
			Run ("do MyProfileClickCommand", "do MoreSettingsCommand", "set Password secret2", "set ConfirmPassword secret3");
			// Mismatched passwords stop the save with a message.
			Assert.Contains ("You passwords do not match.", Run ("do SaveCommand"));
			var email = "kenji" + Guid.NewGuid ().ToString ("N") + "@mail.com";
			// Contact support composes an email.
			Assert.Contains ("email: ", Run ("press Got It", "do ContactSupportCommand"));
			Run ("set ConfirmPassword secret2", "set Email " + email);
			Assert.Contains ("Your settings have been saved.", Run ("do SaveCommand"));
			// A saved email change updates the cached profile.
			Assert.Equal (email, Mvx.Resolve<ICachingService> ().UserProfile.Email);
			// A failed e-mail change is not sent again with a later password change.
			Run ("press Got It", "do MoreSettingsCommand", "set Email new" + email, "offline", "do SaveCommand", "online");
			Run ("set Email " + email, "set Password secret3", "set ConfirmPassword secret3");
			Assert.Contains ("Your settings have been saved.", Run ("do SaveCommand"));
			// The cached email is still the one saved earlier.
			Assert.Equal (email, Mvx.Resolve<ICachingService> ().UserProfile.Email);
			Run ("press Got It", "do MoreSettingsCommand", "do LogoutCommand");
			Assert.Equal ("LandingView", Screen);
			// Back on the landing screen after logout closes the app.
			Assert.Contains ("app closed", Run ("back"));
			Run ("restart", "wait 3500");
			// Logout cleared the session, so a restart stays on the landing screen.
			Assert.Equal ("LandingView", Screen);
		}

		[Fact]
		public void DiscoverySettingsAskToSaveAndReloadTheFeed ()
		{
			// This partner's gender values keep it out of the default feed.
			new Partner (mPhone, "Sam", 3, 4);
			SignUp ("Kenji");
			Assert.Empty (Vm<MainViewModel> ().Users);
			Run ("do GotoDiscoverySettingsCommand");
			// Discovery settings open with distance 0 and gender Female.
			Assert.Equal ((0, LorraVik.Core.Enums.Gender.Female), (Vm<DiscoverySettingsViewModel> ().Distance, Vm<DiscoverySettingsViewModel> ().Gender));
			Run ("set Gender All");
			Assert.Contains ("Do you want to save", Run ("do GoBackCommand"));
			Run ("press Yes");
			Assert.Equal ("MainView", Screen);
			// Saving gender All reloads the feed, and the partner appears.
			Assert.Single (Vm<MainViewModel> ().Users);
		}

		[Fact]
		public void AnExpiredSessionLeadsBackToLanding ()
		{
			SignUp ("Kenji");
			// Replaces the stored token with one the server rejects.
			Plugin.Settings.CrossSettings.Current.AddOrUpdateValue ("UserData", "expired-token");
			Run ("do MyMatchesClickCommand");
			Assert.Equal ("LandingView", Screen);
			// The rejected call sends the app back to landing and removes the stored token.
			Assert.Null (Plugin.Settings.CrossSettings.Current.GetValueOrDefault<string> ("UserData", null));
		}

		[Fact]
		public void PushNotificationsBumpBadgesAndRoute ()
		{
			var aiko = new Partner (mPhone, "Aiko", 2, 1);
			SignUp ("Kenji");
			Run ("push-receive Like " + aiko.Id, "push-receive Matches " + aiko.Id);
			// Each received push raises its badge count by one.
			Assert.Equal ((1, 1), (Vm<MainViewModel> ().CountLikeNotify, Vm<MainViewModel> ().CountMatchesNotify));
			Run ("do WhoLikedMeClickCommand", "do GoBackCommand", "do MyMatchesClickCommand", "do GoBackCommand");
			// Opening the likes and matches screens clears both badges.
			Assert.Equal ((false, false), (Vm<MainViewModel> ().HasLikeNotify, Vm<MainViewModel> ().HasMatchesNotify));
			// Opening a Matches push routes to the matches list.
			Run ("push-open Matches " + aiko.Id);
			Assert.Equal ("MyMatchesView", Screen);

			Assert.Contains ("app closed", Run ("do GoBackCommand", "restart", "wait 3500", "back"));
			// With the app closed, opening a Chat push starts the app straight into that partner's
			// chat.
			Run ("push-open Chat " + aiko.Id, "wait 3500");
			Assert.Equal ("ChatView", Screen);
			Assert.Equal (aiko.Id, Vm<ChatViewModel> ().ReceiverId);
		}

		[Fact]
		public void OfflineShowsAToastAndSendsNothing ()
		{
			Run ("wait 3500", "do GotoSignInCommand", "set Email nobody@mail.com", "set Password secret1", "offline");
			// Offline sign-in shows the no-connection toast and stays on the screen.
			Assert.Contains ("toast: " + LorraVik.Core.AppConstants.NotInternetConnectionMessage, Run ("do SubmitCommand"));
			Assert.Equal ("SignInView", Screen);
		}

		[Fact]
		public void HelpersKeepCachedDataNotificationsAndConvertedValues ()
		{
			Run ("wait 3500");
			var caching = Mvx.Resolve<ICachingService> ();
			caching.Save (new LorraVik.Core.Models.Location { Latitude = 10.5, Longtitude = 106.7 });
			Assert.Equal (106.7, caching.Retrieve<LorraVik.Core.Models.Location> ().Longtitude);
			// Saving null clears the cached value, so Retrieve then returns null.
			caching.Save<LorraVik.Core.Models.Location> (null);
			Assert.Null (caching.Retrieve<LorraVik.Core.Models.Location> ());

			var context = Android.App.Application.Context;
			Assert.True (LorraVik.Droid.Extensions.NotificationUtils.AddNotification (context, "chat-1", 7));
			// A second add with the same tag and id returns false until it is cancelled.
			Assert.False (LorraVik.Droid.Extensions.NotificationUtils.AddNotification (context, "chat-1", 7));
			LorraVik.Droid.Extensions.NotificationUtils.CancelNotifications (context, "chat-1");
			Assert.True (LorraVik.Droid.Extensions.NotificationUtils.AddNotification (context, "chat-1", 7));

			var converter = (MvvmCross.Platform.Converters.IMvxValueConverter)new LorraVik.Droid.Converters.BoolReverseConverter ();
			// The converter inverts a bool.
			Assert.Equal (false, converter.Convert (true, typeof (bool), null, System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Each message is serialized to JSON and sent as one complete text frame, blocking until
		/// it is sent.
		/// </summary>
		static void Send (ClientWebSocket socket, object message) =>
			socket.SendAsync (Encoding.UTF8.GetBytes (JsonConvert.SerializeObject (message)), WebSocketMessageType.Text, true, CancellationToken.None).Wait ();
	}
}
