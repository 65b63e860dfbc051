/*
 * An empty class whose only member is a parameterless constructor that does nothing.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace JallaTra.Android
{
    public class SingleSportGameListFragment
    {
        public SingleSportGameListFragment()
        {
        }

        
    }
}
