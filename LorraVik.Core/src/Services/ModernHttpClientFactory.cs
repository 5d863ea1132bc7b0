/*
 * Makes Flurl build its HTTP clients on ModernHttpClient's NativeMessageHandler, so requests go
 * through the platform's native networking stack.
 */
using Flurl.Http.Configuration;
using ModernHttpClient;
using System.Net.Http;

namespace LorraVik.Core.Services
{
    public class ModernHttpClientFactory : DefaultHttpClientFactory
    {
        public override HttpMessageHandler CreateMessageHandler()
        {
            return new NativeMessageHandler();
        }
    }
}
