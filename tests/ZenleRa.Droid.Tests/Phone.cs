using Emulator;
using Microsoft.Extensions.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenleRa.Droid.Tests
{
    // Starts the server stand-in once, points the app at it, and launches the app afresh on the device stand-in.
    static class Phone
    {
        static readonly Lazy<string> server = new Lazy<string>(() =>
        {
            var app = StubServer.Create("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"));
            app.Start();
            var url = app.Urls.First();
            Environment.SetEnvironmentVariable("MATHS_GUIDE_SERVER", url);
            return url;
        });

        public static string Server => server.Value;

        public static string Launch()
        {
            _ = server.Value;
            return Device.Launch(typeof(MainApp).Assembly);
        }

        public static string Do(string command) => Device.Command(command);
    }
}
