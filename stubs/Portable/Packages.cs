// Stand-ins for Xam.Plugins.Settings (CrossSettings: values kept in memory for the life of the
// process), ModernHttpClient (NativeMessageHandler: the platform's HttpClientHandler), and Flurl.Http's
// sync FlurlHttpException.GetResponseJson<T>() that the served 2.4.1 lacks (hands on to its async call).
// Only what LorraVik calls, written from its callers.
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));
        /// <summary>For calls with a null default, which give the generic form no type.</summary>
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new MemorySettings();

        sealed class MemorySettings : ISettings
        {
            readonly ConcurrentDictionary<string, object> mValues = new ConcurrentDictionary<string, object>();

            public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
                => mValues.TryGetValue(key, out var value) && value is T stored ? stored : defaultValue;

            public string GetValueOrDefault(string key, string defaultValue) => GetValueOrDefault<string>(key, defaultValue);

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                mValues[key] = value;
                return true;
            }

            public void Remove(string key) => mValues.TryRemove(key, out _);
        }
    }
}

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        static int sPending;

        /// <summary>Whether a request is still on its way; the device waits for none before it reports the phone settled.</summary>
        public static bool Busy => sPending > 0;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            System.Threading.Interlocked.Increment(ref sPending);
            try { return await base.SendAsync(request, cancellationToken); }
            finally { System.Threading.Interlocked.Decrement(ref sPending); }
        }
    }
}

namespace Flurl.Http
{
    public static class FlurlHttpExceptionExtensions
    {
        /// <summary>Waits off the caller's context, so a UI thread's loop cannot deadlock on it.</summary>
        public static T GetResponseJson<T>(this FlurlHttpException ex)
            => Task.Run(() => ex.GetResponseJsonAsync<T>()).GetAwaiter().GetResult();
    }
}
