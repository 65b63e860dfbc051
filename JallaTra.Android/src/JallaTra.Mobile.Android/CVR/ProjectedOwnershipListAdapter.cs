/*
 * Adapter for projected-ownership rows, typed on ILegacyProjection and
 * ProjectedOwnershipCellHolder. ConfigureCell stamps each holder with this adapter and the row
 * position before passing it to the base ConfigureCell, so the holder can reach its adapter and
 * knows its index whenever it is bound.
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
using JallaTra.Android.Classes.Fragments.ProjectedOwnership;
using Android.Webkit;
using Java.Lang;
using static Android.Content.PM.ActivityInfo;

namespace JallaTra.Android
{
	public class ProjectedOwnershipListAdapter : BaseModelListAdapter<ILegacyProjection, ProjectedOwnershipCellHolder>
	{
		public ProjectedOwnershipListFragment listActivity;
		public Activity activity { get; set; }

		public List<Bitmap> imageList = new List<Bitmap>();

		public ProjectedOwnershipListAdapter(Context context, int resource) : base(context, resource)
		{
		}

		public void PopulateFromProjections()
		{
		}

		public override void ConfigureCell(ProjectedOwnershipCellHolder cell, ILegacyProjection model, int position)
		{
			cell.listAdapter = this;
			cell.listPosition = position;
			base.ConfigureCell(cell, model, position);
		}
	}
}
