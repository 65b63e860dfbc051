/*
 * Post kinds, each pinned to a fixed number, so int casts map onto these members.
 */
namespace JallaTra.Android
{
    public enum PostType
    {
        standard = 3,
        quick = 20,
        short_form = 12,
        poll = 18,
        video = 15
    }
}
