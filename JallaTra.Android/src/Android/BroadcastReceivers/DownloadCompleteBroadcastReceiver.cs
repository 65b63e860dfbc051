/*
 * Receives download-complete broadcasts, opens the finished download by its id through
 * DownloadManager, reads it line by line into a text buffer, and passes the text to
 * LHQManager.Manager.parseDKEntries on a background task. Read errors are logged locally and to
 * Crashlytics, and whatever was read before the error is still handed on for parsing.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Util;
using Crashlytics;
using Java.IO;
using Java.Lang;

namespace JallaTra.Android.BroadcastRecievers
{
    [BroadcastReceiver]
    [IntentFilter(new[] {DownloadManager.ActionDownloadComplete})]
    public class DownloadCompleteBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent ? intent)
        {
			Log.Debug(Class.SimpleName, "Got here");
            var action = intent?.Action;
            var downloadManager = DownloadManager.FromContext(context);
            // A null intent gives a null action, so it also ends here along with any other
            // broadcast action.
            if (!DownloadManager.ActionDownloadComplete.Equals(action))
            {
                return;
            }

			// -1 is the fallback when the extra is absent, and such broadcasts are ignored.
			var downloadId = intent.GetLongExtra(DownloadManager.ExtraDownloadId, -1);
            if (downloadId == -1)
            {
                return;
            }

            var bufferedReader = new BufferedReader(new FileReader(downloadManager.OpenDownloadedFile(downloadId).FileDescriptor));

            var sb = new StringBuilder();
            try
            {
                string ? inputLine;
                // ReadLine strips line endings, so each line is re-terminated with "\n" for the
                // CSV parser to split on.
                while ((inputLine = bufferedReader.ReadLine()) != null)
                {
                    sb.Append(inputLine);
                    sb.Append("\n");

					Log.Debug(Class.SimpleName, "input stream: " + sb.ToString());
                }
            }
            catch (IOException ex)
            {
				var errorString = Logging.GetStackTrace(ex, Class.SimpleName);
				Crashlytics.Crashlytics.LogException(new Throwable(errorString + ex.Message));
				Log.Debug(Class.SimpleName, errorString);
                
            }
            finally
            {
                try
                {
                    // Parsing isn't awaited, so OnReceive returns while it may still be running;
                    // the text is read from sb inside the task, and sb isn't written after this
                    // point.
                    Task.Run(() => { LHQManager.Manager.parseDKEntries(sb.ToString()); });
                    bufferedReader.Close();
                }
                catch (IOException ex)
                {
					var errorString = Logging.GetStackTrace(ex, Class.SimpleName);
					Crashlytics.Crashlytics.LogException(new Throwable(errorString + ex.Message));
					Log.Debug(Class.SimpleName, errorString);
                }
            }
        }
    }
}
