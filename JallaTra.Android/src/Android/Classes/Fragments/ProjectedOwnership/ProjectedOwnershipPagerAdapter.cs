/*
 * Creates one ProjectedOwnershipChildFragment per position tab and uses the position code as the
 * tab title. The constructor picks the position list once from
 * DataManager.Manager.PreferredSport.Id. Ids 1, 2, 3, 4 and 6 each have a set of positions; any
 * other id leaves the list empty, so Count is 0 and no pages appear.
 */
using System.Collections.Generic;
using AndroidX.Fragment.App;
using JallaTra.Core.Data;

namespace JallaTra.Android.Classes.Fragments.ProjectedOwnership;

public class ProjectedOwnershipPagerAdapter : FragmentPagerAdapter
{
    private List<string> positions = new List<string>();

    public ProjectedOwnershipPagerAdapter(FragmentManager fm) : base(fm)
    {
        long sportId = DataManager.Manager.PreferredSport.Id;

        switch (sportId)
        {
            case 1:
                positions = new List<string> { "QB", "RB", "WR", "TE", "K", "D" };
                break;
            case 2:
                positions = new List<string>
                {
                    "P", "C", "1B", "2B", "3B", "SS", "OF",
                };
                break;
            case 3:
                positions = new List<string>
                {
                    "PG", "SG", "SF", "PF", "C",
                };
                break;
            case 4:
                positions = new List<string> { "G", "W", "D", "C" };
                break;
            case 6:
                positions = new List<string> { "G" };
                break;
        }
    }
    
    /// <summary>
    /// ViewPager uses this count as the bound for the indexes it passes to GetItem and
    /// GetPageTitleFormatted.
    /// </summary>
    public override int Count => positions?.Count ?? 0;

    public override Fragment GetItem(int position)
    {
        return ProjectedOwnershipChildFragment.NewInstance(positions[position]);
    }

    public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
    {
        if (positions == null)
        {
            return null;
        }
        else
        {
            return new Java.Lang.String(positions[position]);
        }
    }
}
