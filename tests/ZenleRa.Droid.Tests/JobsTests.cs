/*
 * Runs the app end to end through Phone: Launch starts it and returns the first screen, and Do
 * sends one shell command (tap, item, menu, back, start, network off) and returns the screen
 * printed after it. A screen starts with a "== Name ==" heading, lists views as id, type and
 * quoted text, with list holders as indented [index] lines, and carries "--" lines for what the
 * device recorded, such as opened links, toasts and shown ads. Each test starts with Launch and
 * then depends on the order of its commands, since back returns along the path taken. The titles,
 * counts and durations asserted depend on the data the server answers with.
 */
using Xunit;

namespace ZenleRa.Droid.Tests
{
    // One test a job, driven through the device's shell commands as a user would.
    public class JobsTests
    {
        [Fact]
        public void Launch_starts_fabric_ads_and_the_channel_then_shows_home()
        {
            var screen = Phone.Launch();

            // A launch lands on UserVideosViewModel after recording the startup work: Fabric's
            // Crashlytics kit, ad initialization and the AllUsers notification channel.
            Assert.StartsWith("== UserVideosViewModel ==", screen);
            Assert.Contains("-- Fabric started: Crashlytics", screen);
            Assert.Contains("-- MobileAds initialized", screen);
            Assert.Contains("-- notification channel created: AllUsers", screen);
            Assert.DoesNotContain("crash", screen);
        }

        [Fact]
        public void Home_lists_recent_and_popular_videos_and_opens_them()
        {
            var screen = Phone.Launch();

            // "image" after an ImageView means a bitmap was set on it, so both lists decoded their
            // first thumbnail.
            Assert.Contains("recyclerView RecyclerView\n  [0]\n    videoImage ImageView image", screen);
            Assert.Contains("suggestedVideosRecyclerView RecyclerView\n  [0]\n    videoImage ImageView image", screen);
            // item LIST N clicks holder N of that list; a video opens its YouTube watch link and
            // back returns to the home screen.
            Assert.Contains("-- opened: https://www.youtube.com/watch?v=P0lyn0mial2", Phone.Do("item recyclerView 0"));
            Assert.StartsWith("== UserVideosViewModel", Phone.Do("back"));
            Assert.Contains("-- opened: https://www.youtube.com/watch?v=Fr4ctIons01", Phone.Do("item suggestedVideosRecyclerView 0"));
            Phone.Do("back");
            Assert.Contains("-- opened: https://www.facebook.com/", Phone.Do("tap fb"));
            Phone.Do("back");
            Assert.Contains("-- opened: https://www.youtube.com/channel/", Phone.Do("tap yt"));
            Phone.Do("back");
            Assert.Contains("-- opened: http://company-site.example/", Phone.Do("tap web"));
            Phone.Do("back");
            // tap Notification opens the updates screen, and menu home goes back to the launch
            // screen.
            Assert.StartsWith("== NoticationsViewModel", Phone.Do("tap Notification"));
            Phone.Do("menu home");
            Assert.StartsWith("== AllStandardsViewModel", Phone.Do("tap sub"));
            Phone.Do("back");
            // The standards and home screens open both from buttons and from the options menu.
            Assert.StartsWith("== AllStandardsViewModel", Phone.Do("menu action_standards"));
            Phone.Do("back");
            Assert.StartsWith("== HomeViewModel", Phone.Do("menu action_search"));
        }

        [Fact]
        public void Standards_show_their_topic_counts_and_open_topics()
        {
            Phone.Launch();
            var screen = Phone.Do("tap sub");

            // Class 8 counts two topics and Class 10 none; holder 1 opens Class 9, whose label
            // ends with a space.
            Assert.Contains("standard TextView \"Class 8\"\n    topics TextView \"Topics - 2\"", screen);
            Assert.Contains("standard TextView \"Class 10\"\n    topics TextView \"Topics - 0\"", screen);
            Assert.Contains("standardLbl TextView \"Class 9 \"", Phone.Do("item standardsRecyclerView 1"));
            Phone.Do("back");
            Assert.StartsWith("== HomeViewModel", Phone.Do("menu about"));
            Phone.Do("back");
            Assert.StartsWith("== UserVideosViewModel", Phone.Do("menu videos"));
        }

        [Fact]
        public void Topics_show_their_videos_counts_or_the_empty_message()
        {
            Phone.Launch();
            Phone.Do("tap sub");
            var screen = Phone.Do("item standardsRecyclerView 0");

            // Fractions, the first topic of Class 8, counts two videos and shows a topic image.
            Assert.Contains("standardLbl TextView \"Class 8 \"", screen);
            Assert.Contains("topicImage ImageView image\n    topic TextView \"Fractions\"\n    videos TextView \"Videos - 2\"", screen);
            Assert.StartsWith("== PlaylistViewModel", Phone.Do("item topicsRecyclerView 0"));
            Phone.Do("back");
            Assert.StartsWith("== AllStandardsViewModel", Phone.Do("tap backBtn"));
            // Holder 2 has no topics, so the empty message is shown instead of a list.
            Assert.Contains("txtMessage TextView \"No Topics Available.\"", Phone.Do("item standardsRecyclerView 2"));
        }

