namespace JallaTra.Android
{
    // The player pool, under the name LHQUserLineupFragment's up arrow gives it (its variable is playerPoolFrag).
    public class LHQFilterFragment : LHQPlayerPoolParentFragment
    {
    }
}
