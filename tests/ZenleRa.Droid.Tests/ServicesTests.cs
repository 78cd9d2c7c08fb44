/*
 * Tests drive the freshly launched app through text commands and check the screen text they
 * return, or call the app's handlers directly against the stub server. StubServer.Tokens is shared
 * across tests, so token checks compare only entries added after a recorded count.
 */
using RestSharp.Portable;
using Xunit;
using ZenleRa.Droid.Dal.Session;
using ZenleRa.Droid.Dal.WebServiceProvider.Dto;
using ZenleRa.Droid.Dal.WebServiceProvider.Handlers;
using ZenleRa.Droid.Models;

namespace ZenleRa.Droid.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void A_push_posts_a_notification_that_opens_its_video()
        {
            Phone.Launch();
            var screen = Phone.Do("push title=New body=Watch videoId=P0lyn0mial1");

            Assert.Contains("-- notification 3321 on com.zenlera.mathsguide, icon icon: \"New\" \"Watch\"", screen);
            screen = Phone.Do("notification");
            Assert.StartsWith("== browser: https://www.youtube.com/watch?v=P0lyn0mial1 ==", screen);
            Assert.StartsWith("== UserVideosViewModel", Phone.Do("back"));
            Assert.Contains("-- error: no notification", Phone.Do("notification"));

            // A push with no fields still posts notification 3321, with an empty title and body,
            // and must not crash the app.
            screen = Phone.Do("push");
            Assert.Contains("-- notification 3321 on com.zenlera.mathsguide, icon icon: \"\" \"\"", screen);
            Assert.DoesNotContain("crash", screen);
        }

        [Fact]
        public void A_new_token_reaches_the_server_when_home_next_loads()
        {
            Phone.Launch();
            // Tokens keep accumulating across tests, so only the entries after this count are
            // compared below.
            int before = StubServer.Tokens.Count;
            Phone.Do("tap sub");
            // Tapping sub alone sends no token to the server.
            Assert.Equal(before, StubServer.Tokens.Count);

            Phone.Do("token tok-9");
            Phone.Do("menu videos");

            // The token set by command reaches the server only when home loads again through the
            // menu, and only once.
            Assert.Equal(new[] { "tok-9" }, StubServer.Tokens.Skip(before));
            SessionHandler.Instance.setIsLoggedIn(true);
            Assert.True(SessionHandler.Instance.GetIsLoggedIn());
        }

        [Fact]
        public void A_youtube_link_gives_its_thumbnail_address_and_a_foreign_link_nothing()
        {
            // Reading Server starts the stub and sets MATHS_GUIDE_SERVER before Constants builds
            // thumbnail addresses from it.
            _ = Phone.Server;

            Assert.Equal(Phone.Server + "/vi/Fr4ctIons01/0.jpg", Constants.ExtractVideoIdFromUri("https://www.youtube.com/watch?v=Fr4ctIons01"));
            Assert.Equal(Phone.Server + "/vi/Fr4ctIons01/0.jpg", Constants.ExtractVideoIdFromUri("https://youtu.be/Fr4ctIons01"));
            Assert.Equal("", Constants.ExtractVideoIdFromUri("https://example.com/watch?v=Fr4ctIons01"));
            Assert.Equal("", Constants.ExtractVideoIdFromUri("not a link"));
        }

        [Fact]
        public async Task A_non_json_answer_or_a_failed_request_ends_in_the_error_callback()
        {
            var errors = new List<ResponseBase>();
            bool succeeded = false;

            await APIServiceProvider.Execute<List<StandardResponse>>(new RestRequest(Method.GET), Phone.Server + "/maths-mob/unknown", r => succeeded = true, errors.Add);
            // Nothing is expected to listen on loopback port 9, so the connection is refused and
            // the second error is raised.
            await APIServiceProvider.Execute<List<StandardResponse>>(new RestRequest(Method.GET), "http://127.0.0.1:9/", r => succeeded = true, errors.Add);

            Assert.False(succeeded);
            Assert.Equal(2, errors.Count);
            // The unknown path gives a non-JSON answer, which is reported with the generic message
            // instead of calling the success callback.
            Assert.Equal("Sorry! Something went wrong.", errors[0].Message);
            Assert.StartsWith("Connection refused", errors[1].Message);
        }
    }
}
