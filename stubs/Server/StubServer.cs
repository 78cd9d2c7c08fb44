// Stand-in of the app's web API (/maths-mob/...), the YouTube Data API's videos call (/youtube/v3/videos)
// and YouTube's thumbnails (/vi/ID/0.jpg) with the topic images, on 127.0.0.1. Every answer is computed
// from data.json; images are a blank placeholder.
using System.Text.Json;

public static class StubServer
{
    public record Standard(string Id, string Title);
    public record Topic(string Id, string Standard, string Name);
    public record Video(string Id, string VideoId, string Title, string Standard, string Topic, string Featured, string Duration, int Views, DateTime Date);
    public record Data(List<Standard> Standards, List<Topic> Topics, List<Video> Videos);

    static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

    // The device tokens that reached store-device-token, oldest first.
    public static readonly List<string> Tokens = new();

    public static WebApplication Create(string url, string dataPath)
    {
        var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataPath), new JsonSerializerOptions { PropertyNameCaseInsensitive = true })!;
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.ClearProviders();
        var app = builder.Build();

        app.MapGet("/maths-mob/standards", () =>
            Answer(data.Standards.Select(s => new { id = s.Id, title = s.Title, count = data.Topics.Count(t => t.Standard == s.Id) })));
        app.MapGet("/maths-mob/topics", (HttpRequest request, string? stand_id) =>
            Answer(data.Topics.Where(t => t.Standard == stand_id).Select(t => new
            {
                id = t.Id,
                topic = t.Name,
                count = data.Videos.Count(v => v.Topic == t.Id),
                img = $"{request.Scheme}://{request.Host}/images/topics/{t.Id}.png"
            })));
        app.MapGet("/maths-mob/videos", (string? stand_id, string? top_id) =>
            Answer(data.Videos.Where(v => v.Standard == stand_id && v.Topic == top_id)
                .Select(v => new { id = v.Id, video = v.VideoId, title = v.Title, featured = v.Featured })));
        app.MapGet("/maths-mob/popular-videos", (int limit) => Answer(Short(data.Videos.OrderByDescending(v => v.Views).Take(limit))));
        app.MapGet("/maths-mob/recent-videos", (int limit) => Answer(Short(data.Videos.OrderByDescending(v => v.Date).Take(limit))));
        app.MapGet("/maths-mob/store-device-token", (string token) =>
        {
            lock (Tokens)
                Tokens.Add(token);
            Console.WriteLine("device token stored: " + token);
            return Results.Json(new { statusCode = 200, statusMessage = "Device token stored." });
        });
        // Only one id is matched and the part and key parameters are ignored; the real videos call
        // takes a comma-separated id list and needs an API key.
        app.MapGet("/youtube/v3/videos", (string id) =>
            Results.Json(new { items = data.Videos.Where(v => v.VideoId == id).Select(v => new { id = v.VideoId, contentDetails = new { duration = v.Duration } }) }));
        // The bytes are a PNG sent as image/png, while YouTube serves a JPEG at this path.
        app.MapGet("/vi/{id}/0.jpg", (string id) => Image(data.Videos.Any(v => v.VideoId == id)));
        app.MapGet("/images/topics/{id}.png", (string id) => Image(data.Topics.Any(t => t.Id == id)));
        return app;
    }

    static IResult Answer(object list) => Results.Json(new[] { new { status = "YES", data = list } });

    static IEnumerable<object> Short(IEnumerable<Video> videos) => videos.Select(v => new { id = v.Id, video = v.VideoId, title = v.Title });

    static IResult Image(bool known) => known ? Results.Bytes(BlankPng, "image/png") : Results.NotFound();

    public static void Main(string[] args)
    {
        var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
        var app = Create(url, Path.Combine(AppContext.BaseDirectory, "data.json"));
        app.Start();
        Console.WriteLine("server stand-in listening on " + url);
        app.WaitForShutdown();
    }
}
