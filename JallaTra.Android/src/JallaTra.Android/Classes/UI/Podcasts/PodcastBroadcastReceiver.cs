/*
 * Pauses podcast playback when the system sends its audio-becoming-noisy broadcast, for example
 * when headphones are unplugged, by sending a pause action to PodcastService. OnReceive ignores
 * other actions, builds the pause intent, asks ShouldStartService whether to continue, then uses
 * StartForegroundService on Android O and later or StartService on older versions.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace JallaTra.Android.Classes.UI.Podcasts
{
    [BroadcastReceiver]
    [IntentFilter(new[] { "android.media.AUDIO_BECOMING_NOISY" })]
    public class PodcastBroadcastReciever : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action != "android.media.AUDIO_BECOMING_NOISY")
                return;

            var pauseIntent = new Intent(context, typeof(PodcastService));
            pauseIntent.SetAction("JallaTra.Android.action.PAUSE");

            if (!ShouldStartService(context))
                return;

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                context.StartForegroundService(pauseIntent);
            else
                context.StartService(pauseIntent);
        }

        static bool ShouldStartService(Context context)
        {
            var activityManager = context.GetSystemService(Context.ActivityService) as ActivityManager;
            var runningAppProcesses = activityManager?.RunningAppProcesses;
            // A null process list, including a failed ActivityManager lookup, means no pause
            // intent is sent.
            if (runningAppProcesses == null)
                return false;
            // Returns true only when the first listed process has an importance value at or above
            // Foreground.
            return runningAppProcesses[0].Importance >= Importance.Foreground;
        }
    }
}
