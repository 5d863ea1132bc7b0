/*
 * Prepares the Android app at startup. The constructor configures and starts the shared image
 * loader and crash tracking. MvvmCross then uses the overrides to register the platform services,
 * create the App, build and register the view presenter, add a value converter and supply a
 * Calligraphy-aware binding builder.
 */
using UniversalImageLoader.Core;
using UniversalImageLoader.Core.Assist;
using UniversalImageLoader.Core.Process;
using Android.Content;
using LorraVik.Core;
using LorraVik.Core.Services;
using LorraVik.Droid.Services;
using LorraVik.Droid.Views;
using LorraVik.Droid.Converters;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid;
using MvvmCross.Calligraphy;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using Com.Crittercism.App;
using MvvmCross.Binding.Binders;

namespace LorraVik.Droid
{
    public class Setup : MvxAndroidSetup
    {

        public Setup(Context applicationContext) : base(applicationContext)
        {
            // Bitmaps decoded for the memory cache and saved to disk are bounded at 720×720. The
            // loader runs 10 threads at priority 3 (NormPriority 5 minus 2) and takes tasks
            // first-in first-out. The disk cache is limited to 50 MiB (52428800 bytes) or 300
            // files.
            var config = new ImageLoaderConfiguration.Builder(applicationContext)
                .MemoryCacheExtraOptions(720, 720)
                .DiskCacheExtraOptions(720, 720, null)
                .ThreadPoolSize(10)
                .ThreadPriority(Java.Lang.Thread.NormPriority - 2)
                .TasksProcessingOrder(QueueProcessingType.Fifo)
                .MemoryCacheSize(20971520).MemoryCacheSizePercentage(30)
                .DiskCacheSize(52428800)
                .DiskCacheFileCount(300)
                .WriteDebugLogs()
                .Build();

           	// Init has to run before any ImageLoader load or display call uses the singleton.
           	ImageLoader.Instance.Init(config);

			// Crashes tracking
			Crittercism.Initialize(applicationContext, "YOUR_CRITTERCISM_APP_ID");
        }

        protected override IMvxApplication CreateApp()
        {
            // The services are registered as singletons before the App is returned, so the App and
            // its view models get these instances when they resolve the interfaces.
            Mvx.RegisterSingleton<IDroidService>(new DroidService());
            Mvx.RegisterSingleton<IAPIService>(new APIService());
            Mvx.RegisterSingleton<IMessageboxService>(new MessageboxService());
            Mvx.RegisterSingleton<IProgressDialogService>(new ProgressDialogService());
            Mvx.RegisterSingleton<ICachingService>(new CachingService());
            Mvx.RegisterSingleton<IPlatformService>(new PlatformService());
            Mvx.RegisterSingleton<IImageService>(new ImageService());
            Mvx.RegisterSingleton<IInAppPurchaseService>(new InAppPurchaseService());


            return new App();
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // IocConstruct fills DroidPresenter's constructor from the container. Registering the
            // same object under IMvxAndroidViewPresenter lets other code resolve the presenter
            // that MvvmCross uses.
            var presenter = Mvx.IocConstruct<DroidPresenter>();
            Mvx.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
            return presenter;
        }

        protected override void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            // The base call adds the default converters first. AddOrOverwrite then replaces any
            // converter already registered under the name BoolReverseConverter.
            base.FillValueConverters(registry);
            registry.AddOrOverwrite("BoolReverseConverter", new BoolReverseConverter());
        }

        protected override MvxAndroidBindingBuilder CreateBindingBuilder()
        {
            return new CalligraphyMvxAndroidBindingBuilder();
        }
    }

}
