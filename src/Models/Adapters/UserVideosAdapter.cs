/*
 * Shows video thumbnails only, with no text. Each PopularVideo's video field is placed into
 * Constants.THUMBNAIL_VIDEO_URL, and the resulting image is downloaded on bind. The same position
 * check as in the other adapters keeps late downloads out of recycled rows. A click passes the
 * PopularVideo and its position to the VideoListener.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using System.Net.Http;
using Android.Graphics;
using System.Threading.Tasks;
using ZenleRa.Droid.Dal.WebServiceProvider.Dto;

namespace ZenleRa.Droid.Models.Adapters
{
    public class UserVideosAdapter : RecyclerView.Adapter
    {
        readonly List<PopularVideo> _videos;
        public event EventHandler<int> ItemClick;
        VideoListener _listener;

        public UserVideosAdapter(List<PopularVideo> videos, VideoListener listener)
        {
            _listener = listener;
            _videos = videos;
        }

        public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            MyViewHolder h = holder as MyViewHolder;
            // The thumbnail URL comes from a format template with the video field as argument 0.
            string imageUrl = string.Format(Constants.THUMBNAIL_VIDEO_URL, _videos[position].video);
            h.ImageView.SetImageBitmap(null);
            Bitmap imageBitmap = await GetImageBitmapFromUrlAsync(imageUrl);
            // A download that finishes after the holder has moved to another row is discarded. A
            // failed download sets null, which keeps the cleared image.
            if (h.LayoutPosition == position)
                h.ImageView.SetImageBitmap(imageBitmap);
        }

        /// <summary>
        /// position is the holder's LayoutPosition at the moment of the click. _listener is called
        /// without a null check.
        /// </summary>
        void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
            _listener.OnItemClicked(_videos[position], position);
        }

        /// <summary>
        /// Any failure, whether network, URL or decoding, ends as null rather than an exception, so
        /// the bind never throws from here.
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
            catch (Exception)
            {
            }
            return imageBitmap;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.user_video_item, parent, false);
            MyViewHolder vh = new MyViewHolder(itemView, OnClick);
            return vh;
        }

        public override int ItemCount => _videos != null ? _videos.Count : 0;

        public class MyViewHolder : RecyclerView.ViewHolder
        {
            public ImageView ImageView;

            /// <summary>
            /// Only the ImageView is cached, and the click handler passes LayoutPosition as it is
            /// at tap time.
            /// </summary>
            public MyViewHolder(View itemView, Action<int> listener) : base(itemView)
            {
                itemView.Click += (sender, e) => listener(base.LayoutPosition);
                ImageView = itemView.FindViewById<ImageView>(Resource.Id.videoImage);
            }
        }

        public interface VideoListener
        {
            void OnItemClicked(PopularVideo video, int position);
        }
    }
}
