// Stand-in for Xamarin.AndroidX.Core (AndroidX.Core.App.NotificationCompat, NotificationManagerCompat).
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace AndroidX.Core.App
{
    public partial class NotificationCompat : Java.Lang.Object
    {
        public const int VisibilityPublic = 1, VisibilityPrivate = 0, VisibilitySecret = -1;

        public partial class Action : Java.Lang.Object
        {
            public Action(int icon, string title, PendingIntent intent) { Icon = icon; Title = title; ActionIntent = intent; }
            public int Icon { get; }
            public string Title { get; }
            public PendingIntent ActionIntent { get; }
        }

        public abstract partial class Style : Java.Lang.Object { }

        public partial class BigTextStyle : Style
        {
            public string Text { get; private set; }
            public BigTextStyle BigText(string text) { Text = text; return this; }
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification { Actions = new List<Action>() };
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { n.ChannelId = channelId; }

            public Builder SetChannelId(string id) { n.ChannelId = id; return this; }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetDeleteIntent(PendingIntent intent) { n.DeleteIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Builder SetGroup(string group) { n.Group = group; return this; }
            public Builder SetGroupSummary(bool summary) => this;
            public Builder AddAction(Action action) { n.Actions.Add(action); return this; }
            /// <summary>
            /// These setters ignore their values here, while the library stores them on the
            /// notification.
            /// </summary>
            public Builder SetColor(int argb) => this;
            public Builder SetLargeIcon(Bitmap icon) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetPriority(int priority) => this;
            public Builder SetVisibility(int visibility) => this;
            public Builder SetStyle(Style style) => this;
            /// <summary>
            /// Returns the same Notification object on every call, so setters used afterwards
            /// change notifications already built, unlike the library, which builds a new one each
            /// time.
            /// </summary>
            public Notification Build() => n;
        }
    }

    public sealed partial class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        public void Notify(int id, Notification notification) => NotificationManager.Post(id, notification);
        public void Cancel(int id) => NotificationManager.Cancel(id);
    }
}
