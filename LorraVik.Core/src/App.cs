using LorraVik.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Plugins.Network.Reachability;

namespace LorraVik.Core
{
	/// <summary>
	/// Setup registers the platform services; the core adds the messenger and reachability and
	/// starts on the splash screen.
	/// </summary>
	public class App : MvxApplication
	{
		public override void Initialize ()
		{
			Mvx.RegisterSingleton<IMvxMessenger> (new MvxMessengerHub ());
			Mvx.RegisterSingleton<IMvxReachability> (new MvxReachability ());
			RegisterAppStart<SplashScreenViewModel> ();
		}
	}
}
