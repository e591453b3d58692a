// Runs the stand-in for the app's REST backend on its own: dotnet run --project stubs/GrassApi [-- --urls URL].
// The address is --urls, else the GRASSAPI_URL setting the app also reads, else http://127.0.0.1:5080.
using System;
using System.Threading.Tasks;

namespace GrassApi
{
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            var url = Environment.GetEnvironmentVariable("GRASSAPI_URL")?.Trim().TrimEnd('/');
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length)
                    url = args[i + 1];
                else if (args[i].StartsWith("--urls="))
                    url = args[i].Substring("--urls=".Length);
            }
            Server server;
            try
            {
                server = await Server.StartAsync(string.IsNullOrEmpty(url) ? "http://127.0.0.1:5080" : url);
            }
            catch (Exception e) when (e is ArgumentException || e is System.IO.IOException)
            {
                Console.Error.WriteLine("GrassApi: " + e.Message);
                return 1;
            }
            Console.WriteLine("GrassApi listening on " + server.BaseUrl);
            await server.WaitForShutdownAsync();
            await server.StopAsync();
            return 0;
        }
    }
}
