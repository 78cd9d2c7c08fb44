/*
 * Lists the topics of one standard and opens the playlist screen for the topic the user taps.
 * OnCreate reads the "Standard" JSON extra, sets up the views and the banner ad, and calls
 * GetTopics. GetTopics fetches the topics for standard?.id and binds them to a TopicsAdapter. The
 * screen opens in a loading state, with the message shown and the list hidden, and GetTopics
 * either swaps these or sets the empty-topics text. OnItemClicked sends the standard and the
 * tapped topic to PlaylistViewModel as JSON extras.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Gms.Ads;
using Android.Graphics;
using Android.Media;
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
    /// Portrait-only activity; it implements TopicsAdapter.VideoListener so that topic taps arrive
    /// at OnItemClicked.
    /// </summary>
    [Activity(Label = "TopicsViewModel",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan,
        Theme = "@style/Theme.AppCompat.Light.NoActionBar")]
    public class TopicsViewModel : AppCompatActivity, TopicsAdapter.VideoListener
    {
        private RecyclerView topicsRecyclerView;
        private TextView heading, backLbl, standardLbl, txtMessage;
        private ImageView backBtn;
        /// <summary>
        /// Holds the first element of the last response whose status was "YES".
        /// </summary>
        private TopicResponse topicResponse;
        /// <summary>
        /// Stays null when the "Standard" extra is missing or blank; the label, the request and the
        /// extras passed on all handle the null.
        /// </summary>
        private Standard standard;
        private LinearLayout topicsLayout;
        private RelativeLayout emptyMsgLayout;
        private AdView adView;
        private ImageView notification;
        /// <summary>
        /// Looks up the same Resource.Id.adView as adView; the lifecycle overrides use this field.
        /// </summary>
        protected AdView mAdView;



        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.TopicsView);
            // Sets the default font for views without their own fontPath; it takes effect through
            // the context wrapped in AttachBaseContext.
            CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
             .SetDefaultFontPath("fonts/Montserrat.ttf")
             .SetFontAttrId(Resource.Attribute.fontPath)
             .Build());
            RequestedOrientation = ScreenOrientation.Portrait;

            heading = FindViewById<TextView>(Resource.Id.headingLbl);
            standardLbl = FindViewById<TextView>(Resource.Id.standardLbl);
            backLbl = FindViewById<TextView>(Resource.Id.backLbl);
            backBtn = FindViewById<ImageView>(Resource.Id.backBtn);
            topicsLayout = FindViewById<LinearLayout>(Resource.Id.topicsLayout);
            emptyMsgLayout = FindViewById<RelativeLayout>(Resource.Id.emptyMsgLayout);
            txtMessage = FindViewById<TextView>(Resource.Id.txtMessage);
            adView = FindViewById<AdView>(Resource.Id.adView);
            notification = FindViewById<ImageView>(Resource.Id.notification);
            mAdView = FindViewById<AdView>(Resource.Id.adView);
            // Loading state: the message panel is visible and the list is hidden until GetTopics
            // has a result.
            txtMessage.Text = Constants.Loading;
            topicsLayout.Visibility = ViewStates.Gone;
            emptyMsgLayout.Visibility = ViewStates.Visible;

            // Calls the base back handling, which closes this screen.
            backBtn.Click += (e, t) => { base.OnBackPressed(); };
            Typeface tf = Typeface.CreateFromAsset(Assets, "fonts/MontserratBold.ttf");
            heading.SetTypeface(tf, TypefaceStyle.Normal);
            standardLbl.SetTypeface(tf, TypefaceStyle.Normal);
            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolBar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            topicsRecyclerView = FindViewById<RecyclerView>(Resource.Id.topicsRecyclerView);
            topicsRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            topicsRecyclerView.SetItemAnimator(new DefaultItemAnimator());
            topicsRecyclerView.SmoothScrollToPosition(0);
            try
            {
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
                // A missing, empty or whitespace extra leaves standard null.
                var standardData = Intent.GetStringExtra("Standard");
                if (!string.IsNullOrEmpty(standardData) && !string.IsNullOrWhiteSpace(standardData))
                {
                    standard = JsonConvert.DeserializeObject<Standard>(standardData);
                }
                // If standard is null, the label shows just the trailing space.
                standardLbl.Text = standard?.title + " ";

                GetTopics();


                
                



            }
            catch (System.Exception ex)
            {
                // A failure anywhere in the setup is reported as a toast instead of closing the
                // screen.
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }

        }
        /// <summary>
        /// Handles clicks from views wired to this method; only backLayout triggers back
        /// navigation.
        /// </summary>
        public void onClick(View v)
        {

            var id = v.Id ;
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
            // Wraps the context with Calligraphy so that inflated views get their fonts.
            base.AttachBaseContext(CalligraphyContextWrapper.Wrap(newBase));
        }
        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.my_menu, menu);
            return true;
        }

        /// <summary>
        /// Home here finishes this activity, returning to the previous screen, instead of starting
        /// a new one. Profile uses ClearTop to bring an existing instance forward. The method
        /// returns true for every item.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Resource.Id.menu_home)
            {
                this.Finish();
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
        /// Follows the same pattern as the playlist screen. When offline, no request is made and
        /// only the empty text and the no-internet toast are shown. Otherwise the progress dialog
        /// is dismissed on success, on a non-"YES" status, in the error callback and on an
        /// exception.
        /// </summary>
        private async void GetTopics()
        {
            if (MainApp.GetInstance().HasNetworkConnection())
            {
                var myDialog = MyProgressDialog.Show(this);
                try
                {
                    await VideosHandler.GetTopics((response) =>
                    {
                        // Only the first element of the response list is checked, and the "YES"
                        // comparison is case-sensitive.
                        if (response[0].status.Equals("YES"))
                        {
                            topicResponse = response[0];
                            if (topicResponse != null && topicResponse.data != null && topicResponse.data.Count > 0)
                            {
                                // The topic list is handed straight to the adapter; no extra
                                // request is made for each topic.
                                var adapter = new TopicsAdapter(topicResponse.data, this);
                                topicsRecyclerView.SetAdapter(adapter);
                                topicsLayout.Visibility = ViewStates.Visible;
                                emptyMsgLayout.Visibility = ViewStates.Gone;

                            }
                            else
                            {
                                txtMessage.Text = Constants.EmptyTopics;
                                topicsLayout.Visibility = ViewStates.Gone;
                                emptyMsgLayout.Visibility = ViewStates.Visible;
                            }
                            // The dialog is dismissed after the views are updated, whichever
                            // branch ran.
                            myDialog.Dismiss();
                        }
                        else
                        {
                            myDialog.Dismiss();
                            txtMessage.Text = Constants.EmptyTopics;
                            Toast.MakeText(this, Constants.ErrorMessage, ToastLength.Short).Show();
                        }

                    }, (errorResponse) =>
                    {
                        myDialog.Dismiss();
                        txtMessage.Text = Constants.EmptyTopics;
                        Toast.MakeText(this, errorResponse.Message, ToastLength.Short).Show();
                    },standard?.id);
                }
                catch (System.Exception ex)
                {
                    myDialog.Dismiss();
                    txtMessage.Text = Constants.EmptyTopics;
                    Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                }
            }
            else
            {
                // Offline path: the message panel is still visible from OnCreate, so its text
                // changes from loading to empty.
                txtMessage.Text = Constants.EmptyTopics;
                Toast.MakeText(this, Constants.NoInternet, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// position is not used. A null standard is serialized as the JSON text "null". That text
        /// is not blank, so PlaylistViewModel deserializes it back to null.
        /// </summary>
        public void OnItemClicked(Topic topic, int position)
        {
            var intent = new Intent(this, typeof(PlaylistViewModel));
            intent.PutExtra("Standard", JsonConvert.SerializeObject(standard));
            intent.PutExtra("Topic", JsonConvert.SerializeObject(topic));
            StartActivity(intent);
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
            // Resumes the banner. Unlike the playlist screen, this screen has no interstitial to
            // show here.
            base.OnResume();
            if (mAdView != null)
            {
                mAdView.Resume();
            }
        }

        protected override void OnDestroy()
        {
            // Destroys the banner before the base teardown.
            if (mAdView != null)
            {
                mAdView.Destroy();
            }
            base.OnDestroy();
        }
    }
}
