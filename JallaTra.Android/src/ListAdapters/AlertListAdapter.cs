/*
 * Adapter for the alert list that also drives paging: after the base ConfigureCell binds a cell,
 * binding the last row of a list holding at least 20 items calls getMoreAlerts on the owning
 * AlertListFragment.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.OS;
using Android.Util;
using System.Security.Cryptography;
using JallaTra.Core.Models;
using Android.Webkit;
using Java.Lang;
using static Android.Content.PM.ActivityInfo;

namespace JallaTra.Android
{
	public class AlertListAdapter : BaseModelListAdapter<IResult, AlertCellHolder>
	{
		public Activity activity { get; set; }

		public AlertListFragment listActivity;
		public List<AlertCellHolder> cellList = new List<AlertCellHolder>();
		public List<bool> cellLoaded = new List<bool>();

		public List<Bitmap> imageList = new List<Bitmap>();

		public AlertListAdapter(Context context, int resource) : base(context, resource)
		{
		}

		public void PopulateFromProjections()
		{
		}
			
		public override void ConfigureCell(AlertCellHolder cell, IResult model, int position)
		{
			cell.listAdapter = this;
			cell.listPosition = position;
			base.ConfigureCell(cell, model, position);

			// With 20 items, binding position 19 asks for the next page, while a list of 15 never
			// pages; listActivity has to be set by then, which GetAlertItems does before each
			// update.
			if (ModelObjects != null && ModelObjects.Count > 19 && position == ModelObjects.Count - 1)
			{
				listActivity.getMoreAlerts();
			}
		}
	}
}
