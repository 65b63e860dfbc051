using Android.Widget;

namespace JallaTra.Android
{
    /// <summary>
    /// Holds one stat cell's views: the frame, the name label and the value label.
    /// </summary>
    public class StatView
    {
        public FrameLayout view { get; set; }
        public TextView name { get; set; }
        public TextView value { get; set; }
    }
}
