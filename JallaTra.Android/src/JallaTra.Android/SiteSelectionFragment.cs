/*
 * Adds one options menu item per site in DataManager.Manager.Sites, using each site's id as the
 * item id. Picking one stores it as DataManager.Manager.PreferredSite and then raises SiteSelected
 * with it.
 */
using Android.OS;
using Android.Views;
using JallaTra.Core.Models;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android
{
    // The site choice in the options menu of a screen whose numbers depend on the fantasy site (salaries, ownership).
    public class SiteSelectionFragment : Fragment
    {
        public event SiteSelected SiteSelected;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this the host never calls OnCreateOptionsMenu and no site items appear.
            HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            foreach (ISite site in DataManager.Manager.Sites)
            {
                // The item id is the site id, so OnOptionsItemSelected can find the site again
                // through GetSite.
                menu.Add(0, (int)site.Id, 0, site.Name);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var site = DataManager.Manager.GetSite(item.ItemId);
            // Items that GetSite cannot match belong to other menus and go to the base handler.
            if (site == null)
            {
                return base.OnOptionsItemSelected(item);
            }
            DataManager.Manager.PreferredSite = site;
            SiteSelected?.Invoke(site);
            return true;
        }
    }
}
