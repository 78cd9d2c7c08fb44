// Stand-in of Mono.Android's Android.Views, Android.Widget and Android.Graphics: views built from the
// layout XML, menus read from the menu XML, toasts, typefaces from the assets and bitmaps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using Emulator;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum SoftInput { StateAlwaysHidden = 3, AdjustResize = 16, AdjustPan = 32 }

    [Flags]
    public enum GravityFlags { Center = 17 }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// Each Window call is ignored in this stub, so background, gravity, size and soft-input
        /// mode have no effect.
        /// </summary>
        public void SetBackgroundDrawableResource(int resId) { }
        public void SetGravity(GravityFlags gravity) { }
        public void SetLayout(int width, int height) { }
        public void SetSoftInputMode(SoftInput mode) { }
    }

    public class View : Java.Lang.Object
    {
        internal string IdName;
        internal readonly List<View> Children = new List<View>();

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }

        public event EventHandler Click;

        public T FindViewById<T>(int id) where T : View => (T)All().FirstOrDefault(v => v.Id == id);

        internal IEnumerable<View> All() => new[] { this }.Concat(Children.SelectMany(c => c.All()));

        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        internal virtual string Describe() => "";
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Func<Context, View>> Tags = new Dictionary<string, Func<Context, View>>
        {
            ["LinearLayout"] = c => new LinearLayout(c),
            ["RelativeLayout"] = c => new RelativeLayout(c),
            ["TextView"] = c => new TextView(c),
            ["Button"] = c => new Button(c),
            ["ImageView"] = c => new ImageView(c),
            ["android.support.v7.widget.Toolbar"] = c => new Android.Support.V7.Widget.Toolbar(c),
            ["android.support.v7.widget.RecyclerView"] = c => new Android.Support.V7.Widget.RecyclerView(c),
            ["com.google.android.gms.ads.AdView"] = c => new Android.Gms.Ads.AdView(c),
        };
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// With attachToRoot true this still returns the inflated view, while the real inflater
        /// returns the root.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(Device.ResourceXml("Layout", resource, "layout"));
            if (attachToRoot)
                root.Children.Add(view);
            return view;
        }

        View Build(XElement element)
        {
            // Only the tags listed above are built; the real inflater can build any view class
            // named in the XML.
            if (!Tags.TryGetValue(element.Name.LocalName, out var make))
                throw new InvalidOperationException("Unknown view tag in layout: " + element.Name.LocalName);
            var view = make(context);
            view.IdName = IdName(element);
            if (view.IdName != null)
                view.Id = Device.ResourceId("Id", view.IdName);
            if (view is TextView text)
            {
                // The attribute is taken as written, so a @string reference stays literal text,
                // where Android resolves it.
                text.Text = (string)element.Attribute(AndroidNs + "text");
                Calligraphy.CalligraphyContextWrapper.ApplyDefaultFont(context, text);
            }
            view.Children.AddRange(element.Elements().Select(Build));
            return view;
        }

        // The name in android:id="@+id/name", or null.
        internal static string IdName(XElement element)
        {
            var id = (string)element.Attribute(AndroidNs + "id");
            return id?.Substring(id.IndexOf('/') + 1);
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public interface IMenu { }

    public class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; internal set; }
        internal string IdName, Title;
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var item in Device.ResourceXml("Menu", menuRes, "menu").Elements("item"))
            {
                var name = LayoutInflater.IdName(item);
                ((Menu)menu).Items.Add(new MenuItem { ItemId = Device.ResourceId("Id", name), IdName = name, Title = (string)item.Attribute(LayoutInflater.AndroidNs + "title") });
            }
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; }
        public Typeface Typeface { get; private set; }

        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; }

        internal override string Describe() => Text == null ? "" : $" \"{Text}\"";
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        internal Bitmap Bitmap;

        public ImageView(Context context) : base(context) { }

        public void SetImageBitmap(Bitmap bm) { Bitmap = bm; }

        internal override string Describe() => Bitmap == null ? "" : " image";
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        string text;

        /// <summary>
        /// The duration is ignored here.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Device.Record("toast: " + text);
    }
}

namespace Android.Graphics
{
    public enum TypefaceStyle { Normal = 0 }

    public class Typeface : Java.Lang.Object
    {
        internal string Asset;

        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            if (!AssetManager.Exists(path))
                throw new Java.Lang.RuntimeException("Font asset not found " + path);
            return new Typeface { Asset = path };
        }
    }

    public class Bitmap : Java.Lang.Object { }

    public static class BitmapFactory
    {
        // PNG and JPEG are the formats that the app's images come in; anything else decodes to null.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            // Only the first bytes are checked, so corrupt or truncated PNG or JPEG data still
            // gives a Bitmap and an offset past the end gives null, where the real decoder returns
            // null for undecodable data and throws for a bad offset.
            var head = data.Skip(offset).Take(Math.Min(length, 4)).ToArray();
            bool png = head.SequenceEqual(new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            bool jpeg = head.Length >= 3 && head[0] == 0xFF && head[1] == 0xD8 && head[2] == 0xFF;
            return png || jpeg ? new Bitmap() : null;
        }
    }
}
