// Stand-in for MvvmCross 4's value converters and its Messenger and Network (reachability) plugins:
// only what LorraVik calls, written from its callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using MvvmCross.Platform;

namespace MvvmCross.Platform.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(GetType().Name + " does not convert");
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(GetType().Name + " does not convert back");
        }

        /// <summary>
        /// In MvvmCross a failed cast or conversion here gives MvxBindingConstant.UnsetValue, but
        /// in this stub a value that is not TFrom becomes default(TFrom), and any throw from
        /// Convert or ConvertBack reaches the caller.
        /// </summary>
        object IMvxValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value is TFrom from ? from : default(TFrom), targetType, parameter, culture);

        object IMvxValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => ConvertBack(value is TTo to ? to : default(TTo), targetType, parameter, culture);
    }

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
        /// <summary>The converter registered under name, or null.</summary>
        IMvxValueConverter Find(string name);
    }

    public class MvxValueConverterRegistry : IMvxValueConverterRegistry
    {
        readonly ConcurrentDictionary<string, IMvxValueConverter> mConverters = new ConcurrentDictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter) => mConverters[name] = converter;

        public IMvxValueConverter Find(string name) => mConverters.TryGetValue(name, out var converter) ? converter : null;
    }
}

namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender) { Sender = sender; }
        public object Sender { get; }
    }

    /// <summary>Disposing it ends the subscription.</summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        Action mUnsubscribe;

        internal MvxSubscriptionToken(Action unsubscribe) { mUnsubscribe = unsubscribe; }

        public void Dispose() => Interlocked.Exchange(ref mUnsubscribe, null)?.Invoke();
    }

    public interface IMvxMessenger
    {
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage;
    }

    /// <summary>
    /// Subscriptions stay until unsubscribed; a message goes to every subscription whose message
    /// type it is an instance of, delivered through the main-thread dispatcher (inline without one).
    /// </summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        readonly object mLock = new object();
        readonly List<KeyValuePair<Type, Action<MvxMessage>>> mSubscriptions = new List<KeyValuePair<Type, Action<MvxMessage>>>();

        /// <summary>
        /// MvvmCross holds subscriptions by weak reference by default, so one whose token is
        /// dropped can end on garbage collection; this stub holds each delivery action strongly
        /// until its token is disposed.
        /// </summary>
        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            var subscription = new KeyValuePair<Type, Action<MvxMessage>>(typeof(TMessage),
                message => Mvx.OnMainThread(() => deliveryAction((TMessage)message)));
            lock (mLock) mSubscriptions.Add(subscription);
            return new MvxSubscriptionToken(() => { lock (mLock) mSubscriptions.Remove(subscription); });
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage => token?.Dispose();

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            KeyValuePair<Type, Action<MvxMessage>>[] targets;
            lock (mLock) targets = mSubscriptions.Where(s => s.Key.IsInstanceOfType(message)).ToArray();
            foreach (var target in targets)
                target.Value(message);
        }
    }
}

namespace MvvmCross.Plugins.Network.Reachability
{
    public interface IMvxReachability
    {
        bool IsHostReachable(string host);
    }

    /// <summary>
    /// Answers from this machine's network state (any interface up), without contacting the host.
    /// Override, when set, is the answer instead (tests and the device force offline with false).
    /// </summary>
    public class MvxReachability : IMvxReachability
    {
        public bool? Override { get; set; }

        public bool IsHostReachable(string host)
        {
            return Override ?? NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up);
        }
    }
}
