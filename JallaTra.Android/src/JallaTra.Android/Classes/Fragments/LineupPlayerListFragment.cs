/*
 * Lists lineup players; tapping a row opens that player's profile page in an in-app web view. The
 * parent team fragment pushes the data into the adapter, so UpdateData has nothing to fetch.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class LineupPlayerListFragment : BaseModelListFragment<ILineupPlayer, LineupPlayerCellHolder, LineupPlayerListAdapter>
    {
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // Rows with an id of zero or less are ignored.
            if (id > 0)
            {
                base.OnListItemClick(l, v, position, id);

                var lineupPlayer = this.ListAdapter.GetModelObject(position);

                var player_path = this.Activity?.ApplicationContext?.Resources?.GetString(Resource.String.player_path);
                var player_user_path = this.Activity?.ApplicationContext?.Resources?.GetString(Resource.String.player_user_path);
                // The URL joins the two string resources and the player's profile slug with
                // slashes; a missing player gives an empty slug.
                var player_url = $"{player_path}/{player_user_path}/{lineupPlayer?.Player?.ProfileSlug}";

                if (player_url != null)
                {
                    this.StartWebViewActivity(player_url);
                }
            }
        }

        private void StartWebViewActivity(string url)
        {
            var intent = new Intent(this.Activity, typeof(WebViewActivity));
            intent.PutExtra(JallaTra.Android.Constants.DataKeys.Intent.WebView.Url, url);
            this.StartActivity(intent);
        }

        public override int ContentViewResourceId => Resource.Layout.fragment_lineup_player_list;

        public override int CellResourceId => Resource.Layout.cell_lineup_player;

        /// <summary>
        /// Returns an already completed task, because the lineup arrives through the adapter rather
        /// than from a fetch.
        /// </summary>
        public override Task UpdateData()
        {
            return Task.FromResult<bool>(true);
        }
    }
}
