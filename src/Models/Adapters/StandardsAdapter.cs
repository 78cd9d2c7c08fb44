/*
 * Shows Standard entries as text-only rows: the title and a "Topics - N" count. Clicking a row
 * raises ItemClick and passes the Standard and its position to the VideoListener. Each holder
 * caches its TextViews and applies the bold typeface to both.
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
    public class StandardsAdapter : RecyclerView.Adapter
    {
        readonly List<Standard> _standards;
        public event EventHandler<int> ItemClick;
        VideoListener _listener;

        public StandardsAdapter(List<Standard> standards, VideoListener listener)
        {
            _listener = listener;
            _standards = standards;
        }

        /// <summary>
        /// Binds synchronously, with no image work. For a Standard whose count is 7, the second
        /// line reads "Topics - 7".
        /// </summary>
        public override  void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            MyViewHolder h = holder as MyViewHolder;
            h.Standard.Text = _standards[position].title;
            h.TopicsCount.Text = "Topics - " + _standards[position].count;
        }

        /// <summary>
        /// position is the holder's LayoutPosition at the moment of the click. The listener is
        /// called without a null check, so one must be passed to the constructor.
        /// </summary>
        void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
            _listener.OnItemClicked(_standards[position], position);
        }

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

        /// <summary>
        /// Every row gets a click handler tied to OnClick. The handler reads the position when
        /// tapped rather than when bound, so a recycled holder reports the row it currently shows.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.standards_item, parent, false);
            MyViewHolder vh = new MyViewHolder(itemView, OnClick);
            return vh;
        }

        /// <summary>
        /// A null list is shown as an empty list.
        /// </summary>
        public override int ItemCount => _standards != null ? _standards.Count : 0;

        public class MyViewHolder : RecyclerView.ViewHolder
        {
            public TextView Standard;
            public TextView LblStd;
            public TextView TopicsCount;
            
            public MyViewHolder(View itemView, Action<int> listener) : base(itemView)
            {
                itemView.Click += (sender, e) => listener(base.LayoutPosition);
                Standard = itemView.FindViewById<TextView>(Resource.Id.standard);
                TopicsCount = itemView.FindViewById<TextView>(Resource.Id.topics);
                var face = Typeface.CreateFromAsset(itemView.Context.Assets, "fonts/MontserratBold.ttf");
                Standard.SetTypeface(face, TypefaceStyle.Normal);
                TopicsCount.SetTypeface(face, TypefaceStyle.Normal);
            }
        }

        /// <summary>
        /// Implemented by the caller to receive the chosen Standard and its position.
        /// </summary>
        public interface VideoListener
        {
            void OnItemClicked(Standard standard, int position);
        }
    }
}
