/*
 * Creates a PlayerProjectionsFragment for one sport, storing the sport id in its Arguments under
 * SPORT_KEY so it survives the fragment being recreated.
 */
using Android.OS;

namespace JallaTra.Android.Classes.Fragments.PlayerProjections
{
    public partial class PlayerProjectionsFragment
    {
        public static PlayerProjectionsFragment NewInstance(long sportId)
        {
            var fragment = new PlayerProjectionsFragment();
            Bundle args = new Bundle();
            args.PutLong(SPORT_KEY, sportId);
            fragment.Arguments = args;
            return fragment;
        }
    }
}
