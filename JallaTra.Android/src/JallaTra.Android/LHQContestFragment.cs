/*
 * Asks LHQManager to prepare the current lineup for export, then shows its slots as plain text
 * under a heading with the preferred site's name and the slate name. The whole page is one
 * TextView built in OnCreateView; nothing updates it afterwards.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android
{
    // The lineup to enter on the site: one line per slot.
    public class LHQContestFragment : Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var lhq = LHQManager.Manager;
            // Runs before current_slots is read, because the lines below are built from those
            // slots.
            lhq.getCurrentLineupForExport();
            // Each line is the slot's position name, the player's name and the salary string for
            // the current site and slate, separated by spaces.
            var lines = lhq.current_slots.Select(slot => slot.posName + " " + SharedQB.ProjectionUtils.GetNameFromProjection(slot.proj) + " "
                + slot.proj.schedule.GetSalaryString(lhq.currentSite, lhq.currentSlate.importId));
            return new TextView(Activity) { Text = "Enter on " + DataManager.Manager.PreferredSite.Name + " (" + lhq.currentSlate.name + "):\n" + string.Join("\n", lines) };
        }

        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "LHQContestPage");
        }
    }
}
