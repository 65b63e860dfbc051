/*
 * Pages the player pool into two tabs, the players who fit the selected position and the excluded
 * players. Both list fragments are made once in the constructor, and the same instances are handed
 * back every time a page is asked for.
 */
using AndroidX.Fragment.App;

namespace JallaTra.Android
{
    public class LHQPlayerPoolViewPagerAdapter : FragmentPagerAdapter
    {
        public LHQPlayerPoolListFragment playersFragment;
        public LHQPlayerPoolListFragment excludedPlayersFragment;

        /// <summary>
        /// Shows all positions, and picks do not close the screen.
        /// </summary>
        public LHQPlayerPoolViewPagerAdapter(FragmentManager fm) : this(fm, null, false)
        {
        }

        public LHQPlayerPoolViewPagerAdapter(FragmentManager fm, string selectedPositionValue, bool comingFromLineup) : base(fm)
        {
            playersFragment = new LHQPlayerPoolListFragment(selectedPositionValue, false, comingFromLineup);
            // The excluded page gets no position, because its list ignores the slot filter.
            excludedPlayersFragment = new LHQPlayerPoolListFragment(null, true, comingFromLineup);
        }

        public override int Count => 2;

        public override Fragment GetItem(int position)
        {
            // Any position other than 0 gets the excluded page.
            return position == 0 ? playersFragment : excludedPlayersFragment;
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(position == 0 ? "PLAYERS" : "EXCLUDED");
        }
    }
}
