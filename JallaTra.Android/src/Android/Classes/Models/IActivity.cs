/*
 * Contract for activities that give their layout resource id and set up their views.
 */
using Android.Content;

namespace JallaTra.Android
{
    public interface IActivity
    {
        void ConfigureView();
        int ContentViewResourceId { get; }
    }
}
