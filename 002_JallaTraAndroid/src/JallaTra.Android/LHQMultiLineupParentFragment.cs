using Android.OS;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android
{
    // Named by LHQUserLineupFragment for the multi-lineup builder, which the start page does not offer (single lineups only).
    public class LHQMultiLineupParentFragment : Fragment
    {
        public static LHQMultiLineupParentFragment NewInstance(Bundle args)
        {
            return new LHQMultiLineupParentFragment { Arguments = args };
        }
    }
}
