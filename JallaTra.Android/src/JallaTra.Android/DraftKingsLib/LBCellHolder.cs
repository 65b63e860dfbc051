/*
 * Binds one projection row of a list: it finds the row's subviews once, attaches lock, exclude and
 * row-tap handlers, and on each bind fills in position, name, matchup, salary and projection text.
 * Per-row flags live in the adapter's isLocked and isExcluded arrays, indexed by listPosition. The
 * chosen players live in the fragment's lockedPlayers and excludedPlayers lists. The handlers and
 * UpdateWithItem both read and write these shared structures. The adapter must set listAdapter and
 * listPosition before UpdateWithItem runs and before any click, because both are used as indexes
 * and targets throughout.
 */
using Android.Content.Res;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using System;
using Square.Picasso;
using Android.Content;
using AndroidX.Core.Content;
using Java.Util;
using Android.Text;
using Android.Graphics.Drawables;
using JallaTra.Core.Models;
using System.Linq;
using AndroidX.Fragment.App;

namespace JallaTra.Android
{
	public class LBCellHolder : BaseModelListCellHolder<ILegacyProjection>
	{
		/// <summary>
		/// The model from the latest non-null bind; the click handlers read it when clicked, so
		/// after reuse they act on the row currently shown.
		/// </summary>
		private ILegacyProjection thisProjection;
		public LBListAdapter listAdapter { get; set; }
		public int listPosition { get; set; }
		private TextView pos { get; set; }
		private TextView name { get; set; }
		private TextView team { get; set; }
		private TextView salary { get; set; }
        private TextView projection { get; set; }
        private TextView lineupNumber { get; set; }
        private LinearLayout vertLayout { get; set; }
        private LinearLayout mainLayout { get; set; }
        private TextView selectPlayer { get; set; }
        private LinearLayout topLayout { get; set; }
        private LinearLayout selectLayout { get; set; }
        private ImageButton lockButton { get; set; }
        private ImageButton excludeButton { get; set; }
        /// <summary>
        /// Local copies of the per-row flags; each handler reloads them from the adapter arrays
        /// before use, so the arrays are the source of truth.
        /// </summary>
        private bool isLocked { get; set; }
        private bool isExcluded { get; set; }
        
		public override void SetSubviewsFromParentView(View parentView)
		{
			base.SetSubviewsFromParentView(parentView);
			pos = (TextView)parentView.FindViewById(Resource.Id.pos);
			name = (TextView)parentView.FindViewById(Resource.Id.name);
			team = (TextView)parentView.FindViewById(Resource.Id.team);
			salary = (TextView)parentView.FindViewById(Resource.Id.salary);
			projection = (TextView)parentView.FindViewById(Resource.Id.projection);
			lineupNumber = (TextView)parentView.FindViewById(Resource.Id.lineup_number);
            vertLayout = (LinearLayout)parentView.FindViewById(Resource.Id.vertLayout);
            selectPlayer = (TextView)parentView.FindViewById(Resource.Id.selectPlayer);
            topLayout = (LinearLayout)parentView.FindViewById(Resource.Id.topLayout);
            selectLayout = (LinearLayout)parentView.FindViewById(Resource.Id.selectLayout);
            lockButton = (ImageButton)parentView.FindViewById(Resource.Id.lockButton);
            excludeButton = (ImageButton)parentView.FindViewById(Resource.Id.excludeButton);
            mainLayout = (LinearLayout)parentView.FindViewById(Resource.Id.mainLayout);

            // Handlers are attached once per holder and read thisProjection and listPosition only
            // at click time, so they follow whatever row the holder is bound to.
            lockButton.Click += delegate
            {
                // When the preferred site's Id is 20, unlocking the only locked player is refused
                // with a dialog and the lock stays in place; the check uses the cached isLocked
                // set by UpdateWithItem or an earlier click.
                if (DataManager.Manager.PreferredSite.Id == 20 && isLocked == true && listAdapter.listActivity.lockedPlayers.Count == 1)
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder(listAdapter.listActivity.Activity);
                    builder.SetTitle("Warning");
                    builder.SetMessage("Can't rebuild without 2 players locked.");
                    builder.SetCancelable(true);
                    builder.SetPositiveButton("OK", delegate
                    {
                        return;
                    });
                    builder.Show();
                    return;
                }

                // Reload the flag for this position; the toggle below flips the icon, the shared
                // lockedPlayers list and the adapter flag together.
                isLocked = listAdapter.isLocked[listPosition];

                if (isLocked == false)
                {
                    lockButton.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.lock_closed_icon));

                    listAdapter.listActivity.lockedPlayers.Add(thisProjection);

