/*
 * Sport ids 1, 2 and 3 as compile-time constants, copied into callers when they are compiled.
 */
namespace JallaTra.Core.Utils
{
    public static class CahceUtils
    {
        public static class IDS
        {
            public const int SPORTID_NFL = 1;
            public const int SPORTID_MLB = 2;
            public const int SPORTID_NBA = 3;
        }
    }
}
