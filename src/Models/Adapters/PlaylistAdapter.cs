/*
 * Feeds a RecyclerView with playlist rows. OnCreateViewHolder inflates a row and wires its click
 * to OnClick, and OnBindViewHolder fills in the title and duration, then downloads the thumbnail.
 * Thumbnails arrive asynchronously, so a position check stops an image from landing in a row that
 * has since been recycled. A click raises ItemClick first and then tells the VideoListener which
 * PlayListModel was chosen.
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
    public class PlaylistAdapter : RecyclerView.Adapter
    {
        readonly List<PlayListModel> _playlists;
        public event EventHandler<int> ItemClick;
        VideoListener _listener;

        public PlaylistAdapter(List<PlayListModel> playlists, VideoListener listener)
        {
            _listener = listener;
            _playlists = playlists;
        }

        /// <summary>
        /// Declared async void so binding returns to RecyclerView at once. Clearing the image first
        /// stops a recycled row from showing its previous thumbnail while the new one downloads.
        /// </summary>
        public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            MyViewHolder h = holder as MyViewHolder;
            h.Title.Text = _playlists[position].Title;
            h.Duration.Text = "Duration : " + _playlists[position].Durations + " ";
            h.ImageView.SetImageBitmap(null);
            Bitmap imageBitmap = await GetImageBitmapFromUrlAsync(_playlists[position].ImageUrl);

            // Suppose a holder is bound for position 3 and reused for 12 during the download:
            // LayoutPosition is then 12, so the bitmap for 3 is dropped. A failed download leaves
            // the cleared image in place.
            if (imageBitmap != null && h.LayoutPosition == position)
            {
                h.ImageView.SetImageBitmap(imageBitmap);
            }
        }

        /// <summary>
        /// Receives the holder's LayoutPosition at click time. _listener is called without a null
        /// check, so a listener must be supplied.
        /// </summary>
        void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
            _listener.OnItemClicked(_playlists[position], position);
        }

        /// <summary>
        /// Creates a new HttpClient per call and swallows every error, so a bad URL, a network
        /// failure or undecodable bytes all give null.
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
                        Inflate(Resource.Layout.playlist_item, parent, false);
            MyViewHolder vh = new MyViewHolder(itemView, OnClick);
            return vh;
        }

        /// <summary>
        /// A null list is shown as an empty list.
        /// </summary>
        public override int ItemCount => _playlists != null ? _playlists.Count : 0;

        public class MyViewHolder : RecyclerView.ViewHolder
        {
            public ImageView ImageView;
            public TextView Title;
            public TextView Duration;

            public MyViewHolder(View itemView, Action<int> listener) : base(itemView)
            {
                itemView.Click += (sender, e) => listener(base.LayoutPosition);
                ImageView = itemView.FindViewById<ImageView>(Resource.Id.playlistImage);
                Title = itemView.FindViewById<TextView>(Resource.Id.playlistTitle);
                Duration = itemView.FindViewById<TextView>(Resource.Id.playlistDuration);
                // Each holder loads the typeface from assets again, and only the duration text
                // uses it.
                var face = Typeface.CreateFromAsset(itemView.Context.Assets, "fonts/MontserratBold.ttf");
                Duration.SetTypeface(face, TypefaceStyle.Normal);
            }
        }

        public interface VideoListener
        {
            void OnItemClicked(PlayListModel playList, int position);
        }
    }

    public class PlayListModel
    {
        public string Id { get; set; }
        public string ImageUrl { get; set; }
        public string Title { get; set; }
        public string Durations { get; set; }
        public string Featured { get; set; }
        public string VideoId { get; set; }
        /// <summary>
        /// Holds the VideoDetails for this entry; nothing in the adapter reads it.
        /// </summary>
        public VideoDetails Details { get; set; }

    }
}