                    this.isLocked = true;
                    listAdapter.isLocked[listPosition] = this.isLocked;
                }
                else
                {
                    lockButton.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.lock_icon));

                    //remove item from lockedPlayers - by matching proj ids
                    listAdapter.listActivity.lockedPlayers.Remove(thisProjection);

                    // After removing the instance itself, the first remaining entry with the same
                    // id is also removed, which covers a locked entry that is a different object
                    // with a matching id.
                    var removeProj = listAdapter.listActivity.lockedPlayers.Where(proj2 => proj2.id == this.thisProjection.id).ToList();

                    if (removeProj.Count > 0)
                    {
                        listAdapter.listActivity.lockedPlayers.Remove(removeProj[0]);
                    }

                    this.isLocked = false;
                    listAdapter.isLocked[listPosition] = this.isLocked;
                }
            };

            excludeButton.Click += delegate
            {
                isExcluded = listAdapter.isExcluded[listPosition];

                // Excluding subtracts the player's slate salary from salaryInt, truncating the
                // float with the int cast. Example: cap 50000 and salaryInt 48000, excluding a
                // 6000 player gives 42000, and the label reads $8000 Remaining.
                if (isExcluded == false)
                {
                    //get rid of salary
                    listAdapter.listActivity.salaryInt = listAdapter.listActivity.salaryInt - (int) thisProjection.schedule.GetSalaryFloatForSlate(DataManager.Manager.PreferredSite.Id, DataManager.Manager.currentSlate.importId);
                    var space = '$';
                                        
                    // The cap is looked up in the preferred site's salary_caps by the lower-cased
                    // sport hashtag.
                    long maxCap = 35000;
                    DataManager.Manager.PreferredSite.salary_caps.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out maxCap);

                    //update remaining salary
                    listAdapter.listActivity.salaryRemaining.Text = space.ToString() + (maxCap - listAdapter.listActivity.salaryInt).ToString() + " Remaining";



                    listAdapter.listActivity.excludedPlayers.Add(thisProjection);

                    isExcluded = true;
                    listAdapter.isExcluded[listPosition] = isExcluded;

                    // An excluded row shows selectLayout in place of mainLayout; the other branch
                    // reverses this.
                    selectLayout.SetVisibility(ViewStates.Visible);
                    mainLayout.SetVisibility(ViewStates.Gone);
                }
                else
                {
                    //add salary back
                    listAdapter.listActivity.salaryInt = listAdapter.listActivity.salaryInt + (int) thisProjection.schedule.GetSalaryFloatForSlate(DataManager.Manager.PreferredSite.Id, DataManager.Manager.currentSlate.importId);

                    // Same cap lookup as the exclude branch, so both branches compute the
                    // remaining amount against the same cap.
                    long maxCap = 35000;
                    DataManager.Manager.PreferredSite.salary_caps.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out maxCap);

                    //update remaining salary
                    listAdapter.listActivity.salaryRemaining.Text = '$'.ToString() + (maxCap - listAdapter.listActivity.salaryInt).ToString() + " Remaining";

                    // List.Remove matches by the element's Equals, so this depends on finding the
                    // entry added in the exclude branch.
                    listAdapter.listActivity.excludedPlayers.Remove(thisProjection);

                    isExcluded = false;
                    listAdapter.isExcluded[listPosition] = isExcluded;

                    selectLayout.SetVisibility(ViewStates.Gone);
                    mainLayout.SetVisibility(ViewStates.Visible);
                }
            };

            topLayout.Click += delegate
            {
                isExcluded = listAdapter.isExcluded[listPosition];

                // An excluded row passes null, so goToProjections gets the position without a
                // projection.
                if(isExcluded == true)
                {
                    listAdapter.listActivity.goToProjections(listPosition, null);
                }
                else
                {
                    listAdapter.listActivity.goToProjections(listPosition, thisProjection);
                }
            };

			this.PrepareForReuse();
		}

		public override void UpdateWithItem(ILegacyProjection model)
		{
			base.UpdateWithItem(model);
			// A null model only resets the holder; the adapter arrays and cellArray keep whatever
			// they held for this position.
			if (model != null)
			{
                thisProjection = model;

                // The lineup label is hidden on every bind, although its text is still set below.
                lineupNumber.SetVisibility(ViewStates.Gone);

                // isExcluded, isLocked and cellArray are indexed by listPosition, so every adapter
                // array must be at least as long as the list.
                isExcluded = listAdapter.isExcluded[listPosition];

                if (isExcluded == false)
                {
                    selectLayout.SetVisibility(ViewStates.Gone);
                    mainLayout.SetVisibility(ViewStates.Visible);
                }
                else
                {
                    selectLayout.SetVisibility(ViewStates.Visible);
                    mainLayout.SetVisibility(ViewStates.Gone);
                }


                // Lock state is rebuilt on every bind by matching ids in lockedPlayers, so the
                // isLocked entry follows the shared list rather than any earlier value at this
                // position.
                var singleElementInList = listAdapter.listActivity.lockedPlayers.Where(proj2 => proj2.id == this.thisProjection.id).ToList();

                if(singleElementInList.Count > 0)
                {
                    listAdapter.isLocked[listPosition] = true;
                }
                else
                {
                    listAdapter.isLocked[listPosition] = false;
                }

                isLocked = listAdapter.isLocked[listPosition];

                if (isLocked == true)
                {
                    lockButton.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.lock_closed_icon));
                }
                else
                {
                    lockButton.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.lock_icon));
                }

                // Rows are grouped in blocks of lineupCount; for example, lineupCount 9 and
                // position 10 give 10/9+1, which is lineup 2. lineupCount must be non-zero.
                int lineupRepeating = (listPosition / listAdapter.lineupCount) + 1;
                lineupNumber.Text = "Lineup " + lineupRepeating.ToString();

                var vertLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                var mainLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                var hiddenLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                var lockParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);

                int width = Application.Context.Resources.DisplayMetrics.WidthPixels;

                var density = Application.Context.Resources.DisplayMetrics.Density;
                // 60dp is converted to pixels and rounded by adding 0.5 before truncation; at
                // density 2.0 this gives 120px.
                int height = (int)(60 * density + 0.5f);

                // The text column takes the screen width minus 115dp, for example 1080 - 230 =
                // 850px at density 2.0. selectLayout gets the full screen width.
                vertLayoutParams.Width = width - (int)(115 * density + 0.5f);

                vertLayoutParams.Height = height;
                vertLayoutParams.Gravity = GravityFlags.CenterVertical;

                mainLayoutParams.Gravity = GravityFlags.CenterVertical;
                hiddenLayoutParams.Gravity = GravityFlags.CenterVertical;
                lockParams.Gravity = GravityFlags.CenterVertical;

                hiddenLayoutParams.Width = width;
                hiddenLayoutParams.Height = height;

                vertLayout.LayoutParameters = vertLayoutParams;
                selectLayout.LayoutParameters = hiddenLayoutParams;


                // Positions longer than two characters are cut to their first two, so FLEX shows
                // as FL; shorter ones are shown whole.
                if (listAdapter.posList[listPosition].Length > 2)
                {
                    pos.Text = listAdapter.posList[listPosition].ElementAt(0).ToString() + listAdapter.posList[listPosition].ElementAt(1).ToString();
                }
                else
                {
                    pos.Text = listAdapter.posList[listPosition];
                }

                // First initial plus last name; first_name must be non-empty or ElementAt(0)
                // throws.
                name.Text = model.player.first_name.ElementAt(0).ToString() + " " + model.player.last_name;

                string projText = model.getProjection(DataManager.Manager.PreferredSite.Id).ToString();
                projection.Text = "Proj " + projText;

                var team_away = model.schedule.team_away;
                var team_home = model.schedule.team_home;
                var myTeamId = Convert.ToInt64(model.player.team_id);
                string myTeamHashtag = "";
                string opponentHashtag = "";
                string summary = "";

                // The player's team is written first: a home player gives HOME vs AWAY, and any
                // other player gives AWAY @ HOME, using team hashtags.
                if (myTeamId == team_home.id)
                {
                    summary = " vs ";
                    myTeamHashtag = team_away.hashtag;
                    opponentHashtag = team_home.hashtag;
                }
                else
                {
                    summary = " @ ";
                    myTeamHashtag = team_home.hashtag;
                    opponentHashtag = team_away.hashtag;
                }

                team.Text = opponentHashtag + summary + myTeamHashtag;
                salary.Text = model.schedule.GetArcadeSalary(DataManager.Manager.PreferredSite.Id, DataManager.Manager.currentSlate.importId);

                //add cell to the array
                listAdapter.cellArray[listPosition] = this;
            }
			else
			{
				this.PrepareForReuse();
			}
		}

		/// <summary>
		/// Places the view at the rect's left/top and sets its minimum size from the rect. Each
		/// edge is cast to int before subtracting, so Left 10.7 and Right 50.2 give a width of 40.
		/// </summary>
		public void setPosition(View myView, RectF myPosition)
		{
			myView.SetX(myPosition.Left);
			myView.SetY(myPosition.Top);
			myView.SetMinimumWidth((int)myPosition.Right - (int)myPosition.Left);
			myView.SetMinimumHeight((int)myPosition.Bottom - (int)myPosition.Top);
		}

		/// <summary>
		/// Defers to the base reset only; no subview is cleared here, so the fields keep their last
		/// bound values until the next UpdateWithItem.
		/// </summary>
		public override void PrepareForReuse()
		{
			base.PrepareForReuse();
		}
	}
}
