/*
 * Shows a list of suggested videos with a banner ad and opens a tapped video in the YouTube app
 * or, failing that, a browser. OnCreate binds the views, shows a loading message in place of the
 * list, loads the ad and starts GetPopularVideos. GetPopularVideos fetches the suggestions and
 * awaits ConvertToModel for each item, one after another. ConvertToModel fetches the details of
 * one video to fill its duration. The results are handed to a NotificationAdapter, which calls
 * OnItemClicked back on this activity. The ad view is paused, resumed and destroyed in step with
 * the activity lifecycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using ZenleRa.Droid.Models;
using ZenleRa.Droid.Models.Adapters;
using ZenleRa.Droid.Dal.WebServiceProvider.Dto;
using ZenleRa.Droid.Dal.WebServiceProvider.Handlers;
using Calligraphy;
using Android.Net;

namespace ZenleRa.Droid.ViewModels
{
    [Activity(Label = "NoticationsViewModel", Theme = "@style/Theme.AppCompat.Light.NoActionBar", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class NoticationsViewModel : AppCompatActivity, NotificationAdapter.VideoListener
    {
        private RecyclerView notificationsRecyclerView;
        private TextView heading;
        private TextView updateLbl;
        private TextView txtMessage;
        /// <summary>
        /// Container for the list, shown only when at least one video was loaded; emptyMsgLayout is
        /// shown in its place otherwise.
        /// </summary>
        private LinearLayout notificationsLayout;
        private RelativeLayout emptyMsgLayout;
        /// <summary>
        /// First element of the last suggestions response whose status was "YES".
        /// </summary>
        private PopularVideoResponse popularVideoResponse;
        protected AdView mAdView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.act_notifications);
            CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
                .SetDefaultFontPath("fonts/Montserrat.ttf")
                .SetFontAttrId(Resource.Attribute.fontPath)
                .Build());

            RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;

            heading = FindViewById<TextView>(Resource.Id.heading);
            notificationsLayout = FindViewById<LinearLayout>(Resource.Id.notificationsLayout);
            emptyMsgLayout = FindViewById<RelativeLayout>(Resource.Id.emptyMsgLayout);
            txtMessage = FindViewById<TextView>(Resource.Id.txtMessage);
            updateLbl = FindViewById<TextView>(Resource.Id.updateLbl);
            mAdView = FindViewById<AdView>(Resource.Id.adView);

            // Until a fetch completes, the message area reads as a loading notice and the list
            // stays hidden.
            txtMessage.Text = Constants.Loading;
            notificationsLayout.Visibility = Android.Views.ViewStates.Gone;
            emptyMsgLayout.Visibility = Android.Views.ViewStates.Visible;

            // The bold font is set directly on the two labels, on top of the default font set by
            // CalligraphyConfig above.
            var font = Typeface.CreateFromAsset(Assets, "fonts/MontserratBold.ttf");
            heading.SetTypeface(font, TypefaceStyle.Normal);
            updateLbl.SetTypeface(font, TypefaceStyle.Normal);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            notificationsRecyclerView = FindViewById<RecyclerView>(Resource.Id.notificationsRecyclerView);
            notificationsRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            notificationsRecyclerView.SetItemAnimator(new DefaultItemAnimator());
            notificationsRecyclerView.SmoothScrollToPosition(0);

            try
            {
                AdRequest adRequest;
                // The ad and video loading share one try, so an exception thrown while the ad
                // request is being built also skips GetPopularVideos.
                if (mAdView != null)
                {
                    string android_id = Settings.Secure.GetString(this.ContentResolver, Settings.Secure.AndroidId);
                    adRequest = new AdRequest.Builder().Build();
                    mAdView.LoadAd(adRequest);
                }
                GetPopularVideos();
            }
            catch (Exception exc)
            {
                Toast.MakeText(this, exc.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Being async void, this method returns to OnCreate at its first await and catches its own
        /// failures in the catch below.
        /// </summary>
        private async void GetPopularVideos()
        {
            // Without a connection, no progress dialog is shown and the message area switches from
            // the loading text to the empty-list text.
            if (MainApp.GetInstance().HasNetworkConnection())
            {
                var myDialog = MyProgressDialog.Show(this);
                try
                {
                    await VideosHandler.GetSuggestedVideos(async (response) =>
                        {
                            // Only the first element of the response list is checked and used.
                            if (response[0].status.Equals("YES"))
                            {
                                popularVideoResponse = response[0];
                                if (popularVideoResponse.data != null && popularVideoResponse.data.Count > 0)
                                {
                                    List<PlayListModel> listOfVideos = new List<PlayListModel>();
                                    // Each item is converted in turn with its own details request,
                                    // so the list keeps the order of the response data and is only
                                    // shown after every request has finished.
                                    foreach(var item in popularVideoResponse.data)
                                    {
                                        PlayListModel video = await ConvertToModel(item);
                                        listOfVideos.Add(video);
                                    }

                                    NotificationAdapter adapterNotifications = new NotificationAdapter(listOfVideos, this);
                                    notificationsRecyclerView.SetAdapter(adapterNotifications);
                                    notificationsLayout.Visibility = Android.Views.ViewStates.Visible;
                                    emptyMsgLayout.Visibility = Android.Views.ViewStates.Gone;
                                }
                                else
                                {
                                    txtMessage.Text = Constants.EmptyNotifications;
                                    notificationsLayout.Visibility = Android.Views.ViewStates.Gone;
                                    emptyMsgLayout.Visibility = Android.Views.ViewStates.Visible;
                                }
                                // Every branch of both callbacks and the catch dismisses the
                                // progress dialog, so it does not stay on screen after a result or
                                // a failure.
                                myDialog.Dismiss();
                            }
                            else
                            {
                                myDialog.Dismiss();
                                txtMessage.Text = Constants.EmptyNotifications;
                                Toast.MakeText(this, Constants.ErrorMessage, ToastLength.Long).Show();
                            }
                        },
                        (errorResponse) =>
                        {
                            myDialog.Dismiss();
                            txtMessage.Text = Constants.EmptyNotifications;
                            Toast.MakeText(this, errorResponse.Message, ToastLength.Long).Show();
                        }, 20);
                }
                catch (Exception exc)
                {
                    myDialog.Dismiss();
                    txtMessage.Text = Constants.EmptyNotifications;
                    Toast.MakeText(this, exc.Message, ToastLength.Long).Show();
                }
            }
            else
            {
                txtMessage.Text = Constants.EmptyNotifications;
                Toast.MakeText(this, Constants.NoInternet, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Converts an ISO 8601 duration into clock text, giving an empty string for null or empty
        /// input. For example "PT1H2M5S" gives TotalHours of about 1.03, so the result is "1" plus
        /// ":02:05", which is "1:02:05". "PT4M13S" is under an hour and becomes "4:13".
        /// </summary>
        private string GetDuration(string durationString)
        {
            string result = string.Empty;
            if (!String.IsNullOrEmpty(durationString))
            {
                TimeSpan duration = System.Xml.XmlConvert.ToTimeSpan(durationString);
                // Hours are taken from TotalHours so that a video longer than a day shows its full
                // hour count rather than wrapping into days.
                result = duration.TotalHours >= 1 ? (int)duration.TotalHours + duration.ToString("\\:mm\\:ss") : duration.ToString("m\\:ss");
            }
            return result;
        }

        private async Task<PlayListModel> ConvertToModel(PopularVideo video)
        {
            // Starts as an empty instance and is replaced only when the response contains items,
            // so Details is never null even if the request fails.
            VideoDetails videoDetails = new VideoDetails();
            // The success lambda assigns to the captured videoDetails, and the model below is
            // built only after this await completes, so it sees that assignment.
            await VideosHandler.GetVideoDetails(
            (response) =>
                {
                    if (response.items != null && response.items.Count > 0)
                    {
                        videoDetails = response;
                        return;
                    }
                    Toast.MakeText(this, Constants.ErrorMessage, ToastLength.Long).Show();
                }, 
            (errorResponse) =>
                {
                    Toast.MakeText(this, errorResponse.Message, ToastLength.Long).Show();
                }, video?.video);

            PlayListModel listVideo = new PlayListModel()
            {
                Id = video.id,
                ImageUrl = string.Format(Constants.THUMBNAIL_VIDEO_URL, video.video),
                Title = video.title,
                VideoId = video.video,
                Durations = GetDuration(videoDetails?.items?.FirstOrDefault().contentDetails?.duration),
                Details = videoDetails
            };
            
            return listVideo;
        }

        /// <summary>
        /// Called by NotificationAdapter when a row is tapped; position is not used, and any
        /// exception from opening the video is swallowed.
        /// </summary>
        public void OnItemClicked(PlayListModel playListModel, int position)
        {
            try
            {
                OpenYouTubeApp(Constants.VIDEO_URL, playListModel.VideoId, this);
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Back sends the whole task to the background instead of finishing this activity, so the
        /// activity and its loaded list are kept.
        /// </summary>
        public override void OnBackPressed()
        {
            MoveTaskToBack(true);
        }

        protected override void AttachBaseContext(Context newBase)
        {
            // Wrapping the base context lets Calligraphy apply the font paths configured in
            // OnCreate to views inflated by this activity.
            base.AttachBaseContext(CalligraphyContextWrapper.Wrap(newBase));
        }

        /// <summary>
        /// Returning true without inflating a menu leaves the toolbar with only the home arrow.
        /// </summary>
        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            return true;
        }

        /// <summary>
        /// Any menu selection, which here can only be the home arrow enabled in OnCreate, closes
        /// the activity.
        /// </summary>
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            Finish();
            return true;
        }

        /// <summary>
        /// Builds two intents for the same id: one with the vnd.youtube scheme for the YouTube app,
        /// and one that appends the id to url for a browser.
        /// </summary>
        public void OpenYouTubeApp(string url, string id, Context context)
        {
            try
            {
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("vnd.youtube:" + id));
                Intent browserIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url + id));
                try
                {
                    context.StartActivity(intent);
                }
                catch (ActivityNotFoundException)
                {
                    context.StartActivity(browserIntent);
                }
            }
            catch(Exception)
            {
                Toast.MakeText(this, Constants.ErrorMessage, ToastLength.Long).Show();
            }
        }

        protected override void OnPause()
        {
            // The ad is paused before base.OnPause and resumed after base.OnResume, so it runs
            // only while the activity is in the foreground.
            if (mAdView != null)
            {
                mAdView.Pause();
            }
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (mAdView != null)
            {
                mAdView.Resume();
            }
        }

        protected override void OnDestroy()
        {
            // The null check matches OnCreate, where the ad is loaded only if the layout contains
            // the ad view.
            if (mAdView != null)
            {
                mAdView.Destroy();
            }
            base.OnDestroy();
        }
    }
}
