/*
 * Lets the user pick one item of a fixed list from a spinner placed in the options menu, and
 * raises GenericSelected with the picked item. Attaching turns the fragment's options menu on;
 * menu creation then inflates the main menu, takes the action view of the menu's last item as the
 * spinner, and gives it an adapter that reads straight from the fragment's Objects list. A picked
 * position maps back to the same list, so the adapter and the event always agree on which item a
 * row is.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using AndroidX.Fragment.App;

namespace JallaTra.Android
{
	public class GenericSelectionFragment : Fragment, AdapterView.IOnItemSelectedListener
	{
		/// <summary>
		/// Raised with the picked object; with no subscriber a pick does nothing.
		/// </summary>
		public event GenericSelected GenericSelected;

		private readonly IList<IStringObject> Objects;
		private readonly int CellResourceId;
		private readonly int TitleResourceId;
		private Spinner GenericSpinner;

		public GenericSelectionFragment(IList<IStringObject> objects, int cellResourceId, int titleResourceId)
		{
			Objects = objects;
			CellResourceId = cellResourceId;
			TitleResourceId = titleResourceId;
		}

		public override void OnAttach(Context context)
		{
			base.OnAttach(context);
			// Without this the framework would not call OnCreateOptionsMenu, and the spinner would
			// never be created.
			base.HasOptionsMenu = true;
		}

		public override void OnDetach()
		{
			// Turned off before detaching so this fragment stops adding its menu once it leaves
			// its activity.
			base.HasOptionsMenu = false;
			base.OnDetach();
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);
			inflater.Inflate(Resource.Menu.main, menu);

			// the item just inflated (another selection fragment may have added the same menu before)
			GenericSpinner = (Spinner)MenuItemCompat.GetActionView(menu.GetItem(menu.Size() - 1));

			// If the last menu item has no action view, no listener or adapter is set and no
			// GenericSelected event is ever raised.
			if (GenericSpinner != null)
			{
				GenericSpinner.OnItemSelectedListener = this;
				GenericSpinner.Adapter = new GenericListAdapter(this);
			}
		}

		public void OnItemSelected(AdapterView parent, View view, int position, long id)
		{
			// The adapter serves Objects in the same order, so the spinner's position indexes the
			// list directly.
			GenericSelected?.Invoke(Objects[position]);
		}

		public void OnNothingSelected(AdapterView parent)
		{}

		private class GenericListAdapter : BaseAdapter<IStringObject>
		{
			private readonly GenericSelectionFragment Fragment;

			public GenericListAdapter(GenericSelectionFragment fragment)
			{
				Fragment = fragment;
			}

			/// <summary>
			/// Reads the fragment's list each time, so the adapter keeps no copy of its own.
			/// </summary>
			public override IStringObject this[int position] => Fragment.Objects[position];

			public override int Count => Fragment.Objects.Count;

			public override long GetItemId(int position) => position;

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				// A recycled row is reused as it is; a new one is inflated without being attached
				// to the parent, which the spinner attaches itself.
				var view = convertView ?? LayoutInflater.From(Fragment.Activity).Inflate(Fragment.CellResourceId, parent, false);
				// Only the object's name is shown, in the text view named by TitleResourceId
				// inside the cell layout.
				view.FindViewById<TextView>(Fragment.TitleResourceId).Text = this[position].name;
				return view;
			}
		}
	}
}
