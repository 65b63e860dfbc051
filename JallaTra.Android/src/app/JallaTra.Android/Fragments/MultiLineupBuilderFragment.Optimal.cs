/*
 * Gets the optimal lineup text through PlayerProjectionsListFragment.PostOptimal into
 * optimalLineupString.
 */
namespace JallaTra.Android
{
    public partial class MultiLineupBuilderFragment
    {
        private void getOptimalLineup(string str)
        {
            optimalLineupString = PlayerProjectionsListFragment.PostOptimal(str);
        }
    }
}
