/*
 * Names four premium statistics, from projected points to CVR.
 */
namespace JallaTra.Android.Classes.Fragments.Premium {
    public enum PremiumStat {
        PROJECTED_POINTS,
        OWNERSHIP,
        SMASH,
        CVR
    }
}
