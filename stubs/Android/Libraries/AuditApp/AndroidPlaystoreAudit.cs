// Stand-in for AuditApp.Android (app-rating prompt): counts the app's runs in its own preferences file and, once
// due, asks the user to rate the app in a dialog (rate / remind me later / no thanks).
using System;
using System.Globalization;
using Android.App;
using Android.Content;

namespace AuditApp.Android
{
    public partial class AndroidPlaystoreAudit
    {
        public static AndroidPlaystoreAudit Instance { get; } = new AndroidPlaystoreAudit();

        public TimeSpan TimeUntilPrompt { get; set; }
        public int UsesUntilPrompt { get; set; }
        public TimeSpan RemindLaterTimeToWait { get; set; }
        public string PromptTitle { get; set; }
        public string RemindLaterButtonText { get; set; }
        public string DontRemindButtonText { get; set; }
        public string ReviewAppStoreButtonText { get; set; }
        public event EventHandler AppStoreNotFound;

        const string Uses = "uses", First = "first_use", NotBefore = "not_before", Done = "done";

        /// <summary>Counts this run; shows the prompt when the uses and the waiting time are reached.</summary>
        public void Run(Context context)
        {
            var prefs = context.GetSharedPreferences("AndroidPlaystoreAudit", FileCreationMode.Private);
            if (prefs.GetBoolean(Done, false)) return;
            var now = DateTime.UtcNow;
            int uses = prefs.GetInt(Uses, 0) + 1;
            var first = DateTime.Parse(prefs.GetString(First, now.ToString("o")), null, DateTimeStyles.RoundtripKind);
            var notBefore = DateTime.Parse(prefs.GetString(NotBefore, first.Add(TimeUntilPrompt).ToString("o")), null, DateTimeStyles.RoundtripKind);
            prefs.Edit().PutInt(Uses, uses).PutString(First, first.ToString("o")).Commit();
            if (uses < UsesUntilPrompt || now < notBefore) return;

            new AlertDialog.Builder(context)
                .SetTitle(PromptTitle)
                .SetPositiveButton(ReviewAppStoreButtonText, (s, e) =>
                {
                    prefs.Edit().PutBoolean(Done, true).Commit();
                    try { context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("market://details?id=" + context.PackageName))); }
                    catch (ActivityNotFoundException) { AppStoreNotFound?.Invoke(this, EventArgs.Empty); }
                })
                .SetNeutralButton(RemindLaterButtonText, (s, e) =>
                    prefs.Edit().PutString(NotBefore, DateTime.UtcNow.Add(RemindLaterTimeToWait).ToString("o")).Commit())
                .SetNegativeButton(DontRemindButtonText, (s, e) => prefs.Edit().PutBoolean(Done, true).Commit())
                .Show();
        }
    }
}
