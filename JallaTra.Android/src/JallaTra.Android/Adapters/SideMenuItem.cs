/*
 * Describes one side-menu entry and holds a factory that builds its fragment on demand.
 */
using AndroidX.Fragment.App;
using System;

namespace JallaTra.Android
{
	public class SideMenuItem
	{
		public SideMenuItem(long id, string title, int imageResourceId, string actionBarTitle, Func<Fragment> getFragment)
		{
			Id = id;
			Title = title;
			ImageResourceId = imageResourceId;
			// A null action bar title falls back to the menu title.
			ActionBarTitle = actionBarTitle ?? title;
			GetFragment = getFragment;
		}

		public long Id { get; }
		public string Title { get; }
		public int ImageResourceId { get; }
		public string ActionBarTitle { get; }
		public Func<Fragment> GetFragment { get; }
	}
}
