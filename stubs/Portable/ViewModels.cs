// Stand-in for MvvmCross 4's view-model layer (MvvmCross.Core.ViewModels): view models, commands,
// navigation requests, the application and its start, and the loader that builds a view model and
// calls its Init with the request's named values. Only what LorraVik calls, written from its callers.
// The platform side registers an IMvxViewDispatcher (and optionally an IMvxMainThreadDispatcher).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Input;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxMainThreadDispatcher
    {
        /// <summary>Runs the action on the UI thread (inline when already there).</summary>
        bool RequestMainThreadAction(Action action);
    }

    public interface IMvxViewDispatcher : IMvxMainThreadDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);
        /// <summary>Receives an MvxClosePresentationHint from MvxViewModel.Close.</summary>
        bool ChangePresentation(MvxPresentationHint hint);
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, IDictionary<string, string> parameterValues = null,
            IDictionary<string, string> presentationValues = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterValues ?? new Dictionary<string, string>();
            PresentationValues = presentationValues ?? new Dictionary<string, string>();
        }

        public Type ViewModelType { get; }
        public IDictionary<string, string> ParameterValues { get; }
        public IDictionary<string, string> PresentationValues { get; }
    }

    public class MvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }
    }

    public abstract class MvxPresentationHint { }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose) { ViewModelToClose = viewModelToClose; }
        public IMvxViewModel ViewModelToClose { get; }
    }

    public interface IMvxViewModel : INotifyPropertyChanged { }

    public abstract class MvxViewModel : IMvxViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised on the main thread, as bindings expect.</summary>
        public void RaisePropertyChanged(string propertyName)
        {
            Mvx.OnMainThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        protected void InvokeOnMainThread(Action action) => Mvx.OnMainThread(action);

        /// <summary>
        /// Shows TViewModel; the public properties of parameterValuesObject become its Init values
        /// (invariant text, nulls left out), the bundle's Data the presentation values.
        /// </summary>
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null, MvxBundle presentationBundle = null)
            where TViewModel : IMvxViewModel
        {
            var parameters = new Dictionary<string, string>();
            if (parameterValuesObject != null)
            {
                foreach (var p in parameterValuesObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    var value = p.CanRead && p.GetIndexParameters().Length == 0 ? p.GetValue(parameterValuesObject) : null;
                    if (value != null)
                        parameters[p.Name] = Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
            var request = new MvxViewModelRequest(typeof(TViewModel), parameters,
                presentationBundle == null ? null : new Dictionary<string, string>(presentationBundle.Data));
            return Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(request);
        }

        protected bool Close(IMvxViewModel viewModel)
        {
            return Mvx.Resolve<IMvxViewDispatcher>().ChangePresentation(new MvxClosePresentationHint(viewModel));
        }
    }

    public class MvxCommand : ICommand
    {
        readonly Action mExecute;

        public MvxCommand(Action execute) { mExecute = execute; }

        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => mExecute();
        public void Execute() => mExecute();
    }

    public class MvxCommand<T> : ICommand
    {
        readonly Action<T> mExecute;

        public MvxCommand(Action<T> execute) { mExecute = execute; }

        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => true;
        public void Execute(T parameter) => mExecute(parameter);

        /// <summary>A parameter of another type (e.g. a position typed as text) is converted to T.</summary>
        public void Execute(object parameter)
        {
            mExecute(parameter is T value ? value
                : parameter == null ? default(T)
                : (T)System.Convert.ChangeType(parameter, typeof(T), CultureInfo.InvariantCulture));
        }
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    /// <summary>Shows TViewModel through the registered IMvxViewDispatcher.</summary>
    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        public void Start(object hint = null)
        {
            Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(TViewModel)));
        }
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        /// <summary>Registers the IMvxAppStart that the platform resolves and starts.</summary>
        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
        {
            Mvx.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
        }
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request);
    }

    /// <summary>
    /// Builds the request's view model through Mvx.IocConstruct, then calls each public Init with
    /// the parameter values matched by parameter name (case-sensitive) and converted to the
    /// parameter's type; a missing value gives the parameter's default.
    /// </summary>
    public class MvxDefaultViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            var type = request.ViewModelType;
            var viewModel = (IMvxViewModel)Mvx.IocConstruct(type);
            foreach (var init in type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == "Init"))
            {
                var args = init.GetParameters().Select(p => ReadParameter(type, p, request.ParameterValues)).ToArray();
                try
                {
                    init.Invoke(viewModel, args);
                }
                catch (TargetInvocationException ex)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
            return viewModel;
        }

        static object ReadParameter(Type viewModelType, ParameterInfo parameter, IDictionary<string, string> values)
        {
            var type = Nullable.GetUnderlyingType(parameter.ParameterType) ?? parameter.ParameterType;
            if (!values.TryGetValue(parameter.Name, out var text))
            {
                MvxTrace.Warning("{0}.Init: no value for parameter '{1}'", viewModelType.Name, parameter.Name);
                return parameter.HasDefaultValue ? parameter.DefaultValue
                    : parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
            }
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(Guid)) return Guid.Parse(text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
