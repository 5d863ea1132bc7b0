// Stand-in for MvvmCross 4's Android layer (MvvmCross.Droid, MvvmCross.Binding(.Droid),
// MvvmCross.Droid.Support.V7.AppCompat): the setup, the activity base that loads its view model, the
// presenter that maps view models to activities, the main-thread view dispatcher and the binding
// builder. MvxBind texts are kept on the views, not evaluated. Only what the LorraVik Droid app
// calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidStandIn;
using MvvmCross.Binding.Droid;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;

namespace MvvmCross.Binding
{
	public class MvxBindingBuilder
	{
		public IMvxValueConverterRegistry ValueConverters { get; } = new MvxValueConverterRegistry();
		public virtual void DoRegistration() => Mvx.RegisterSingleton(ValueConverters);
	}
}

namespace MvvmCross.Binding.Binders
{
	// One "Target Source" part of an MvxBind text ("Text Name; Click SaveCommand").
	public class MvxBindingDescription
	{
		public string Target { get; private set; }
		public string Source { get; private set; }

		public static List<MvxBindingDescription> Parse(string text)
			=> (text ?? "").Split(';').Select(p => p.Split(',')[0].Trim().Split(new[] { ' ' }, 2)).Where(p => p[0].Length > 0)
				.Select(p => new MvxBindingDescription { Target = p[0], Source = p.Length > 1 ? p[1].Trim() : "" }).ToList();
	}
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
	public interface IMvxTargetBindingFactoryRegistry { }
}

namespace MvvmCross.Binding.Droid
{
	public class MvxAndroidBindingBuilder : MvxBindingBuilder { }
}

namespace MvvmCross.Binding.Droid.BindingContext
{
	public static class MvxBindingContextExtensions
	{
		/// <summary>
		/// Inflates the layout only, so the MvxBind texts on the inflated views create no bindings
		/// here, unlike MvvmCross, whose BindingInflate binds them to the binding context's data
		/// context.
		/// </summary>
		public static View BindingInflate(this Context context, int resourceId, ViewGroup viewGroup) => LayoutInflater.From(context).Inflate(resourceId, viewGroup);
	}
}

namespace MvvmCross.Binding.Droid.Views
{
	/// <summary>
	/// These lists and image views have no ItemsSource, item template, ItemClick or ImageUrl as
	/// MvvmCross's do; they behave as plain Android views.
	/// </summary>
	public class MvxListView : ListView { public MvxListView(Context context, IAttributeSet attrs = null) : base(context, attrs) { } }
	public class MvxImageView : ImageView { public MvxImageView(Context context, IAttributeSet attrs = null) : base(context, attrs) { } }
}

namespace MvvmCross.Plugins.File
{
	public interface IMvxFileStore { }
}

namespace MvvmCross.Droid.Views.Attributes
{
	[AttributeUsage(AttributeTargets.Class)]
	public class MvxActivityPresentationAttribute : Attribute { }
}

namespace MvvmCross.Droid.Views
{
	public interface IMvxAndroidView { IMvxViewModel ViewModel { get; } }

	public interface IMvxAndroidViewPresenter
	{
		void Show(MvxViewModelRequest request);
		void ChangePresentation(MvxPresentationHint hint);
	}

	// Shows a view model by starting the activity (in the app's assembly) of that view model type,
	// the request in its Intent; closing finishes that view model's activity.
	public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
	{
		public const string ExtrasKey = "MvxLaunchData";

		protected Activity Activity => AndroidDevice.Current;

		public virtual void Show(MvxViewModelRequest request) => Show(CreateIntentForRequest(request));
		protected virtual void Show(Intent intent) => (Activity ?? Application.Context).StartActivity(intent);

		protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
		{
			// Finds the activity by scanning the app assembly for a concrete subclass of
			// MvxAppCompatActivity<T> whose T is the requested type, unlike MvvmCross, which looks
			// it up in its registered views container.
			var type = Application.Context.GetType().Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && ViewModelTypeOf(t) == request.ViewModelType)
				?? throw new InvalidOperationException("No activity shows " + request.ViewModelType.Name);
			var intent = new Intent(Application.Context, type);
			intent.Extras.Put(ExtrasKey, request);
			return intent;
		}

