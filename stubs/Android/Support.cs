// Stand-in of the Android Support libraries that the app binds: v4 NotificationCompat, v7 AppCompat
// (AppCompatActivity, ActionBar, Toolbar) and v7 RecyclerView, which creates and binds a holder for every item.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Support.V4.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context) { }

            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            /// <summary>
            /// SetSound and SetPriority below drop their arguments, so the built notification
            /// carries neither, unlike the real builder.
            /// </summary>
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetPriority(int priority) => this;
            public Builder SetChannelId(string channelId) { notification.ChannelId = channelId; return this; }
            public Notification Build() => notification;
        }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        internal bool HomeAsUp;

        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { HomeAsUp = showHomeAsUp; }
        public void SetDisplayShowHomeEnabled(bool showHome) { }
    }

    public class AppCompatActivity : Activity
    {
        public ActionBar SupportActionBar { get; private set; }

        /// <summary>
        /// The toolbar is ignored and each call makes a fresh ActionBar; the real activity wraps
        /// the given toolbar.
        /// </summary>
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { SupportActionBar = new ActionBar(); }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
    }

    public class RecyclerView : ViewGroup
    {
        internal readonly List<ViewHolder> Holders = new List<ViewHolder>();

        public RecyclerView(Context context) : base(context) { }

        public bool NestedScrollingEnabled { get; set; }

        public void SetLayoutManager(LayoutManager layout) { }

        public void SetItemAnimator(ItemAnimator animator) { }

        public void SmoothScrollToPosition(int position) { }

        public void SetAdapter(Adapter adapter)
        {
            Holders.Clear();
            for (int position = 0; position < adapter.ItemCount; position++)
            {
                // viewType is always 0 here and every item is bound at once; the real RecyclerView
                // asks the adapter for view types and binds only the items in view.
                var holder = adapter.OnCreateViewHolder(this, 0);
                holder.LayoutPosition = position;
                Holders.Add(holder);
                adapter.OnBindViewHolder(holder, position);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }

            public View ItemView { get; }
            public int LayoutPosition { get; internal set; }
        }

        public abstract class LayoutManager : Java.Lang.Object { }

        public abstract class ItemAnimator : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;

        public LinearLayoutManager(Context context) { }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { }
    }

    public class DefaultItemAnimator : RecyclerView.ItemAnimator { }
}
