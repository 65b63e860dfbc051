/*
 * Cell holder whose parent view is itself the CheckBox. It re-raises the box's CheckedChange
 * events with the holder as the sender.
 */
using System;
using Android.Views;
using Android.Widget;

namespace JallaTra.Android
{
	public class CheckBoxListCellHolder<T> : BaseListCellHolder<T>
	{
		public CheckBox CheckBoxView { get; set; }

		public event EventHandler<CompoundButton.CheckedChangeEventArgs> CheckedChange;

		public override void SetSubviewsFromParentView(View parentView)
		{
			base.SetSubviewsFromParentView(parentView);
			// The parent view must be a CheckBox; for any other view the cast gives null and the
			// next line throws.
			CheckBoxView = parentView as CheckBox;
			CheckBoxView.CheckedChange += (sender, e) => CheckedChange?.Invoke(this, e);
		}

		public void RemoveAllEventHandlers()
		{
			// Drops only the holder's own subscribers; the forwarding handler on CheckBoxView
			// stays attached and then invokes nothing.
			CheckedChange = null;
		}
	}
}
