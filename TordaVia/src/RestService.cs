using Refit;

namespace TordaVia
{
    /// <summary>
    /// Every client of the app is made through this class, found before Refit's RestService by
    /// the callers in the TordaVia namespaces. The models carry Newtonsoft names and converters,
    /// so the clients serialize with Newtonsoft.
    /// </summary>
    internal static class RestService
    {
        private static readonly RefitSettings Settings = new RefitSettings(new NewtonsoftJsonContentSerializer())
        {
            // Network failures reach the callers as HttpClient raised them (HttpRequestException,
            // TaskCanceledException), which is what they catch; Refit would wrap them otherwise.
            TransportExceptionFactory = (request, exception, cancellationToken) => exception
        };

        public static T For<T>(string hostUrl)
        {
            return Refit.RestService.For<T>(hostUrl, Settings);
        }
    }
}
