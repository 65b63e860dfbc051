/*
 * Base detail activity that sets its content view from the layout id each subclass gives.
 */
using Android.OS;
using AndroidX.AppCompat.App;

namespace JallaTra.Android
{
	public abstract class BaseModelDetailActivity<T> : AppCompatActivity
	{
		public abstract int ContentViewResourceId { get; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(ContentViewResourceId);
		}
	}
}
