// Stand-in for Mono.Android (Android.Graphics, Android.Graphics.Drawables): colours, bitmaps (size only), paints.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace Android.Graphics
{
    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public partial struct Color
    {
        readonly uint argb;
        public Color(int argb) { this.argb = (uint)argb; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { argb = (uint)((a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255)); }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => (int)argb;
        public static implicit operator int(Color c) => c.ToArgb();
        public override string ToString() => "#" + argb.ToString("X8");

        public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);
        public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
        public static int GetAlphaComponent(int color) => (color >> 24) & 255;
        public static int GetRedComponent(int color) => (color >> 16) & 255;
        public static int GetGreenComponent(int color) => (color >> 8) & 255;
        public static int GetBlueComponent(int color) => color & 255;

        /// <summary>"#RRGGBB", "#AARRGGBB" or a colour name, as android.graphics.Color.parseColor.</summary>
        public static Color ParseColor(string s)
        {
            // Only the few names below are known here. Android's parseColor also accepts others,
            // such as green, yellow, cyan and magenta.
            if (s != null && s.StartsWith("#") && (s.Length == 7 || s.Length == 9)
                && uint.TryParse(s.Substring(1), NumberStyles.HexNumber, null, out var v))
                return new Color((int)(s.Length == 7 ? v | 0xFF000000 : v));
            switch (s?.ToLowerInvariant())
            {
                case "black": return Black; case "white": return White; case "red": return Red; case "blue": return Blue;
                case "gray": case "grey": return new Color(unchecked((int)0xFF888888)); case "transparent": return Transparent;
            }
            throw new ArgumentException("Unknown color");
        }

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color DarkGray => new Color(unchecked((int)0xFFA9A9A9));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));
        public static Color Orange => new Color(unchecked((int)0xFFFFA500));
        public static Color Transparent => new Color(0);
    }

    public sealed partial class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
    }

    public partial class BitmapFactory : Java.Lang.Object
    {
        /// <summary>Reads only the size (PNG, GIF); other data gives a 1x1 bitmap. Empty data gives null, as Android.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            if (data == null || length <= 0) return null;
            var d = new ReadOnlySpan<byte>(data, offset, length);
            if (d.Length >= 24 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                return new Bitmap(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
            if (d.Length >= 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
                return new Bitmap(d[6] | d[7] << 8, d[8] | d[9] << 8);
            // Data that is not PNG or GIF gives a 1x1 bitmap here. Android decodes formats such as
            // JPEG to their real size and gives null for data it cannot decode.
            return new Bitmap(1, 1);
        }

        /// <summary>
        /// This always gives a 1x1 bitmap, unlike Android, which decodes the resource to its real
        /// size.
        /// </summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => new Bitmap(1, 1);

        public static async Task<Bitmap> DecodeStreamAsync(Stream stream)
        {
            var ms = new MemoryStream();
            await stream.CopyToAsync(ms);
            return DecodeByteArray(ms.ToArray(), 0, (int)ms.Length);
        }
    }

    public partial class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
    }

    public partial class Canvas : Java.Lang.Object
    {
        /// <summary>
        /// Both draw calls paint nothing here, while Android draws onto the canvas's bitmap.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
    }

    public partial class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
    }

    public partial class PorterDuff : Java.Lang.Object
    {
        public sealed partial class Mode : Java.Lang.Object
        {
            readonly string name;
            Mode(string name) { this.name = name; }
            public static Mode Multiply { get; } = new Mode("MULTIPLY");
            public static Mode SrcAtop { get; } = new Mode("SRC_ATOP");
            public override string ToString() => name;
        }
    }

    public partial class Typeface : Java.Lang.Object
    {
        Typeface(TypefaceStyle style) { Style = style; }
        public TypefaceStyle Style { get; }
        public static Typeface Default { get; } = new Typeface(TypefaceStyle.Normal);
        public static Typeface DefaultBold { get; } = new Typeface(TypefaceStyle.Bold);
    }
}

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object
    {
        public Color? ColorFilter { get; private set; }
        /// <summary>
        /// The mode is ignored and only the colour is kept, while Android applies the PorterDuff
        /// filter when it draws.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;
    }

    /// <summary>A drawable resource (the placeholder drawables carry no pixels).</summary>
    public partial class BitmapDrawable : Drawable
    {
    }
}
