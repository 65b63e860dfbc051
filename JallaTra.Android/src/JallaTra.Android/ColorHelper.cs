/*
 * Resolves a color resource id to a Color through the given context's resources.
 */
using Android.Content;
using Android.Graphics;

namespace JallaTra.Android
{
    public static class ColorHelper
    {
        public static Color GetColor(Context context, int colorResId)
        {
            return context.Resources.GetColor(colorResId);
        }
    }
}
