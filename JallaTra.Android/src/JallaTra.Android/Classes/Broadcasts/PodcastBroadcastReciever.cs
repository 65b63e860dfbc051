/*
 * Pauses the podcast when Android broadcasts that audio is becoming noisy, such as when headphones
 * are unplugged, by sending a pause action to PodcastService.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using JallaTra.Android.Classes.UI.Podcasts;
using JallaTra.Core.Data;

namespace JallaTra.Android
{
    [BroadcastReceiver]
	[IntentFilter(new string[] { "android.media.AUDIO_BECOMING_NOISY" })]
	public class PodcastBroadcastReciever : BroadcastReceiver
	{
        public override void OnReceive(Context context, Intent intent)
        {
			if (intent.Action != "android.media.AUDIO_BECOMING_NOISY")
				return;

			Intent intent2 = new Intent(context, typeof(PodcastService));
			intent2.SetAction("JallaTra.Android.action.PAUSE");

			// Android 8.0 and later limit background service starts, so the foreground-service
			// call is used there.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
				context.StartForegroundService(intent2);
			else
				context.StartService(intent2);
		}
    }
}
