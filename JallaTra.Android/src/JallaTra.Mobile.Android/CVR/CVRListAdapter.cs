/*
 * Adapter for ranking rows. ConfigureCell gives each CVRCellHolder a reference back to this
 * adapter and its row position before passing it to the base ConfigureCell, so both fields are
 * current for the model that cell is about to show.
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
using JallaTra.Android.Classes.Fragments.CVR;
using Android.Webkit;
using Java.Lang;
using static Android.Content.PM.ActivityInfo;

namespace JallaTra.Android
{
	public class CVRListAdapter : BaseModelListAdapter<Rankings, CVRCellHolder>
	{
		public CVRListFragment listActivity; 
		public Activity activity { get; set; }

		public CVRCellHolder[] cellArray = new CVRCellHolder[0];

		public List<Bitmap> imageList = new List<Bitmap>();

		public CVRListAdapter(Context context, int resource) : base(context, resource)
		{
		}

		public void PopulateFromProjections()
		{
		}

		public override void ConfigureCell(CVRCellHolder cell, Rankings model, int position)
		{
			cell.listAdapter = this;
			cell.listPosition = position;
			base.ConfigureCell(cell, model, position);
		}
	}
}