		public virtual void ChangePresentation(MvxPresentationHint hint)
		{
			if (hint is MvxClosePresentationHint close) Close(close.ViewModelToClose);
		}

		public virtual void Close(IMvxViewModel viewModel)
		{
			// Finishes the most recent activity showing that view model anywhere in the stack,
			// whereas MvvmCross finishes only the top activity, and only when it shows that view
			// model.
			var activity = AndroidDevice.Activities.LastOrDefault(a => (a as IMvxAndroidView)?.ViewModel == viewModel);
			if (activity == null) Log.Warn("MvxAndroidViewPresenter", "No activity shows " + viewModel?.GetType().Name);
			else activity.Finish();
		}

		static Type ViewModelTypeOf(Type activityType)
		{
			for (var t = activityType; t != null; t = t.BaseType)
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(MvvmCross.Droid.Support.V7.AppCompat.MvxAppCompatActivity<>))
					return t.GetGenericArguments()[0];
			return null;
		}
	}

	public class MvxAndroidViewDispatcher : IMvxViewDispatcher
	{
		readonly IMvxAndroidViewPresenter mPresenter;

		public MvxAndroidViewDispatcher(IMvxAndroidViewPresenter presenter) { mPresenter = presenter; }

		public bool RequestMainThreadAction(Action action)
		{
			if (AndroidDevice.IsMainThread) action();
			else AndroidDevice.Post(action);
			return true;
		}

		public bool ShowViewModel(MvxViewModelRequest request) => RequestMainThreadAction(() => mPresenter.Show(request));
		public bool ChangePresentation(MvxPresentationHint hint) => RequestMainThreadAction(() => mPresenter.ChangePresentation(hint));
	}
}

namespace MvvmCross.Droid.Platform
{
	// Initialize (once): the view-model loader, the app's services and App (CreateApp), the
	// presenter and the view dispatcher, the value converters, then App.Initialize.
	public abstract class MvxAndroidSetup
	{
		bool mInitialized;

		protected MvxAndroidSetup(Context applicationContext) { }

		public void Initialize()
		{
			if (mInitialized) return;
			mInitialized = true;
			Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxDefaultViewModelLoader());
			var app = CreateApp();
			Mvx.RegisterSingleton(app);
			var dispatcher = new MvxAndroidViewDispatcher(CreateViewPresenter());
			Mvx.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
			Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
			var bindingBuilder = CreateBindingBuilder();
			FillValueConverters(bindingBuilder.ValueConverters);
			bindingBuilder.DoRegistration();
			app.Initialize();
		}

		protected abstract IMvxApplication CreateApp();
		protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter();
		protected virtual void FillValueConverters(IMvxValueConverterRegistry registry) { }
		protected virtual MvxAndroidBindingBuilder CreateBindingBuilder() => new MvxAndroidBindingBuilder();
	}

	public static class MvxAndroidSetupSingleton
	{
		static MvxAndroidSetup sSetup;

		public static void EnsureInitialized(Context context)
		{
			if (sSetup != null) return;
			var app = Application.Context ?? context;
			sSetup = (MvxAndroidSetup)Activator.CreateInstance(app.GetType().Assembly.GetTypes().First(t => !t.IsAbstract && typeof(MvxAndroidSetup).IsAssignableFrom(t)), app);
			sSetup.Initialize();
		}

		internal static void Reset() => sSetup = null;
	}
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
	// On create: makes sure Setup ran, loads the view model from the request in the Intent (or,
	// launched bare, by its type), then calls OnViewModelSet.
	public class MvxAppCompatActivity<TViewModel> : AppCompatActivity, IMvxAndroidView where TViewModel : class, IMvxViewModel
	{
		public TViewModel ViewModel { get; set; }
		IMvxViewModel IMvxAndroidView.ViewModel => ViewModel;

		protected internal override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			MvxAndroidSetupSingleton.EnsureInitialized(this);
			var request = Intent?.Extras.Get(MvxAndroidViewPresenter.ExtrasKey) as MvxViewModelRequest ?? new MvxViewModelRequest(typeof(TViewModel));
			ViewModel = (TViewModel)Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request);
			OnViewModelSet();
		}

		protected virtual void OnViewModelSet() { }
		public View BindingInflate(int resourceId, ViewGroup viewGroup) => LayoutInflater.Inflate(resourceId, viewGroup);
	}
}
