// Stand-in for MvvmCross 4's IoC (MvvmCross.Platform.Mvx) and tracing (MvxTrace): only what
// LorraVik calls, written from its callers. Mvx.Reset() empties the container between app starts.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        static readonly object sLock = new object();
        static readonly Dictionary<Type, Func<object>> sFactories = new Dictionary<Type, Func<object>>();

        /// <summary>Forgets every registration (tests start the app many times in one process).</summary>
        public static void Reset()
        {
            lock (sLock) sFactories.Clear();
        }

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            lock (sLock) sFactories[typeof(TInterface)] = () => instance;
        }

        /// <summary>Each Resolve constructs a new TTo through IocConstruct.</summary>
        public static void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
        {
            lock (sLock) sFactories[typeof(TFrom)] = () => IocConstruct(typeof(TTo));
        }

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            Func<object> factory;
            lock (sLock) sFactories.TryGetValue(typeof(T), out factory);
            resolved = (T)factory?.Invoke();
            return factory != null;
        }

        public static T Resolve<T>() where T : class
        {
            if (TryResolve(out T resolved))
                return resolved;
            throw new InvalidOperationException("Nothing is registered for " + typeof(T).FullName);
        }

        public static T IocConstruct<T>() where T : class => (T)IocConstruct(typeof(T));

        /// <summary>
        /// Calls the public constructor with the most parameters; each is resolved from the
        /// container, or, when unregistered, constructed the same way if it is a concrete class.
        /// </summary>
        public static object IocConstruct(Type type)
        {
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? throw new InvalidOperationException(type.FullName + " has no public constructor");
            var args = ctor.GetParameters().Select(p =>
            {
                Func<object> factory;
                lock (sLock) sFactories.TryGetValue(p.ParameterType, out factory);
                if (factory != null) return factory();
                if (p.ParameterType.IsClass && !p.ParameterType.IsAbstract && p.ParameterType != typeof(string))
                    return IocConstruct(p.ParameterType);
                if (p.HasDefaultValue) return p.DefaultValue;
                throw new InvalidOperationException($"Cannot resolve {p.ParameterType.FullName} for {type.FullName}");
            }).ToArray();
            return ctor.Invoke(args);
        }

        /// <summary>
        /// Runs the action through the registered main-thread dispatcher (IMvxMainThreadDispatcher,
        /// else IMvxViewDispatcher); inline when neither is registered.
        /// </summary>
        internal static void OnMainThread(Action action)
        {
            var dispatcher = TryResolve(out IMvxMainThreadDispatcher main) ? main
                : TryResolve(out IMvxViewDispatcher views) ? views : null;
            if (dispatcher != null)
                dispatcher.RequestMainThreadAction(action);
            else
                action();
        }
    }
}

namespace MvvmCross.Platform.Platform
{
    public static class MvxTrace
    {
        public static void Warning(string format, params object[] args)
        {
            Console.Error.WriteLine("mvx:Warning: " + (args.Length == 0 ? format : string.Format(format, args)));
        }
    }
}
