/*
 * Supplies the rankings tabs from the keys of my_players: one page per key, titled with that key
 * and built as an ExpertRankingsChildFragment given the key and its index. Count, titles and pages
 * all enumerate the same key list, so tab i matches page i while the dictionary is unchanged. A
 * missing manager, object or dictionary yields zero pages.
 */
using System.Linq;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Java.Lang;
using JallaTra.Core.Data;

namespace JallaTra.Android.Classes.Fragments.ExpertRankings
{
    public class ExpertRankingsPagerAdapter : FragmentPagerAdapter
    {
        public ExpertRankingsPagerAdapter(FragmentManager fm) : base(fm)
        {
        }

        public override int Count => LHQManager.Manager?.my_cvr_obj?.my_players != null ? LHQManager.Manager.my_cvr_obj.my_players.Keys.ToList().Count : 0;

        public override Fragment GetItem(int position)
        {
            return ExpertRankingsChildFragment.NewInstance(LHQManager.Manager.my_cvr_obj.my_players.Keys.ToList()[position], position);
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            return LHQManager.Manager?.my_cvr_obj?.my_players != null ? new Java.Lang.String(LHQManager.Manager.my_cvr_obj.my_players.Keys.ToList()[position]) : null;
        }
    }
}
