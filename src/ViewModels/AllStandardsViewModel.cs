/*
 * Shows the list of standards. OnCreate wires the views and starts with the loading message
 * visible and the list hidden. It then loads a banner ad and calls GetStandards. GetStandards
 * fetches from VideosHandler; on a "YES" status with at least one item it binds a StandardsAdapter
 * and swaps the list in for the message panel, and every other outcome leaves the panel showing
 * EmptyStandard. Item taps come back through OnItemClicked, which passes the standard as JSON to
 * TopicsViewModel. The menu links to the videos and about screens, and the lifecycle overrides
 * forward pause, resume and destroy to the ad view.
 */
using System;

namespace ZenleRa.Droid.ViewModels
{
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Content.Res;
    using Android.Gms.Ads;
    using Android.OS;
    using Android.Provider;
    using Android.Support.V7.App;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using Calligraphy;
    using Newtonsoft.Json;
    using Dal.WebServiceProvider.Handlers;
    using Models;
    using Models.Adapters;
    using Dal.WebServiceProvider.Dto;
    using Android.Graphics;

    /// <summary>
    /// Implements StandardsAdapter.VideoListener so the adapter it creates can report item taps
    /// back through OnItemClicked.
    /// </summary>
    [Activity(Label = "AllStandardsViewModel", WindowSoftInputMode = SoftInput.AdjustResize, Theme = "@style/Theme.AppCompat.Light.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AllStandardsViewModel : AppCompatActivity, StandardsAdapter.VideoListener
    {
        private RecyclerView standardsRecyclerView;
        private TextView heading;
        private TextView allStd;
        private TextView txtMessage;
        /// <summary>
        /// Holds the first element of the last response whose status was "YES"; it stays null until
        /// such a response arrives.
        /// </summary>
        private StandardResponse standardResponse;
        private LinearLayout standardsLayout;
        private RelativeLayout emptyMsgLayout;
        /// <summary>
        /// Every use is null-checked, so a layout without an adView simply skips ad loading and the
        /// lifecycle forwarding.
        /// </summary>
        protected AdView mAdView;

        private ImageView notification;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_all_standards);

           
            // Registers Montserrat as Calligraphy's process-wide default font for text views that
            // set no font of their own.
            CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
                    .SetDefaultFontPath("fonts/Montserrat.ttf")
                    .SetFontAttrId(Resource.Attribute.fontPath)
                    .Build());

            RequestedOrientation = ScreenOrientation.Portrait;

            heading = FindViewById<TextView>(Resource.Id.heading);
            allStd = FindViewById<TextView>(Resource.Id.allStd);
            standardsLayout = FindViewById<LinearLayout>(Resource.Id.standardsLayout);
            txtMessage = FindViewById<TextView>(Resource.Id.txtMessage);
            emptyMsgLayout = FindViewById<RelativeLayout>(Resource.Id.emptyMsgLayout);
            notification = FindViewById<ImageView>(Resource.Id.notification);
            mAdView = FindViewById<AdView>(Resource.Id.adView);
            // Starts in the loading state, with the message panel visible and the list hidden,
            // until GetStandards has data to show.
            txtMessage.Text = Constants.Loading;
            emptyMsgLayout.Visibility = ViewStates.Visible;
            standardsLayout.Visibility = ViewStates.Gone;

            Typeface fontCustomBold = Typeface.CreateFromAsset(Assets, "fonts/MontserratBold.ttf");
            heading.SetTypeface(fontCustomBold, TypefaceStyle.Normal);
            allStd.SetTypeface(fontCustomBold, TypefaceStyle.Normal);


            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            this.SupportActionBar.SetDisplayShowTitleEnabled(false);
            this.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            this.SupportActionBar.SetDisplayShowHomeEnabled(true);

            standardsRecyclerView = FindViewById<RecyclerView>(Resource.Id.standardsRecyclerView);
            // A RecyclerView lays out nothing without a layout manager; this one stacks the rows
            // vertically.
            standardsRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            standardsRecyclerView.SetItemAnimator(new DefaultItemAnimator());

            //show ad
            try
            {
                if (mAdView != null)
                {
                    string android_id = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);
                    AdRequest adRequest = new AdRequest.Builder()
                                       .Build();
                    mAdView.LoadAd(adRequest);
                }

                // The bell icon opens the notifications screen. It is attached inside the try, so
                // an exception in the ad code above leaves it unwired and skips the fetch.
                notification.Click += (e, t) => {
                    Intent intent = new Intent(this, typeof(NoticationsViewModel));
                    StartActivity(intent);
                };
                // GetStandards is async void, so this catch never receives its exceptions; it
                // handles its own errors internally.
                GetStandards();
            }
            catch (Exception error)
            {
                Toast.MakeText(this, error.Message, ToastLength.Long).Show();
            }
             
        }
        /// <summary>
        /// Wrapping the base context lets Calligraphy apply its configured fonts to the views this
        /// activity inflates.
        /// </summary>
        protected override void AttachBaseContext(Context newBase)
        {
            base.AttachBaseContext(CalligraphyContextWrapper.Wrap(newBase));
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.top_nav_menu, menu);
            return true;
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Every branch returns true, so the event is reported as handled even for menu ids not
            // listed here.
            switch (item.ItemId)
            {
                case Resource.Id.videos:
                    var intent = new Intent(this, typeof(UserVideosViewModel));
                    // ClearTop closes the activities above an existing UserVideosViewModel in the
                    // task, this screen included, instead of stacking another copy.
                    intent.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);
                    return true;
                case Resource.Id.about:
                    GoToAboutView();
                    return true;
                default:
                    return true;
            }
        }
        private void GoToAboutView()
        {
            Intent intent = new Intent(this, typeof(HomeViewModel));
            StartActivity(intent);
        }

        /// <summary>
        /// Without a connection, no request is made and the panel switches from loading to
        /// EmptyStandard with a NoInternet toast. Otherwise a spinner the user cannot cancel is
        /// shown before awaiting VideosHandler.GetStandards, which takes a success callback, an
        /// error callback and a final argument of 5.
        /// </summary>
        private async void GetStandards()
        {
            ProgressDialog myDialog;
            if (MainApp.GetInstance().HasNetworkConnection())
            {
                myDialog = MyProgressDialog.Show(this);
                try
                {
                    await VideosHandler.GetStandards(response =>
                    {
                        // Only the first element of the response is read. A "YES" status with a
                        // null or zero-length data list shows the empty message rather than an
                        // empty list.
                        if (response[0].status.Equals("YES"))
                        {
                            standardResponse = response[0];
                            if (standardResponse != null && standardResponse.data != null && standardResponse.data.Count > 0)
                            {
                                var adapter = new StandardsAdapter(standardResponse.data, this);
                                standardsRecyclerView.SetAdapter(adapter);
                                standardsLayout.Visibility = ViewStates.Visible;
                                emptyMsgLayout.Visibility = ViewStates.Gone;
                            } else
                            {
                                txtMessage.Text = Constants.EmptyStandard;
                                standardsLayout.Visibility = ViewStates.Gone;
                                emptyMsgLayout.Visibility = ViewStates.Visible;
                            }
                            // The dialog is dismissed on every path (success, non-YES status,
                            // error callback and thrown exception), because the user cannot cancel
                            // it.
                            myDialog.Dismiss();
                        }
                        else
                        {
                            myDialog.Dismiss();
                            txtMessage.Text = Constants.EmptyStandard;
                            Toast.MakeText(this, Constants.ErrorMessage, ToastLength.Long).Show();
                        }

                    }, errorResponse =>
                    {
                        myDialog.Dismiss();
                        txtMessage.Text = Constants.EmptyStandard;
                        Toast.MakeText(this, errorResponse.Message, ToastLength.Long).Show();
                    }, 5);
                }
                catch (Exception Ex)
                {
                    // Handles failures thrown through the await itself, as opposed to those
                    // reported through the error callback.
                    myDialog.Dismiss();
                    txtMessage.Text = Constants.EmptyStandard;
                    Toast.MakeText(this, Ex.Message, ToastLength.Long).Show();
                }
            } else
            {
                txtMessage.Text = Constants.EmptyStandard;
                Toast.MakeText(this, Constants.NoInternet, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Called by StandardsAdapter on a tap. The standard travels as a JSON string under the
        /// "Standard" extra, so TopicsViewModel has to read that key and deserialize the same type.
        /// </summary>
        public void OnItemClicked(Standard standard, int position)
        {
             var intent = new Intent(this, typeof(TopicsViewModel));
            intent.PutExtra("Standard", JsonConvert.SerializeObject(standard));
            StartActivity(intent);
        }

        /// <summary>
        /// The ad is paused before base.OnPause and resumed after base.OnResume, so it runs only
        /// while the activity is in the foreground.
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
        /// <summary>
        /// Releases the ad view before the activity is torn down, so it holds nothing past this
        /// screen.
        /// </summary>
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
