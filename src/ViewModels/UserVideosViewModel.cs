/*
 * Main screen activity that shows two video lists, a horizontal row and a three-column grid, along
 * with a banner ad, buttons that open outside web pages, and menu links to the standards,
 * notifications and about screens. OnCreate binds the views, starts the ad request and wires the
 * click handlers. It then fires GetPopularVideos and GetSuggestedVideos, which each show their own
 * progress dialog, fill their list from VideosHandler callbacks and store the response in the
 * shared popularVideoResponse field. GetPopularVideos also sends the saved Firebase token to the
 * server. A VideoId extra, set by MyFireMessagingService notifications, opens that video at once
 * through OpenYouTubeApp.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using ZenleRa.Droid.Models.Adapters;
using ZenleRa.Droid.Models;
using ZenleRa.Droid.Dal.WebServiceProvider.Handlers;
using ZenleRa.Droid.Dal.WebServiceProvider.Dto;
using Android.Graphics;
using Android.Gms.Ads;
using Android.Content.PM;
using Android.Provider;
using Android.Content;
using Calligraphy;
using Java.Lang;
using Android.Support.V7.App;
using Android.Net;

namespace ZenleRa.Droid.ViewModels
{
    [Activity(Label = "UserVideosViewModel",
         Theme = "@style/Theme.AppCompat.Light.NoActionBar",
     WindowSoftInputMode = SoftInput.AdjustResize,
     ScreenOrientation = ScreenOrientation.Portrait)]
    public class UserVideosViewModel : AppCompatActivity, UserVideosAdapter.VideoListener
    {
        public const int NOTIFICATION_ID = 3321;
        RecyclerView popularVideosRecyclerView;
        RecyclerView suggestedVideosRecyclerView;
        private TextView heading;
        private TextView txtMessage;
        private Button fbBtn, ytBtn, webBtn, subBtn;
        /// <summary>
        /// Both loaders write this field, so it holds whichever list response arrived last.
        /// </summary>
        private PopularVideoResponse popularVideoResponse;
        LinearLayout suggestedLayout;
        AdView adView;
        RelativeLayout emptyMsgLayout;
        ImageView notification;
        /// <summary>
        /// This is the same view as adView, since both are found by Resource.Id.adView. The
        /// lifecycle overrides below act on this field.
        /// </summary>
        protected AdView mAdView;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.user_videos_view);
            // Sets the default font for inflated text views. The heading gets the bold face by
            // hand below.
            CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
                        .SetDefaultFontPath("fonts/Montserrat.ttf")
                        .SetFontAttrId(Resource.Attribute.fontPath)
                        .Build());
            RequestedOrientation = ScreenOrientation.Portrait;
            heading = FindViewById<TextView>(Resource.Id.heading);
            fbBtn = FindViewById<Button>(Resource.Id.fb);
            ytBtn = FindViewById<Button>(Resource.Id.yt);
            webBtn = FindViewById<Button>(Resource.Id.web);
            suggestedLayout = FindViewById<LinearLayout>(Resource.Id.suggestedLayout);
            emptyMsgLayout = FindViewById<RelativeLayout>(Resource.Id.emptyMsgLayout);
            adView = FindViewById<AdView>(Resource.Id.adView);
            notification = FindViewById<ImageView>(Resource.Id.Notification);
            subBtn = FindViewById<Button>(Resource.Id.sub);
            mAdView = FindViewById<AdView>(Resource.Id.adView);
            txtMessage =FindViewById<TextView>(Resource.Id.text_Message);
            // The screen starts in the empty-message state showing Loading. Only the
            // GetPopularVideos callback switches it to the list layout, and only when videos
            // arrive.
            txtMessage.Text = Constants.Loading;
            suggestedLayout.Visibility = ViewStates.Gone;
            emptyMsgLayout.Visibility = ViewStates.Visible;
            Typeface tf = Typeface.CreateFromAsset(Assets, "fonts/MontserratBold.ttf");
            heading.SetTypeface(tf, TypefaceStyle.Normal);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            popularVideosRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            popularVideosRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            popularVideosRecyclerView.SetItemAnimator(new DefaultItemAnimator());
            suggestedVideosRecyclerView = FindViewById<RecyclerView>(Resource.Id.suggestedVideosRecyclerView);
            suggestedVideosRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            suggestedVideosRecyclerView.SetItemAnimator(new DefaultItemAnimator());

            // These replace the vertical managers set just above, making the popular list a
            // horizontal row and the suggested list a three-column grid.
            popularVideosRecyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
            popularVideosRecyclerView.SetItemAnimator(new DefaultItemAnimator());
            suggestedVideosRecyclerView.SetLayoutManager(new GridLayoutManager(this, 3));
            suggestedVideosRecyclerView.SetItemAnimator(new DefaultItemAnimator());
            // With nested scrolling off, the grid passes scroll gestures to its parent instead of
            // scrolling on its own.
            suggestedVideosRecyclerView.NestedScrollingEnabled = false;
            // Setup errors are shown as a toast instead of ending the activity. The loaders are
            // async void, so faults after their first await never reach this catch; they are
            // handled in the loaders' own catch blocks.
            try
            {
                // mAdView is null when the layout has no adView. The request carries no extra
                // targeting.
                if(mAdView != null)
                {
                    var android_id = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);

                    AdRequest adRequest = new AdRequest.Builder()
                        .Build();
                    mAdView.LoadAd(adRequest);
                }

                notification.Click += (e, t) =>
                    {
                        var screen = new Intent(this, typeof(NoticationsViewModel));
                        StartActivity(screen);
                    };

                // The web, social and channel buttons each open a fixed address with an
                // ACTION_VIEW intent, and the system chooses which app handles it.
                webBtn.Click += (e, t) =>
                {
                    var uri = Android.Net.Uri.Parse("http://company-site.example/");
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                };

                fbBtn.Click += (e, t) =>
                {
                    var uri = Android.Net.Uri.Parse("https://www.facebook.com/example-page/");
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                };

                ytBtn.Click += (e, t) =>
                {
                    var uri = Android.Net.Uri.Parse("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID/");
                    var intent = new Intent(Intent.ActionView);
                    intent.SetData(uri);
                    StartActivity(intent);
                };

                subBtn.Click += (e, t) =>
                {
                    GoToStandardsView();
                };

                // The two loaders run without waiting for each other, so the order in which their
                // callbacks run is not fixed.
                GetPopularVideos();
                GetSuggestedVideos();


                var videoId = Intent.GetStringExtra("VideoId");

                // Only a non-blank id opens a video; null, "" and "   " are all ignored.
                if (!string.IsNullOrEmpty(videoId) && !string.IsNullOrWhiteSpace(videoId))
                {
                    OpenYouTubeApp(Constants.VIDEO_URL, videoId, this);
                }
            }
            catch(System.Exception m)
            {
                Toast.MakeText(this, m.Message, ToastLength.Long).Show();
            }
            
        }
        /// <summary>
        /// This runs before OnCreate. The Calligraphy wrapper is what applies the configured fonts
        /// to views inflated through this context.
        /// </summary>
        protected override void AttachBaseContext(Context newBase)
        {
            base.AttachBaseContext(CalligraphyContextWrapper.Wrap(newBase));
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.top_menu, menu);
            return true;
        }

        /// <summary>
        /// Returns true for every item, including unknown ids, so the menu event is always marked
        /// as handled. action_search opens HomeViewModel through GoToAboutView.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_standards:
                    GoToStandardsView();
                    break;

                case Resource.Id.action_search:
                    GoToAboutView();
                    break;

                default:
                    break;
            }
            return true;
        }
        private void GoToStandardsView()
        {
            var screen = new Intent(this, typeof(AllStandardsViewModel));
            StartActivity(screen);
        }
        private void GoToAboutView()
        {
            var screen = new Intent(this, typeof(HomeViewModel));
            StartActivity(screen);
        }
        /// <summary>
        /// UserVideosAdapter calls this for a tapped row. The video's video field is passed as the
        /// id, and OpenYouTubeApp reports its own errors.
        /// </summary>
        public void OnItemClicked(PopularVideo video, int position)
        {
            try
            {
                OpenYouTubeApp(Constants.VIDEO_URL, video.video, this);
            }
            catch (System.Exception)
            {

            }
        }
        /// <summary>
        /// Fills the grid from VideosHandler.GetPopularVideos, with 10 as the last argument. The
        /// dialog is dismissed on every path: success, a non-YES status, the error callback or an
        /// exception.
        /// </summary>
        private async void GetSuggestedVideos()
        {
            ProgressDialog myDialog = null;
            if (MainApp.GetInstance().HasNetworkConnection())
            {
                myDialog = MyProgressDialog.Show(this);
                try
                {
                    await VideosHandler.GetPopularVideos(

                        response =>
                        {

                            // Only the first element of the response list is read. The status must
                            // equal "YES" exactly, since Equals is case-sensitive, for the list to
                            // be shown.
                            if (response[0].status.Equals("YES"))
                            {
                                popularVideoResponse = response[0];
                                // The adapter keeps this activity as its VideoListener, so taps
                                // arrive in OnItemClicked.
                                UserVideosAdapter adapter = new UserVideosAdapter(popularVideoResponse.data, this);
                                suggestedVideosRecyclerView.SetAdapter(adapter);
                                myDialog.Dismiss();
                            }
                            else
                            {
                                myDialog.Dismiss();
                                Toast.MakeText(this, Constants.ErrorMessage, ToastLength.Long).Show();
                            }

                        },
                        errorResponse =>
                        {
                            myDialog.Dismiss();
                            Toast.MakeText(this, errorResponse.Message, ToastLength.Long).Show();

                        },
                        10
                        );
                }
                catch (System.Exception ex)
                {
                    if (myDialog != null)
                    {
                        myDialog.Dismiss();
                    }

                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                }
            }
            else
            {
                Toast.MakeText(this, Constants.NoInternet, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Fills the horizontal row from VideosHandler.GetSuggestedVideos and switches between the
        /// list and the empty message. It then sends the stored Firebase token to the server.
        /// </summary>
        private async void GetPopularVideos()
        {
            ProgressDialog myDialog = null;
            if (MainApp.GetInstance().HasNetworkConnection())
            {
                myDialog = MyProgressDialog.Show(this);
                try
                {
                    await VideosHandler.GetSuggestedVideos(

                        response =>
                        {

                            if (response[0].status.Equals("YES"))
                            {
                                popularVideoResponse = response[0];

                                // A YES status with null data or zero items still counts as empty:
                                // the message reads EmptyPlaylist and the list layout stays
                                // hidden.
                                if (popularVideoResponse.data != null && popularVideoResponse.data.Count > 0)
                                {
                                    UserVideosAdapter adapter = new UserVideosAdapter(popularVideoResponse.data, this);
                                    popularVideosRecyclerView.SetAdapter(adapter);
                                    suggestedLayout.Visibility = ViewStates.Visible;
                                    emptyMsgLayout.Visibility = ViewStates.Gone;
                                }
                                else
                                {
                                    txtMessage.Text = Constants.EmptyPlaylist;
                                    suggestedLayout.Visibility = ViewStates.Gone;
                                    emptyMsgLayout.Visibility = ViewStates.Visible;
                                }
                               
                                // The dialog is dismissed after the layouts are switched, on both
                                // the filled and the empty branch.
                                myDialog.Dismiss();
                            }
                            else
                            {
                                myDialog.Dismiss();
                                txtMessage.Text = Constants.EmptyPlaylist;
                                Toast.MakeText(this, Constants.ErrorMessage, ToastLength.Long).Show();
                            }

                        },
                        errorResponse =>
                        {
                            // The layouts are left as they are, so on first load the empty message
                            // is still showing, now reading EmptyPlaylist.
                            myDialog.Dismiss();
                            txtMessage.Text = Constants.EmptyPlaylist;
                            Toast.MakeText(this, errorResponse.Message, ToastLength.Long).Show();

                        },
                        10
                        );

                    // The token is read only after the list request's await completes. It comes
                    // from MyFirebaseIIDService through SessionHandler.
                    string token = Dal.Session.SessionHandler.Instance.GetFcmToken();

                    if (!string.IsNullOrEmpty(token) && !string.IsNullOrWhiteSpace(token))
                    {

                        // The success callback ignores the reply. On failure, the dialog is
                        // dismissed and the message is set to EmptyPlaylist.
                        await VideosHandler.UpdateToken(

                   response =>
                   {
                   },
                   errorResponse =>
                   {
                       myDialog.Dismiss();
                       txtMessage.Text = Constants.EmptyPlaylist;

                   },
                   token
                   );
                    }

                }
                catch (System.Exception ex)
                {
                    myDialog?.Dismiss();
                    txtMessage.Text = Constants.EmptyPlaylist;
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                }
            }
            else
            {
                // Without a connection nothing is requested, and the Loading text is replaced by
                // EmptyPlaylist; GetSuggestedVideos in the same case only shows the toast.
                txtMessage.Text = Constants.EmptyPlaylist;
                Toast.MakeText(this, Constants.NoInternet, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Treats id either as a full web address or as a bare video id. For example, the id "abc"
        /// has no scheme, so url + id is opened, while an id beginning with https is opened as
        /// given. If no app handles the chosen intent, the url + id intent is tried. A failure
        /// there, or any other exception, shows ErrorMessage.
        /// </summary>
        public void OpenYouTubeApp(string url, string id, Context context)
        {
            try
            {
                var uri = Android.Net.Uri.Parse(id);
                var intent = new Intent(Intent.ActionView, uri);
                Intent browserIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url + id));
                try
                {
                    if (IsWebUri(uri))
                    {
                        context.StartActivity(intent);
                    }
                    else
                    {
                        context.StartActivity(browserIntent);
                    }
                }
                catch (ActivityNotFoundException ex)
                {
                    context.StartActivity(browserIntent);
                }

            }
            catch(System.Exception ex)
            {
                Toast.MakeText(this, Constants.ErrorMessage, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Returns false for a null uri or one without a scheme. The scheme test ignores case, so
        /// "HTTPS" and "Http" both count.
        /// </summary>
        private static bool IsWebUri(Android.Net.Uri uri)
        {
            var scheme = uri?.Scheme;
            return scheme != null
                && (scheme.Equals("http", StringComparison.OrdinalIgnoreCase)
                    || scheme.Equals("https", StringComparison.OrdinalIgnoreCase));
        }
        /// <summary>
        /// The ad is paused before the base call. OnResume resumes it after the base call, and
        /// OnDestroy releases it before the base call.
        /// </summary>
        protected override void OnPause()
        {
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
            if (mAdView != null)
            {
                mAdView.Destroy();
            }
            base.OnDestroy();
        }
    }
}
