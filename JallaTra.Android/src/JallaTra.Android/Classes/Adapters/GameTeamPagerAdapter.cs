/*
 * Serves a fixed list of team fragments, one page per fragment in list order. Each page title is
 * the team's hashtag followed by "Lineup".
 */
using System.Collections.Generic;
using Android.Runtime;
using Java.Lang;
using AndroidX.Fragment.App;

namespace JallaTra.Android
{
    public class GameTeamPagerAdapter : FragmentPagerAdapter
    {
        private IList<GameTeamFragment> Fragments;

        public GameTeamPagerAdapter(FragmentManager fm, IList<GameTeamFragment> fragments) : base(fm)
        {
            this.Fragments = fragments;
        }

        public override int Count
        {
            get { return this.Fragments.Count; }
        }

        public override Fragment GetItem(int position)
        {
            return this.Fragments?[position];
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            // A null anywhere along the chain gives an empty hashtag, so the title becomes "
            // Lineup".
            return new String($"{this.Fragments?[position]?.GameTeam?.Team?.Hashtag} Lineup");
        }
    }
}
