// Stand-in for Mono.Android (Android.Text, Android.Text.Format): HTML to plain text, truncation, time formatting.
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

    public partial interface ISpanned : Java.Lang.ICharSequence { }

    public partial class Html : Java.Lang.Object
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        /// <summary>The text of the HTML: line breaks for br/p/div/li, tags dropped, entities decoded.</summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var s = Regex.Replace(source ?? "", @"\s+", " ");
            // The flags are ignored, so both modes give one line break per br and per closing p,
            // div, li or heading. Android's legacy mode sets paragraphs apart with a blank line.
            // No style spans are kept, only the text.
            s = Regex.Replace(s, @"<\s*(br|/p|/div|/li|/h\d)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<[^>]*>", "");
            return new SpannedString(WebUtility.HtmlDecode(s).Trim());
        }
    }

    public partial class SpannedString : Java.Lang.Object, ISpanned
    {
        readonly string text;
        public SpannedString(string text) { this.text = text; }
        public override string ToString() => text;
    }

    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int before, int after)
        {
            Text = text; Start = start; BeforeCount = before; AfterCount = after;
        }
        public Java.Lang.ICharSequence Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public partial class TextUtils : Java.Lang.Object
    {

        public sealed partial class TruncateAt : Java.Lang.Object
        {
            readonly string name;
            TruncateAt(string name) { this.name = name; }
            public static TruncateAt End { get; set; } = new TruncateAt("END");
            public override string ToString() => name;
        }
    }
}

namespace Android.Text.Format
{
    public partial class DateUtils : Java.Lang.Object
    {
        /// <summary>"MM:SS" or "H:MM:SS", as android.text.format.DateUtils.formatElapsedTime.</summary>
        public static string FormatElapsedTime(long elapsedSeconds)
        {
            long h = elapsedSeconds / 3600, m = elapsedSeconds % 3600 / 60, s = elapsedSeconds % 60;
            return h > 0 ? $"{h}:{m:00}:{s:00}" : $"{m:00}:{s:00}";
        }
    }
}
