/*
 * Builds in code a progress bar above a scrolling list. Once the view exists, BuildLineups runs on
 * a background thread and keeps posting optimizer requests. It stops when LHQManager holds
 * num_lineups lineups, when a reply brings nothing new, or when anything throws. It then hands
 * over to ShowLineups on the UI thread, which hides the bar and lists each lineup with its points,
 * salary and players.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using JallaTra.Core.Models;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android
{
    // The multiple-lineups build: LHQManager's num_lineups lineups from the optimizer (formatOptimal's multiple form, asked in its
    // chunks), kept in lineupList/posList and listed one lineup a row.
    public class LHQMultiLineupParentFragment : Fragment
    {
        LinearLayout list;
        ProgressBar progressBar;

        public static LHQMultiLineupParentFragment NewInstance(Bundle args)
        {
            // The bundle is kept as Arguments; nothing in this class reads it back.
            return new LHQMultiLineupParentFragment { Arguments = args };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Activity) { Orientation = Orientation.Vertical };
            progressBar = new ProgressBar(Activity);
            layout.AddView(progressBar);
            list = new LinearLayout(Activity) { Orientation = Orientation.Vertical };
            var scroll = new ScrollView(Activity);
            scroll.AddView(list);
            layout.AddView(scroll);
            return layout;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Run on a background thread so the network calls stay off the UI thread.
            Task.Run(() => BuildLineups());
        }

        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "LHQMultiLineupPage");
        }

        async Task BuildLineups()
        {
            var lhq = LHQManager.Manager;
            // Both lists are cleared together so each visit builds from nothing and they stay the
            // same length.
            lhq.lineupList.Clear();
            lhq.posList.Clear();
            // This is the app's HttpClient subclass, created with no base URI or key and used only
            // through the framework's PostAsync.
            using (var client = new HttpClient())
            {
                try
                {
                    while (lhq.lineupList.Count < lhq.num_lineups)
                    {
                        // Asks only for the lineups still missing: with num_lineups 20 and 12
                        // held, it asks for 8.
                        string json = lhq.formatOptimal((Sport)DataManager.Manager.PreferredSport, (Site)DataManager.Manager.PreferredSite, lhq.randomness, lhq.num_lineups - lhq.lineupList.Count, true);
                        var result = await client.PostAsync(DataManager.Manager.optimalUrl, new StringContent(json, Encoding.UTF8, "application/json"));
                        var lbResult = JsonConvert.DeserializeObject<LBResult>(await result.Content.ReadAsStringAsync());
                        // A reply that cannot be parsed or holds no lineups ends the loop.
                        if (lbResult?.lineups == null || lbResult.lineups.Count == 0)
                        {
                            break;
                        }
                        int held = lhq.lineupList.Count;
                        foreach (LBLineups lineup in lbResult.lineups)
                        {
                            // Keeps only slots whose player id, compared as a string, matches a
                            // player in optimalList.
                            var positions = lineup.positions.Where(pos => lhq.optimalList.Any(proj => proj.player.id.ToString().Equals(pos.player))).ToList();
                            // First cannot fail here, since every slot kept above has a match.
                            var players = positions.Select(pos => lhq.optimalList.First(proj => proj.player.id.ToString().Equals(pos.player))).ToList();
                            // a lineup already held (the same players) is not added again
                            if (lhq.lineupList.Count < lhq.num_lineups && !lhq.lineupList.Any(kept => kept.Count == players.Count && !kept.Except(players).Any()))
                            {
                                lhq.lineupList.Add(players);
                                lhq.posList.Add(positions.Select(pos => pos.posName).ToList());
                            }
                        }
                        // If a whole reply added nothing (every lineup was a duplicate), asking
                        // again could repeat forever, so the loop stops.
                        if (lhq.lineupList.Count == held)
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // If the fragment is no longer attached, Activity is null and nothing is shown.
            Activity?.RunOnUiThread(ShowLineups);
        }

        void ShowLineups()
        {
            var lhq = LHQManager.Manager;
            progressBar.Visibility = ViewStates.Gone;
            // No lineup at all, whether from errors or empty replies, gives this message instead
            // of a list.
            if (lhq.lineupList.Count == 0)
            {
                Toast.MakeText(Activity, "Unable to make a lineup with these settings. Please change your settings and try again.", ToastLength.Long).Show();
                return;
            }
            list.AddView(new TextView(Activity) { Text = lhq.lineupList.Count + " LINEUPS" });
            for (int i = 0; i < lhq.lineupList.Count; i++)
            {
                var lineup = lhq.lineupList[i];
                // posList[i][j] holds the slot name of player j in lineup i, because both were
                // filled together.
                var players = lineup.Select((proj, j) => lhq.posList[i][j] + " " + SharedQB.ProjectionUtils.GetNameFromProjection(proj));
                list.AddView(new TextView(Activity)
                {
                    Text = "Lineup " + (i + 1) + ": " + lineup.Sum(proj => proj.fpts).ToString("0.00") + " PTS $"
                        + lineup.Sum(proj => proj.schedule.GetSalaryFloatForSlate(lhq.currentSite, lhq.currentSlate.importId)) + "\n" + string.Join(", ", players)
                });
            }
        }
    }
}
