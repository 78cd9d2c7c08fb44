/*
 * Lists Topic entries with their name, video count and a thumbnail downloaded from the topic's img
 * URL. Binding fills the text synchronously, clears the image, then awaits the download. The
 * picture is shown only if the holder still sits at the same position. A click raises ItemClick
 * and hands the Topic and its position to the VideoListener.
 */
using System;
using System.Collections.Generic;

using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using System.Net.Http;
using System.Threading.Tasks;
using ZenleRa.Droid.Dal.WebServiceProvider.Dto;

namespace ZenleRa.Droid.Models.Adapters
{
    public class TopicsAdapter : RecyclerView.Adapter
    {
        readonly List<Topic> _topics;
        public event EventHandler<int> ItemClick;
        VideoListener _listener;

        public TopicsAdapter(List<Topic> topics, VideoListener listener)
        {
            _listener = listener;
            _topics = topics;
        }

        /// <summary>
        /// For a count of 4, the second line reads "Videos - 4". The image is cleared before the
        /// download, so a reused row never shows the previous topic's picture.
        /// </summary>
        public override async void  OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            MyViewHolder h = holder as MyViewHolder;
            h.TopicName.Text = _topics[position].topic;
            h.VideosCount.Text = "Videos - " + _topics[position].count;
            h.ImageView.SetImageBitmap(null);
            Bitmap imageBitmap = await GetImageBitmapFromUrlAsync(_topics[position].img);
            // There is no null check here, but a failed download sets null, which leaves the row
            // blank just as the earlier clear did. A holder rebound elsewhere in the meantime has
            // a different LayoutPosition and is left alone.
            if (h.LayoutPosition == position)
                h.ImageView.SetImageBitmap(imageBitmap);
        }

        /// <summary>
        /// Raises ItemClick and then calls _listener without a null check, so a listener must be
        /// supplied.
        /// </summary>
        void OnClick(int position)
        {

            ItemClick?.Invoke(this, position);
            _listener.OnItemClicked(_topics[position], position);
        }

        /// <summary>
        /// Every exception is swallowed and returns null, including one from a null or malformed
        /// img URL. DecodeByteArray also returns null for bytes it can't decode.
        /// </summary>
        private async  Task<Bitmap> GetImageBitmapFromUrlAsync(string url)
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
                        Inflate(Resource.Layout.topic_item, parent, false);
            MyViewHolder vh = new MyViewHolder(itemView, OnClick);
            return vh;
        }

        public override int ItemCount => _topics != null ? _topics.Count : 0;

        public class MyViewHolder : RecyclerView.ViewHolder
        {
            public ImageView ImageView;
            public TextView TopicName;
            public TextView VideosCount;

            /// <summary>
            /// The click handler reads LayoutPosition when tapped, so the reported position matches
            /// the row currently shown.
            /// </summary>
            public MyViewHolder(View itemView, Action<int> listener) : base(itemView)
            {
                itemView.Click += (sender, e) => listener(base.LayoutPosition);
                ImageView = itemView.FindViewById<ImageView>(Resource.Id.topicImage);
                TopicName = itemView.FindViewById<TextView>(Resource.Id.topic);
                VideosCount = itemView.FindViewById<TextView>(Resource.Id.videos);
                var face = Typeface.CreateFromAsset(itemView.Context.Assets, "fonts/MontserratBold.ttf");
                TopicName.SetTypeface(face, TypefaceStyle.Normal);
                VideosCount.SetTypeface(face, TypefaceStyle.Normal);


            }
        }

        public interface VideoListener
        {
            void OnItemClicked(Topic topic, int position);
        }
    }
}