        [Fact]
        public void Playlist_shows_durations_and_opens_a_video_in_the_browser()
        {
            Phone.Launch();
            Phone.Do("tap sub");
            Phone.Do("item standardsRecyclerView 0");
            var screen = Phone.Do("item topicsRecyclerView 0");

            // Durations print as m:ss with a trailing space, as in 4:13, and the label puts a
            // space before the topic name.
            Assert.Contains("standardLbl TextView \" Fractions\"", screen);
            Assert.Contains("playlistImage ImageView image\n    playlistTitle TextView \"Adding Fractions\"\n    playlistDuration TextView \"Duration : 4:13 \"", screen);
            Assert.Contains("playlistDuration TextView \"Duration : 7:05 \"", screen);
            Assert.Contains("-- interstitial ad shown", screen);
            Assert.Contains("-- opened: https://www.youtube.com/watch?v=Fr4ctIons01", Phone.Do("item playlistRecyclerView 0"));
            Assert.Contains("-- interstitial ad shown", Phone.Do("back"));
            Assert.StartsWith("== HomeViewModel", Phone.Do("menu menu_about"));
            Phone.Do("back");
            Assert.StartsWith("== AllStandardsViewModel", Phone.Do("menu menu_home"));
            Phone.Do("item standardsRecyclerView 1");
            // Class 9's second topic has no videos.
            Assert.Contains("txtMessage TextView \"No Video Available.\"", Phone.Do("item topicsRecyclerView 1"));
            Assert.StartsWith("== UserVideosViewModel", Phone.Do("menu menu_profile"));
        }

        [Fact]
        public void Updates_list_the_newest_videos_with_durations()
        {
            Phone.Launch();
            var screen = Phone.Do("tap Notification");

            // Durations over an hour print as h:mm:ss, as in 1:02:05, and a [4] holder means at
            // least five updates.
            Assert.Contains("  [0]\n    PlayList ImageView image\n    title TextView \"Remainder Theorem\"\n    type TextView \"Duration : 15:32 \"", screen);
            Assert.Contains("type TextView \"Duration : 9:00 \"", screen);
            Assert.Contains("type TextView \"Duration : 1:02:05 \"", screen);
            Assert.Contains("  [4]\n", screen);
            Assert.Contains("-- opened: https://www.youtube.com/watch?v=P0lyn0mial1", Phone.Do("item notificationsRecyclerView 1"));
            Phone.Do("back");
            Assert.StartsWith("== UserVideosViewModel", Phone.Do("menu home"));
            Phone.Do("tap Notification");
            // After menu home and a new visit to updates, back from updates leaves no screen of
            // the app, so the device reports it in the background.
            Assert.StartsWith("== (app in the background)", Phone.Do("back"));
        }

        [Fact]
        public void About_and_MainActivity_open()
        {
            Phone.Launch();

            // The search item opens HomeViewModel, whose first view is the banner AdView.
            Assert.StartsWith("== HomeViewModel ==\nadView AdView", Phone.Do("menu action_search"));
            var screen = Phone.Do("start MainActivity");
            Assert.StartsWith("== MainActivity ==", screen);
            Assert.DoesNotContain("crash", screen);
        }

        [Fact]
        public void Without_network_each_list_shows_its_empty_message()
        {
            Phone.Launch();
            Phone.Do("tap sub");
            Phone.Do("item standardsRecyclerView 0");
            // With the network off every fetch fails, so each list shows its own empty message
            // and, where asserted, the connection toast.
            Phone.Do("network off");
            const string toast = "-- toast: Please check your internet connection and try again.";

            var screen = Phone.Do("item topicsRecyclerView 0");
            Assert.Contains("txtMessage TextView \"No Video Available.\"", screen);
            Assert.Contains(toast, screen);
            Phone.Do("back");
            Phone.Do("back");
            screen = Phone.Do("item standardsRecyclerView 0");
            Assert.Contains("txtMessage TextView \"No Topics Available.\"", screen);
            Assert.Contains(toast, screen);
            screen = Phone.Do("menu menu_profile");
            Assert.Contains("text_Message TextView \"No Video Available.\"", screen);
            Assert.Contains(toast, screen);
            screen = Phone.Do("tap sub");
            Assert.Contains("txtMessage TextView \"No Standards Available.\"", screen);
            Assert.Contains(toast, screen);
            Assert.Contains("txtMessage TextView \"No updates Available.\"", Phone.Do("tap notification"));
        }
    }
}
