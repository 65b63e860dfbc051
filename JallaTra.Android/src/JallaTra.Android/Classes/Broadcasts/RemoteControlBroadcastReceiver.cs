/*
 * Turns media-button key presses from headsets and other remote controls into service intents with
 * play, pause, stop, toggle, next or previous actions, addressed to this app's own package.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using System;

namespace JallaTra.Android
{
    [BroadcastReceiver]
    [IntentFilter(new string[] { Intent.ActionMediaButton })]
    public class RemoteControlBroadcastReceiver : BroadcastReceiver
    {
        public string ComponentName
        {
            get
            {
                return this.Class.Name;
            }
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action != Intent.ActionMediaButton)
                return;

            KeyEvent keyEvent = (KeyEvent)intent.GetParcelableExtra(Intent.ExtraKeyEvent);
            // Only key-down events are handled, so one button press, which sends both a down and
            // an up event, triggers one action.
            if (keyEvent.Action != KeyEventActions.Down)
                return;

            string action;

            switch (keyEvent.KeyCode)
            {
                // The headset hook button and the play/pause key both toggle playback; keys not
                // listed are ignored.
                case Keycode.Headsethook:
                case Keycode.MediaPlayPause:
                    action = "com.xamarin.action.TOGGLEPLAYBACK";
                    break;
                case Keycode.MediaPlay:
                    action = "JallaTra.Android.action.PLAY";
                    break;
                case Keycode.MediaPause:
                    action = "JallaTra.Android.action.PAUSE";
                    break;
                case Keycode.MediaStop:
                    action = "JallaTra.Android.action.STOP";
                    break;
                case Keycode.MediaNext:
                    action = "com.xamarin.action.NEXT";
                    break;
                case Keycode.MediaPrevious:
                    action = "com.xamarin.action.PREVIOUS";
                    break;
                default:
                    return; 
            }

            var intent2 = new Intent(action);
            // Setting the package makes the action-only intent explicit, which Android 5.0 and
            // later require for starting a service.
            intent2.SetPackage(context.PackageName);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                context.StartForegroundService(intent2);
            else
                context.StartService(intent2);
        }
    }
}
