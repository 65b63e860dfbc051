/*
 * Base ListFragment that creates its adapter by reflection in OnCreate and, unless turned off,
 * wraps the content layout in a SwipeRefreshLayout. UpdateData runs after the view is created and
 * on each pull to refresh. The spinner stops once that data update ends.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Refresh = AndroidX.SwipeRefreshLayout.Widget;

namespace JallaTra.Android
{
	public abstract class BaseListFragment<T, TCellHolder, TAdapter> : ListFragment
		where TCellHolder : BaseListCellHolder<T>, new()
		where TAdapter : BaseListAdapter<T, TCellHolder>
	{
		public abstract int ContentViewResourceId { get; }

		public abstract int CellResourceId { get; }

		public virtual bool RefreshEnabled => true;

		public virtual bool UpdateOnViewCreated => true;

		public Refresh.SwipeRefreshLayout Refresher { get; private set; }

		public new TAdapter ListAdapter
		{
			get { return base.ListAdapter as TAdapter; }
			set { base.ListAdapter = value; }
		}

		public abstract Task UpdateData();

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// TAdapter must have a public constructor taking a Context and an int; without one
			// Activator.CreateInstance throws.
			ListAdapter = (TAdapter)System.Activator.CreateInstance(typeof(TAdapter), Activity, CellResourceId);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var contentView = inflater.Inflate(ContentViewResourceId, container, false);
			if (!RefreshEnabled)
				return contentView;

			Refresher = new Refresh.SwipeRefreshLayout(inflater.Context);
			Refresher.AddView(contentView);
			Refresher.Refresh += async (sender, e) =>
			{
				await UpdateData();
				// Set only after UpdateData has finished, so the spinner stays up during the whole
				// update.
				Refresher.Refreshing = false;
			};
			return Refresher;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			// When refresh is off, or a subclass returned a different root view, Refresher is
			// cleared so it never points to a view that is not shown.
			if (Refresher != view)
				Refresher = null;
			if (UpdateOnViewCreated)
				UpdateData();
		}

		public override void OnResume()
		{
			base.OnResume();
		}
	}
}
