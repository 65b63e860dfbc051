/*
 * Places a sport spinner in the options menu and turns each spinner selection into a
 * preferred-sport change plus a SportSelected event for the host. The adapter is created when the
 * fragment attaches, and the spinner is wired up when the menu is built. A selection flows from
 * OnItemSelected through the adapter lookup to OnSportSelected, which writes DataManager before
 * notifying subscribers.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;
using AndroidX.Core.View;
using AndroidX.Fragment.App;

namespace JallaTra.Android
{
	public class SportSelectionFragment : Fragment, AdapterView.IOnItemSelectedListener
	{
		public event SportSelected SportSelected;

		private Spinner SportSpinner;
		private SportListAdapter SportListAdapter;

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override void OnAttach (Context context)
		{
			base.OnAttach(context);
			SportListAdapter = new SportListAdapter (Activity, Resource.Layout.sport_spinner_item);
			// Menu participation is switched on when the fragment attaches and off in OnDetach, so
			// the spinner appears only while the fragment is attached.
			base.HasOptionsMenu = true;
		}

		public override void OnDetach ()
		{
			base.HasOptionsMenu = false;
			base.OnDetach ();
		}

		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu (menu, inflater);
			inflater.Inflate (Resource.Menu.main, menu);

			var actionView = menu.FindItem (Resource.Id.action_sport_selection);

			SportSpinner = (Spinner)MenuItemCompat.GetActionView (actionView);

            if (SportSpinner != null)
			{
                SportSpinner.OnItemSelectedListener = (AdapterView.IOnItemSelectedListener)this;
                SportSpinner.Adapter = SportListAdapter;
                // The spinner starts at DataManager's CurrentPlayerSportPosition. The null check
                // covers a menu item whose action view is not a Spinner.
                SportSpinner.SetSelection(DataManager.Manager.CurrentPlayerSportPosition);
            }
		}

		public void OnItemSelected (AdapterView parent, View view, int position, long id)
		{
			ISport sport = SportListAdapter.GetModelObject(position);
			OnSportSelected(sport);
		}

		public void OnNothingSelected (AdapterView parent)
		{}

		private void OnSportSelected (ISport sport)
		{
			// The preferred sport is stored before subscribers run, so handlers that read
			// DataManager already see the new value.
			if (DataManager.Manager != null)
			{
				DataManager.Manager.PreferredSport = sport;
			}

			if (SportSelected != null)
			{
				this.SportSelected(sport);
			}
		}
	}
}
