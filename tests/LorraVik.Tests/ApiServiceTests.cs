using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorraVik.Core;
using LorraVik.Core.Messengers;
using LorraVik.Core.Services;
using LorraVik.Server;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Plugins.Network.Reachability;
using Plugin.Settings;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace LorraVik.Tests
{
	/// <summary>
	/// One backend stand-in for every test of the assembly, on a free port of this machine.
	/// </summary>
	public sealed class ServerFixture : IDisposable
	{
		/// <summary>
		/// A static field, so the server starts once per process rather than once per fixture
		/// instance; port 0 lets Kestrel pick a free port, which is read back through Server's
		/// URLs.
		/// </summary>
		public static readonly BackendServer Server = BackendServer.Start (0);

		public static void PointAppAtServer ()
		{
			AppConstants.ApiBaseUrl = Server.ApiBaseUrl;
			AppConstants.ChatServerUrl = Server.ChatUrl;
			AppConstants.MediaUrl = Server.ImagesUrl;
		}

		/// <summary>
		/// Stops nothing, so the single server stays up for every test class until the process
		/// exits.
		/// </summary>
		public void Dispose () { }
	}

	/// <summary>
	/// APIService's branches against the backend stand-in, with the portable services only.
	/// </summary>
	public class ApiServiceTests : IClassFixture<ServerFixture>
	{
		readonly List<string> mToasts = new List<string> ();
		readonly APIService mApi = new APIService ();
		readonly MvxReachability mReachability = new MvxReachability ();

		/// <summary>
		/// Only ShowToast is recorded; the other dialogs do nothing, and the option dialogs answer
		/// false or 0 at once.
		/// </summary>
		class ToastRecorder : IMessageboxService
		{
			public List<string> Toasts;
			public void ShowToast (string message) => Toasts.Add (message);
			public void Show (string title, string message) { }
			public void Show (string title, string message, string okText, Action okAction) { }
			public Task<bool> ShowTwoOptions (string title, string message, string cancelOption, string yesOption) => Task.FromResult (false);
			public Task<int> ShowThreeOptions (string title, string message, string cancelOption, string firstOption, string secondOption) => Task.FromResult (0);
			public void ShowCustom (string title, string oktext, Action action) { }
			public void ShowCustomTwoOption (string title, string cancelText, string okText, Action cancelAction, Action okAction) { }
		}

		/// <summary>
		/// xUnit builds a new instance for each test, so this setup runs before every test;
		/// Mvx.Reset drops the previous test's registrations, and removing both settings keeps a
		/// token from carrying over.
		/// </summary>
		public ApiServiceTests ()
		{
			Mvx.Reset ();
			Mvx.RegisterSingleton<IMvxMessenger> (new MvxMessengerHub ());
			Mvx.RegisterSingleton<IMvxReachability> (mReachability);
			Mvx.RegisterSingleton<IMessageboxService> (new ToastRecorder { Toasts = mToasts });
			ServerFixture.PointAppAtServer ();
			CrossSettings.Current.Remove ("UserData");
			CrossSettings.Current.Remove ("UserExp");
		}

		/// <summary>
		/// A Guid in the address keeps the email unique across tests and runs on the shared server,
		/// which would otherwise answer 409 for a taken email; gender and interestedIn go through
		/// as the Gender enum's integer values.
		/// </summary>
		async Task<string> SignUpAs (string name, int gender, int interestedIn)
		{
			var data = await mApi.SignUp (name + Guid.NewGuid ().ToString ("N") + "@mail.com", "secret1", name, 25, "a.jpg", gender, interestedIn);
			UseToken (data.Token, DateTime.Now.AddDays (30));
			return (await mApi.GetProfile ()).UserId;
		}

		void UseToken (string token, DateTime exp)
		{
			CrossSettings.Current.AddOrUpdateValue ("UserData", token);
			CrossSettings.Current.AddOrUpdateValue ("UserExp", exp);
		}

		[Fact]
		public async Task TokenIsRenewedWithinADayOfExpiry ()
		{
			await SignUpAs ("Rin", 2, 1);
			var token = CrossSettings.Current.GetValueOrDefault<string> ("UserData", null);
			// The server keeps the token for 30 days; only the stored expiry moves to 20 hours
			// ahead. After GetProfile, the test expects a new token and an expiry more than a day
			// away.
			UseToken (token, DateTime.Now.AddHours (20));

			Assert.NotNull (await mApi.GetProfile ());
			Assert.NotEqual (token, CrossSettings.Current.GetValueOrDefault<string> ("UserData", null));
			Assert.True (CrossSettings.Current.GetValueOrDefault ("UserExp", default (DateTime)) > DateTime.Now.AddDays (1));
		}

		[Fact]
		public async Task UnauthorizedBodyDropsTheTokenAndAnnouncesTokenExpired ()
		{
			var actions = new List<ViewModelActionType> ();
			var subscription = Mvx.Resolve<IMvxMessenger> ().SubscribeOnMainThread<ViewModelActionMessage> (m => actions.Add (m.Action.ActionType));
			// This token is not in the server's token map, so its authentication fails with 401;
			// the test expects the stored token to be gone and exactly one TokenExpired action.
			UseToken ("not-a-token", DateTime.Now.AddDays (30));

			Assert.Null (await mApi.GetProfile ());
			Assert.Null (CrossSettings.Current.GetValueOrDefault<string> ("UserData", null));
			Assert.Equal (new[] { ViewModelActionType.TokenExpired }, actions);
		}

		[Fact]
		public async Task ErrorBodyBecomesAToast ()
		{
			// No account uses this address, so the server answers 404 with its own message, and
			// exactly one toast is expected, not the no-internet one.
			Assert.False (await mApi.ResetPassword ("nobody@mail.com"));
			Assert.Single (mToasts);
			Assert.NotEqual (AppConstants.NotInternetConnectionMessage, mToasts[0]);
		}

		[Fact]
		public async Task OfflineShowsAToastAndSendsNothing ()
		{
			// With reachability forced off, SignUp gives null and the only toast is the
			// no-internet message. ValidateEmail later succeeds only while the address is
			// unregistered, which shows the offline sign-up never reached the server.
			mReachability.Override = false;
			Assert.Null (await mApi.SignUp ("offline@mail.com", "secret1", "Off", 30, "a.jpg", 1, 2));
			Assert.Equal (new[] { AppConstants.NotInternetConnectionMessage }, mToasts);

			mReachability.Override = null;
			Assert.True (await mApi.ValidateEmail ("offline@mail.com"));
		}

		[Fact]
		public async Task FeedFiltersSwipesCountAndALikeBothWaysMakesAMatch ()
		{
			var man = await SignUpAs ("Kenji", 1, 2);
			var manToken = CrossSettings.Current.GetValueOrDefault<string> ("UserData", null);
			var woman = await SignUpAs ("Aiko", 2, 1);
			var womanToken = CrossSettings.Current.GetValueOrDefault<string> ("UserData", null);
			var other = await SignUpAs ("Sam", 3, 4);

			UseToken (manToken, DateTime.Now.AddDays (30));
			Assert.True (await mApi.UpdateDiscoverySettings (0, 2));
			var feed = await mApi.GetMatchFeed ();
			var ids = feed.MatchFeeds.Select (f => f.Id).ToList ();
			Assert.Contains (woman, ids);
			Assert.DoesNotContain (man, ids);
			Assert.DoesNotContain (other, ids);
			// No reactions have been made today yet, so the daily allowance of 25 is whole; after
			// one like it drops to 24, and the liked member leaves the feed.
			Assert.Equal (25, feed.Character.Subcription.Swipes);
			Assert.False (feed.Character.Subcription.IsPremium || feed.Character.Subcription.IsTrial);

			Assert.True (await mApi.LikeAction (woman));
			feed = await mApi.GetMatchFeed ();
			Assert.DoesNotContain (woman, feed.MatchFeeds.Select (f => f.Id));
			Assert.Equal (24, feed.Character.Subcription.Swipes);
			Assert.Empty (await mApi.GetMatches ());

			UseToken (womanToken, DateTime.Now.AddDays (30));
			// Kenji already liked Aiko, so her like back creates the match, and her match list
			// then holds just him.
			Assert.True (await mApi.LikeAction (man));
			Assert.Equal (man, Assert.Single (await mApi.GetMatches ()).Id);
		}
	}
}
