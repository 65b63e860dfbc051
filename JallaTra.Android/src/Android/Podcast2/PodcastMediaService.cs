/*
 * Hosts the podcast media session as a browsable media service and keeps a foreground notification
 * in step with playback. OnCreate builds the session and gives it a PodcastMediaCallback, which
 * reports back through the IPodcastMediaListener methods here. While the session has metadata,
 * each playing or paused state change rebuilds the notification from the session's current
 * metadata and state. It downloads the artwork off the main thread and puts the service in the
 * foreground. A pause drops foreground status but keeps the notification; a stop removes both and
 * stops the service, and browsing exposes one root with no children.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Media;
using Android.Support.V4.Media.Session;
using Android.Views;
using Android.Views.Accessibility;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Media;
using AndroidX.Media.Session;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using Java.Net;
using Bumptech.Glide;
using Bumptech.Glide.Load.Resource.Bitmap;
using Bumptech.Glide.Request;
using JallaTra.Android.Classes;
//using JallaTra.Android.Classes.Fragments.Main;
//using JallaTra.Android.Classes.UI.Header;
//using JallaTra.Core.Logging;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Xamarin.Essentials;
using static Android.Resource;
using ApplicationClass = Android.App.Application;
using Android.Net;
using static Android.Icu.Text.CaseMap;
using static AndroidX.Core.App.NotificationCompat;
using Android.Icu.Text;
//using JallaTra.Android.Classes.UI.Betslip;
using RGCompat = AndroidX.Media.App.NotificationCompat;
using Android.Bluetooth.LE;
using Android.Support.V4.Media.Session;
using Android.Graphics.Drawables;
using AndroidX.Core.Graphics.Drawable;

namespace JallaTra.Android.Classes.UI.Podcast2
{
    [Service(Exported = true)]
    [IntentFilter(new string[] { "android.media.browse.MediaBrowserService" })]
    public class PodcastMediaService : MediaBrowserServiceCompat, IPodcastMediaListener
    {
        // The same id is used on every rebuild, so each StartForeground call replaces the
        // notification already shown.
        const int NOTIFICATION_ID = 1;
        const string PLAYER_CHANNEL_ID = "podcast_player_channel";
        // Every client receives this root, and OnLoadChildren answers only for it.
        const string PODCAST_EMPTY_ROOT_MEDIA_ID = "podcast_empty_root_media_id";
        // Created in OnCreate; every other member dereferences it, so they are valid only after
        // OnCreate has run.
        MediaSessionCompat mediaSession;

        public void OnStateChanged()
        {
            DisplayNotification();
        }

        public void OnStopPlaying()
        {

            // Stopping the service and removing its notification together ends the foreground
            // playback state.
            StopSelf();
            StopForeground(true);
        }

        public void OnPausePlaying()
        {
            // Passing false keeps the paused notification visible but no longer in the foreground,
            // so it can be dismissed; its delete intent then sends a stop.
            StopForeground(false);
        }
        public override void OnCreate()
        {
            base.OnCreate();
            CreateMediaSession();
        }

        public override void OnTaskRemoved(Intent rootIntent)
        {
            base.OnTaskRemoved(rootIntent);
            // Removing the app task routes a stop through the callback, which reaches
            // OnStopPlaying and shuts the service down.
            mediaSession.Controller.GetTransportControls().Stop();
        }

        void CreateMediaSession()
        {
            mediaSession = new MediaSessionCompat(this, nameof(PodcastMediaService));
            // Publishing the token lets browser clients connect, and the notification's media
            // style links to the session through it.
            SessionToken = mediaSession.SessionToken;
            // The listener is given to the constructor and then assigned again; both refer to this
            // service.
            var callback = new PodcastMediaCallback(this, mediaSession, this);
            callback.listener = this;
            mediaSession.SetCallback(callback);
        }

        public override MediaBrowserServiceCompat.BrowserRoot OnGetRoot(string clientPackageName, int clientUid, Bundle rootHints)
        {
            // The caller's package, uid and hints are not checked; every client gets the same root
            // with no extras.
            return new MediaBrowserServiceCompat.BrowserRoot(PODCAST_EMPTY_ROOT_MEDIA_ID, null);
        }

        public override void OnLoadChildren(string parentId, MediaBrowserServiceCompat.Result result)
        {
            // Only the root id is answered; any other parent id returns without sending a result.
            if (parentId.Equals(PODCAST_EMPTY_ROOT_MEDIA_ID))
            {
                result.SendResult(null);
            }
        }

        PendingIntent GetNotificationIntent()
        {
            var intent = new Intent(this, typeof(MainActivity));
            // SingleTop reuses MainActivity when it is already at the top instead of stacking
            // another copy.
            intent.AddFlags(ActivityFlags.SingleTop);

            PendingIntentFlags flags = PendingIntentFlags.UpdateCurrent;

            //https://stackoverflow.com/questions/45460202/java-lang-unsupportedoperationexception-pendingintent-cannot-be-m
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M) // if Android M or up
            {
                // The initial UpdateCurrent is always replaced: API 23 and up get Immutable with
                // CancelCurrent, and older versions get CancelCurrent alone.
                flags = PendingIntentFlags.Immutable | PendingIntentFlags.CancelCurrent;
            }
            else
            {
                flags = PendingIntentFlags.CancelCurrent;
            }
            // Request code 0 means every call targets the same slot, and CancelCurrent replaces
            // the previous intent.
            return PendingIntent.GetActivity(this, 0, intent, flags);

        }

        // Called only on API 26 and up, where channels exist; an existing channel is left as it
        // is, and Low importance means no sound.
        void CreatNotificationChannel()
        {
            var notificationManager = GetSystemService(ApplicationClass.NotificationService) as NotificationManager;
            if (notificationManager?.GetNotificationChannel(PLAYER_CHANNEL_ID) != null)
            {
                return;
            }
            var nchannel = new NotificationChannel(PLAYER_CHANNEL_ID, "Player", NotificationImportance.Low);
            notificationManager?.CreateNotificationChannel(nchannel);
        }

        public NotificationCompat.Action GetPlayAction()
        {
            // Button taps are sent as media button intents, which MediaButtonReceiver delivers to
            // the session callback as play or pause.
            return new NotificationCompat.Action(Resource.Drawable.icons8_play, GetString(Resource.String.play), MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionPlay));
        }
        public NotificationCompat.Action GetFastForwardAction()
        {
            return new NotificationCompat.Action(Resource.Drawable.icons8_fast_forward_10, "fast forward", MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionFastForward));
        }

        public NotificationCompat.Action GetRewindAction()
        {
            return new NotificationCompat.Action(Resource.Drawable.icons8_rewind_10, "rewind", MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionRewind));
        }

        public NotificationCompat.Action GetPauseAction()
        {
            return new NotificationCompat.Action(Resource.Drawable.icons8_pause, GetString(Resource.String.pause), MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionPause));

        }


        Notification CreateNotification(MediaDescriptionCompat mediaDescription, Bitmap bitmap)
        {


            PendingIntent notificationIntent = GetNotificationIntent();
            PendingIntent pendingIntentStop = MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionStop);
            RGCompat.MediaStyle mediaStyle = new RGCompat.MediaStyle();

            mediaStyle.SetMediaSession(SessionToken);

            mediaStyle.SetShowCancelButton(true);
            // Index 0 refers to the single action added below, so the compact view always shows
            // play or pause.
            mediaStyle.SetShowActionsInCompactView(new int[] { 0 });
            // The cancel button and swipe-to-dismiss both send a stop, which ends playback and the
            // service.
            mediaStyle.SetCancelButtonIntent(pendingIntentStop);

            var builder = new NotificationCompat.Builder(this)
                .SetChannelId(PLAYER_CHANNEL_ID)
                .SetContentTitle(mediaDescription.Title)
                .SetContentText(mediaDescription.Subtitle)
                .SetLargeIcon(bitmap)
               .SetSmallIcon(Resource.Drawable.ic_stat_onesignal_default)
               .SetContentIntent(notificationIntent)
               .SetDeleteIntent(MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionStop))
               .SetVisibility(global::AndroidX.Core.App.NotificationCompat.VisibilityPublic)
               .SetStyle(mediaStyle);

            // A playing state shows pause; any other state, including none, shows play.
            builder.AddAction(IsPlaying() ? GetPauseAction() : GetPlayAction());

            return builder.Build();
        }

        bool IsPlaying()
        {

            return mediaSession.Controller.PlaybackState != null && mediaSession.Controller.PlaybackState.State == PlaybackStateCompat.StatePlaying;
        }

        // Runs synchronously up to the artwork download and continues after the await. Without
        // metadata, which exists only after a play request carrying extras, no notification is
        // built.
        async void DisplayNotification()
        {
            if (mediaSession.Controller.Metadata == null)
            {
                return;
            }

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                CreatNotificationChannel();
            }

            var mediaDescription = mediaSession.Controller.Metadata.Description;
            Notification notification = null;
            if (mediaDescription.IconUri != null)
            {
                Bitmap bitmap = null;
                try
                {
                    var iconUrl = new global::Java.Net.URL(mediaDescription.IconUri.ToString());

                    await Task.Run(() =>
                    {
                        // The stream is read and decoded on a worker thread; any failure, such as
                        // a bad URL or a network error, leaves bitmap null and the notification is
                        // built without artwork.
                        bitmap = BitmapFactory.DecodeStreamAsync(iconUrl.OpenStream()).Result;
                    });
                }
                catch (System.Exception)
                {
                    bitmap = null;
                }

                notification = CreateNotification(mediaDescription, bitmap);
                // Starting the service as foreground keeps it alive after clients unbind, and
                // StartForeground is called right away with the same id to meet that requirement.
                ContextCompat.StartForegroundService(this, new Intent(this, typeof(PodcastMediaService)));
                StartForeground(NOTIFICATION_ID, notification);
            }
            else
            {
                notification = CreateNotification(mediaDescription, null);
                ContextCompat.StartForegroundService(this, new Intent(this, typeof(PodcastMediaService)));
                StartForeground(NOTIFICATION_ID, notification);

            }
        }
    }

}
