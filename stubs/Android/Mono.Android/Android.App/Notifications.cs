// Stand-in for Mono.Android (Android.App notifications): posted notifications are kept in a static list that the
// device shows; opening one fires its PendingIntent (activity, service or broadcast).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }
    public enum NotificationPriority { Min = -2, Low = -1, Default = 0, High = 1, Max = 2 }
    [Flags] public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }
    [Flags] public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

    public partial class Notification : Java.Lang.Object
    {
        public NotificationDefaults Defaults { get; set; }
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public string Group { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public PendingIntent DeleteIntent { get; internal set; }
        public IList<AndroidX.Core.App.NotificationCompat.Action> Actions { get; internal set; }
        public override string ToString() => Title + (string.IsNullOrEmpty(Text) ? "" : ": " + Text);
    }

    public sealed partial class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
        public string Group { get; set; }
        /// <summary>
        /// EnableVibration and SetShowBadge keep nothing here, while Android's channel stores both
        /// settings and reports them through its getters.
        /// </summary>
        public void EnableVibration(bool vibration) { }
        public void SetShowBadge(bool showBadge) { }
    }

    public sealed partial class NotificationChannelGroup : Java.Lang.Object
    {
        public NotificationChannelGroup(string id, string name) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
    }

    public partial class NotificationManager : Java.Lang.Object
    {
        public sealed class Posted { public int Id; public Notification Notification; }

        /// <summary>The notifications on the phone's shade, oldest first (the device lists and opens them).</summary>
        public static readonly List<Posted> Shade = new List<Posted>();
        static readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        public static void Post(int id, Notification n)
        {
            lock (Shade)
            {
                Shade.RemoveAll(p => p.Id == id);
                Shade.Add(new Posted { Id = id, Notification = n });
            }
        }

        public static void Cancel(int id) { lock (Shade) Shade.RemoveAll(p => p.Id == id); }

        /// <summary>Taps notification number n (1-based, as listed): fires its content intent.</summary>
        public static void Open(int n)
        {
            Posted p;
            lock (Shade) p = Shade[n - 1];
            if (p.Notification.AutoCancel) Cancel(p.Id);
            p.Notification.ContentIntent?.Send();
        }

        public void Notify(int id, Notification notification) => Post(id, notification);
        public void CancelAll() { lock (Shade) Shade.Clear(); }

        public void CreateNotificationChannel(NotificationChannel channel) { lock (channels) channels[channel.Id] = channel; }
        /// <summary>
        /// Groups are not registered here, while Android records the group so that its channels are
        /// listed under it.
        /// </summary>
        public void CreateNotificationChannelGroup(NotificationChannelGroup group) { }
        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (channels) return channels.TryGetValue(channelId, out var c) ? c : null;
        }
    }

    public sealed partial class PendingIntent : Java.Lang.Object
    {
        public enum Kind { Activity, Service, Broadcast }

        PendingIntent(Context context, Intent intent, Kind kind) { Context = context; Intent = intent; Target = kind; }

        public Context Context { get; }
        public Intent Intent { get; }
        public Kind Target { get; }

        /// <summary>
        /// All three factories ignore requestCode and flags, so each call gives a new intent.
        /// Android matches existing ones by intent and requestCode, and with NoCreate it can give
        /// null.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, intent, Kind.Activity);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, intent, Kind.Service);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, intent, Kind.Broadcast);

        public void Send()
        {
            var ctx = Context.ApplicationContext ?? Context;
            switch (Target)
            {
                case Kind.Activity: ctx.StartActivity(Intent); break;
                case Kind.Service: ctx.StartService(Intent); break;
                default: ctx.SendBroadcast(Intent); break;
            }
        }
    }
}
