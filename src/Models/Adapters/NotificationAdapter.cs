/*
 * Binds a list of PlayListModel entries to RecyclerView rows that show a title, a duration and a
 * thumbnail downloaded from each entry's ImageUrl. Each row holder is built with OnClick as its
 * click callback. A tap raises ItemClick and then calls the VideoListener given to the constructor
 * with the entry and its position. Thumbnails load asynchronously on every bind, so a holder can
 * be rebound before its download finishes.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ZenleRa.Droid.Dal.WebServiceProvider;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using static Android.Support.V7.Widget.RecyclerView;
namespace ZenleRa.Droid.Models.Adapters
{
    public class NotificationAdapter : RecyclerView.Adapter
    {
        public event EventHandler<int> ItemClick;
        List<PlayListModel> _playlists;
        NotificationAdapter.VideoListener _listener;


        public NotificationAdapter(List<PlayListModel> playlists, NotificationAdapter.VideoListener listener)
        {
            _listener = listener;
            _playlists = playlists;
        }
        public async override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            MyViewHolder myHolder = holder as MyViewHolder;
            myHolder.Title.Text = _playlists[position].Title;
            myHolder.Duration.Text = "Duration : "+_playlists[position].Durations+" "; 

            // The old bitmap is cleared first so that a recycled holder does not keep showing the
            // previous row's thumbnail while this one downloads.
            myHolder.ImageView.SetImageBitmap(null);
            Bitmap bitmap = await GetImageBitmapFromUrlAsync(_playlists[position].ImageUrl);
            // The holder may be rebound during the await. For example, a holder bound at position
            // 3 and then rebound at 12 before the download ends has a LayoutPosition of 12, so the
            // bitmap fetched for 3 is dropped.
            if (bitmap != null && myHolder.LayoutPosition == position)
            {
                myHolder.ImageView.SetImageBitmap(bitmap);
            }
        }

        /// <summary>
        /// The position comes from the holder's LayoutPosition at tap time. The listener is called
        /// whether or not anything subscribes to ItemClick.
        /// </summary>
        private void OnClick(int position)
        {

            if (ItemClick != null)
                ItemClick(this, position);

            _listener.OnItemClicked(_playlists[position], position);
        }

        /// <summary>
        /// A new HttpClient is created for each image. Any failure, in the request or in decoding,
        /// leaves the result null, so the row keeps its cleared image.
        /// </summary>
        private async Task<Bitmap> GetImageBitmapFromUrlAsync(string url)
        {
            Bitmap imageBitmap = null;

            try
            {
                using (var httpClient = new HttpClient())
                {
                    var imageBytes = await httpClient.GetByteArrayAsync(url);
                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    }
                }
            }
            catch (Exception e)
            {

            }


            return imageBitmap;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new MyViewHolder(LayoutInflater.From(parent.Context).
                   Inflate(Resource.Layout.Notification_list, parent, false), OnClick);
        }

        public override int ItemCount
        {
            get
            {
                // A null list counts as empty, so no rows are bound.
                if (_playlists == null)
                {
                    return 0;
                }
                return _playlists.Count;
            }
        }

        public class MyViewHolder : RecyclerView.ViewHolder
        {
            public ImageView ImageView;
            public TextView Title;
            public TextView Duration;

            public MyViewHolder(View itemView, Action<int> listener) : base(itemView)
            {
                itemView.Click += (sender, e) => listener(base.LayoutPosition);
                ImageView = itemView.FindViewById<ImageView>(Resource.Id.PlayList);
                Title = itemView.FindViewById<TextView>(Resource.Id.title);
                Duration = itemView.FindViewById<TextView>(Resource.Id.type);

                Typeface tf = Android.Graphics.Typeface.CreateFromAsset(itemView.Context.Assets, "fonts/MontserratBold.ttf");

                Duration.SetTypeface(tf, Android.Graphics.TypefaceStyle.Normal);
            }
        }

        public interface VideoListener
        {
            void OnItemClicked(PlayListModel playList, int position);
        }
    }
}
