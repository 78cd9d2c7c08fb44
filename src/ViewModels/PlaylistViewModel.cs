/*
 * Shows the videos of one topic as a list and opens a tapped video in the YouTube app, or in a
 * browser when no app handles the link. OnCreate reads the "Standard" and "Topic" JSON extras,
 * sets up the views and the banner and interstitial ads, then calls GetPlayList. GetPlayList
 * fetches the playlist, then awaits ConvertToModel for each video in turn to fetch its details
 * before binding a PlaylistAdapter. The screen opens in a loading state, with the message shown
 * and the list hidden, and GetPlayList either swaps these or sets the empty-playlist text. Opening
 * a video requests a fresh interstitial, which OnResume shows if it has loaded by the time the
 * user comes back.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Gms.Ads;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Calligraphy;
using Newtonsoft.Json;
using ZenleRa.Droid.Dal.WebServiceProvider.Dto;
using ZenleRa.Droid.Dal.WebServiceProvider.Handlers;
using ZenleRa.Droid.Models;
using ZenleRa.Droid.Models.Adapters;

namespace ZenleRa.Droid.ViewModels
{
    /// <summary>
    /// Portrait-only activity; it implements the adapter's VideoListener so that row taps arrive at
    /// OnItemClicked.
    /// </summary>
    [Activity(Label = "PlaylistViewModel",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan,
        Theme = "@style/Theme.AppCompat.Light.NoActionBar")]
    public class PlaylistViewModel : AppCompatActivity, PlaylistAdapter.VideoListener
    {
        private RecyclerView playlistRecyclerView;
        private TextView heading, backLbl, standardLbl, txtMessage;
        private ImageView backBtn;
        /// <summary>
        /// Deserialized from the "Topic" extra; its id is sent with the playlist request and its
        /// topic text fills standardLbl.
        /// </summary>
        private Topic topic;
        /// <summary>
        /// Stays null when the "Standard" extra is absent or blank, in which case GetPlayList
        /// passes a null standard id.
        /// </summary>
        private Standard standard;
        /// <summary>
        /// Holds the first element of the last response whose status was "YES".
        /// </summary>
        private VideoResponse videoResponse;
        private LinearLayout videosLayout;
        private RelativeLayout emptyMsgLayout;
        private AdView adView;
        private ImageView notification;
        /// <summary>
        /// Replaced by each RequestNewInterstitial call; OnResume checks IsLoaded on whichever
        /// instance is current.
        /// </summary>
        private InterstitialAd interstitialAd;
        /// <summary>
        /// Set to true just before the YouTube intent is started, and reset to false in OnCreate
        /// and OnResume.
        /// </summary>
        public bool IsYouTubeOpened;
        /// <summary>
        /// Looks up the same Resource.Id.adView as adView; the lifecycle overrides pause, resume
        /// and destroy the banner through this field.
        /// </summary>
        protected AdView mAdView;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PlaylistView);
            // Sets the default font for views whose layout gives no fontPath; AttachBaseContext
            // wraps the context so that this setting reaches the inflated views.
            CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
             .SetDefaultFontPath("fonts/Montserrat.ttf")
             .SetFontAttrId(Resource.Attribute.fontPath)
             .Build());
            RequestedOrientation = ScreenOrientation.Portrait;
            // Starts loading an interstitial early so that it may already be ready when OnResume
            // runs.
            RequestNewInterstitial();

            heading = FindViewById<TextView>(Resource.Id.headingLbl);
            standardLbl = FindViewById<TextView>(Resource.Id.standardLbl);
            backLbl = FindViewById<TextView>(Resource.Id.backLbl);
            backBtn = FindViewById<ImageView>(Resource.Id.backBtn);
            videosLayout = FindViewById<LinearLayout>(Resource.Id.videosLayout);
            emptyMsgLayout = FindViewById<RelativeLayout>(Resource.Id.emptyMsgLayout);
            txtMessage = FindViewById<TextView>(Resource.Id.txtMessage);
            adView = FindViewById<AdView>(Resource.Id.adView);
            notification = FindViewById<ImageView>(Resource.Id.notification);
            mAdView = FindViewById<AdView>(Resource.Id.adView);

            // Loading state: the message panel is visible and the list is hidden until GetPlayList
            // has a result.
            txtMessage.Text = Constants.Loading;
            videosLayout.Visibility = ViewStates.Gone;
            emptyMsgLayout.Visibility = ViewStates.Visible;

            Typeface tf = Typeface.CreateFromAsset(Assets, "fonts/MontserratBold.ttf");
            heading.SetTypeface(tf, TypefaceStyle.Normal);
            standardLbl.SetTypeface(tf, TypefaceStyle.Normal);

            // Calls the base back handling, which closes this screen and returns to the topics
            // list.
            backBtn.Click += (e, t) => { base.OnBackPressed(); };

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolBar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            playlistRecyclerView = FindViewById<RecyclerView>(Resource.Id.playlistRecyclerView);
            playlistRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            playlistRecyclerView.SetItemAnimator(new DefaultItemAnimator());
            playlistRecyclerView.SmoothScrollToPosition(0);
            try
            {
                IsYouTubeOpened = false;
                // A banner request is made only when the layout contains the ad view.
                if (mAdView != null)
                {
                    String android_id = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                    AdRequest adRequest = new AdRequest.Builder()
                   .Build();
                    mAdView.LoadAd(adRequest);

                }
                notification.Click += (e, t) =>
                {
                    var intent = new Intent(this, typeof(NoticationsViewModel));
                    StartActivity(intent);
                };
                // Both extras are JSON strings written by TopicsViewModel.OnItemClicked. A
                // missing, empty or whitespace extra leaves the field null.
                var standardData = Intent.GetStringExtra("Standard");
                if (!string.IsNullOrEmpty(standardData) && !string.IsNullOrWhiteSpace(standardData))
                {
                    standard = JsonConvert.DeserializeObject<Standard>(standardData);
                }
                var topicData = Intent.GetStringExtra("Topic");
                if (!string.IsNullOrEmpty(topicData) && !string.IsNullOrWhiteSpace(topicData))
                {
                    topic = JsonConvert.DeserializeObject<Topic>(topicData);

                }
                // The leading space separates the label from the text before it; if topic is null,
                // the label is just that space.
                standardLbl.Text = " " + topic?.topic;
                GetPlayList();
               

            }
            catch (System.Exception ex)
            {
                // A failure anywhere in the setup above is reported as a short toast instead of
                // closing the screen.
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }

        }
        /// <summary>
        /// Builds a new InterstitialAd on every call, overwriting the field, and starts loading it.
        /// Any exception is swallowed, so a failed request leaves no message.
        /// </summary>
        public void RequestNewInterstitial()
        {
            try
            {
                interstitialAd = new InterstitialAd(this);
                interstitialAd.AdUnitId = Resources.GetString(Resource.String.interstitial_full_screen);
                interstitialAd.AdListener = new Models.AdListener(this);
                var adRequest = new AdRequest.Builder().Build();
                interstitialAd.LoadAd(adRequest); //Load an interstitial ad
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Has no effect until the current interstitial reports that it is loaded.
        /// </summary>
        public void ShowAd()
        {
            if (interstitialAd.IsLoaded)
            {
                interstitialAd.Show();
            }
        }
        /// <summary>
        /// Handles clicks from views wired to this method; only backLayout triggers back
        /// navigation, and other ids fall through.
        /// </summary>
        public void onClick(View v)
        {

            var id = v.Id;
            switch (id)
            {

                case (Resource.Id.backLayout):
                    {
                        base.OnBackPressed();
                        break;
                    }


            }
        }
        protected override void AttachBaseContext(Context newBase)
        {
            // Wraps the context with Calligraphy so that fonts are applied when layouts are
            // inflated.
            base.AttachBaseContext(CalligraphyContextWrapper.Wrap(newBase));
        }
        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            // Returning true makes the inflated menu visible.
            MenuInflater.Inflate(Resource.Menu.my_menu, menu);
            return true;
        }

        /// <summary>
        /// Home and profile use ClearTop, so an existing instance of that activity in the task is
        /// brought forward and the activities above it are finished. About starts HomeViewModel
        /// without flags. The method returns true for every item, including ids it does not match.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Resource.Id.menu_home)
            {
                var intent = new Intent(this, typeof(AllStandardsViewModel));
                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
            }
            else if (id == Resource.Id.menu_profile)
            {
                var intent = new Intent(this, typeof(UserVideosViewModel));
                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
            }
            else if (id == Resource.Id.menu_about)
            {
                GoToAboutView();
            }

            return true;
        }
        private void GoToAboutView()
        {
            var intent = new Intent(this, typeof(HomeViewModel));
            StartActivity(intent);
        }

        /// <summary>
        /// When the device is offline, no request is made; the method sets the empty text and shows
        /// the no-internet toast. Otherwise a progress dialog is shown and dismissed on every
        /// outcome: success, a status other than "YES", the error callback, or a thrown exception.
        /// </summary>
        private async void GetPlayList()
        {
            if (MainApp.GetInstance().HasNetworkConnection())
            {
                var myDialog = MyProgressDialog.Show(this);
                try
                {
                    await VideosHandler.GetPlayList(async (response) =>
                    {
                        // Only the first element of the response list is checked, and the "YES"
                        // comparison is case-sensitive.
                        if (response[0].status.Equals("YES"))
                        {
                            videoResponse = response[0];
                            if (videoResponse != null && videoResponse.data != null && videoResponse.data.Count > 0)
                            {
                                var listOfVideos = new List<PlayListModel>();
                                // Videos are converted one at a time, because each ConvertToModel
                                // call is awaited before the next starts. With 10 videos, 10
                                // detail requests run in series, and the list keeps the server's
                                // order.
                                foreach (var video in videoResponse.data)
                                {
                                    var item = await ConvertToModel(video);
                                    listOfVideos.Add(item);
                                }
                                // The adapter is attached only after every video has been
                                // converted, so the list appears all at once.
                                var adapter = new PlaylistAdapter(listOfVideos, this);
                                playlistRecyclerView.SetAdapter(adapter);
                                videosLayout.Visibility = ViewStates.Visible;
                                emptyMsgLayout.Visibility = ViewStates.Gone;

                            }
                            else
                            {
                                txtMessage.Text = Constants.EmptyPlaylist;
                                videosLayout.Visibility = ViewStates.Gone;
                                emptyMsgLayout.Visibility = ViewStates.Visible;
                            }
                            // The dialog is dismissed after the views are updated, whichever
                            // branch ran.
                            myDialog.Dismiss();
                        }
                        else
                        {
                            myDialog.Dismiss();
                            txtMessage.Text = Constants.EmptyPlaylist;
                            Toast.MakeText(this, Constants.ErrorMessage, ToastLength.Short).Show();
                        }

                    }, (errorResponse) =>
                    {
                        myDialog.Dismiss();
                        txtMessage.Text = Constants.EmptyPlaylist;
                        Toast.MakeText(this, errorResponse.Message, ToastLength.Short).Show();
                    }, standard?.id, topic.id);
                }
                catch (System.Exception ex)
                {
                    myDialog.Dismiss();
                    txtMessage.Text = Constants.EmptyPlaylist;
                    Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                }
            }
            else
            {
                // Offline path: the message panel is still visible from OnCreate, so its text
                // changes from loading to empty.
                txtMessage.Text = Constants.EmptyPlaylist;
                Toast.MakeText(this, Constants.NoInternet, ToastLength.Short).Show();
            }
        }
        /// <summary>
        /// Parses an ISO 8601 duration with XmlConvert.ToTimeSpan. Hours are shown only when
        /// TotalHours is at least 1, and they are not wrapped at 24. Examples: "PT1H2M3S" gives
        /// "1:02:03", "PT4M5S" gives "4:05", "PT45S" gives "0:45", "P1DT2H" gives "26:00:00", and
        /// null or empty gives "".
        /// </summary>
        string GetDuration(string durationString)
        {
            string remString = string.Empty;
            if (!string.IsNullOrEmpty(durationString))
            {
                TimeSpan duration = System.Xml.XmlConvert.ToTimeSpan(durationString);
                remString = duration.TotalHours >= 1 ? (int)duration.TotalHours + duration.ToString("\\:mm\\:ss") : duration.ToString("m\\:ss");
            }

            return remString;
        }

        /// <summary>
        /// Starts with an empty VideoDetails and replaces it only when the details response has at
        /// least one item; otherwise a toast is shown and the empty object is kept. The model is
        /// then built from the playlist entry, and the video's id fills both the thumbnail URL
        /// template and VideoId.
        /// </summary>
        private async System.Threading.Tasks.Task<PlayListModel> ConvertToModel(Video video)
        {
            VideoDetails videoDetails = new VideoDetails();
            await VideosHandler.GetVideoDetails((response) =>
            {
                if (response.items != null && response.items.Count > 0)
                {
                    videoDetails = response;
                }
                else
                {
                    Toast.MakeText(this, Constants.ErrorMessage, ToastLength.Short).Show();
                }
            }, (errorResponse) =>
            {
                Toast.MakeText(this, errorResponse.Message, ToastLength.Short).Show();
            }, video?.video);

            var item = new PlayListModel
            {
                Id = video.id,
                ImageUrl = string.Format(Constants.THUMBNAIL_VIDEO_URL, video.video),
                Title = video.title,
                Featured = video.featured,
                VideoId = video.video,
                Durations = GetDuration(videoDetails?.items?.FirstOrDefault().contentDetails?.duration),
                Details = videoDetails
            };
            return item;
        }

        /// <summary>
        /// position is not used. Exceptions from opening the video are swallowed here.
        /// </summary>
        public void OnItemClicked(PlayListModel playListModel, int position)
        {
            try
            {
                OpenYouTubeApp(Constants.VIDEO_URL, playListModel.VideoId, this);
            }
            catch (System.Exception ex)
            { }

        }

        /// <summary>
        /// First tries the "vnd.youtube:" scheme, which the YouTube app handles.
        /// ActivityNotFoundException means no app accepted it, so the web intent built from url
        /// followed by id is started instead. Any other failure, including a failed web intent,
        /// shows the generic error toast.
        /// </summary>
        public void OpenYouTubeApp(String url, String id, Context context)
        {
            try
            {
                var appIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("vnd.youtube:" + id));
                var webIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url + id));
                try
                {
                    // The flag is set and a new interstitial is requested before leaving, so the
                    // ad can load while YouTube is in front.
                    IsYouTubeOpened = true;
                    RequestNewInterstitial();
                    context.StartActivity(appIntent);
                }
                catch (ActivityNotFoundException ex)
                {
                    context.StartActivity(webIntent);
                }
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, Constants.ErrorMessage, ToastLength.Short).Show();
            }
        }
        protected override void OnPause()
        {
            // Pauses the banner before the base pause.
            if (mAdView != null)
            { mAdView.Pause(); }
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (mAdView != null)
            {
                mAdView.Resume();
            }
            // OnResume also runs right after OnCreate, so an interstitial that has already loaded
            // by then is shown when the screen is first entered too.
            IsYouTubeOpened = false;
            if (interstitialAd.IsLoaded)
            {
                ShowAd();
            }
        }

        protected override void OnDestroy()
        {
            // Destroys the banner before the base teardown so the ad view releases its resources.
            if (mAdView != null)
            {
                mAdView.Destroy();
            }
            base.OnDestroy();
        }
    }
}
