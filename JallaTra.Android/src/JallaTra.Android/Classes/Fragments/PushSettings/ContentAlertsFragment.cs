/*
 * Lists push-notification offers for the chosen sport, grouped by day. OnViewCreated starts a
 * fetch of the offers note through DataManager's CVRClient, adds one text button per sport with a
 * nonzero Id, and sets up a vertical RecyclerView whose adapter receives the offersList field.
 * When the fetch ends, getContentData filters the messages, and SetupSport flattens them into day
 * header rows, each followed by copies of its messages, then hands them to the adapter. Clicking a
 * sport button makes that sport preferred and fetches again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Generic;
using static Android.Views.View;
using Orientation = Android.Widget.Orientation;

namespace JallaTra.Android.Classes.Fragments.PushSettings
{
	public class ContentAlertsFragment : AndroidX.Fragment.App.Fragment
	{
		/// <summary>
		/// This order sets the order of the day groups; each name is matched case-insensitively as
		/// a substring of an offer's tags.
		/// </summary>
		private readonly String[] weekDays = { "Today", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
		private readonly List<Button> sportButtons = new List<Button>();
		private RecyclerView recyclerView;
		private ContentAlertsRecyclerViewAdapter adapter;
		private RecyclerView.LayoutManager layoutManager;
		private readonly List<ContentListItem> offersList = new List<ContentListItem>();
		private readonly Dictionary<PushDayList, List<OfferMessage>> offersDictionary = new Dictionary<PushDayList, List<OfferMessage>>();
		private PushOffersObject pushOffers;
		private readonly List<List<OfferMessage>> offers = new List<List<OfferMessage>>();
		/// <summary>
		/// Index into DataManager.Sports of the selected sport; SetupSport uses it to pick a list
		/// from offers and to colour the buttons.
		/// </summary>
		private int sportTag;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.fragment_content_alerts, container, false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			getContentData();

			LinearLayout headerLayout = view.FindViewById<LinearLayout>(Resource.Id.content_alerts_sports_button_holder);
			// Each added button weighs 1. For example, with five sports of which one has Id 0,
			// four buttons share a weight sum of 4.
			headerLayout.WeightSum = DataManager.Manager.Sports.Count - 1;
			LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Weight = 1f };
			for (var i = 0; i < DataManager.Manager.Sports.Count; i++)
			{
				Sport sport = (Sport)DataManager.Manager.Sports[i];
				var button = new Button(Activity)
				{
					LayoutParameters = lp,
					Text = sport.Hashtag,
					Ellipsize = TextUtils.TruncateAt.End
				};

				if (sport.Id == DataManager.Manager.PreferredSport.Id)
				{
					button.SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.rgSelectedTextColor));
					sportTag = i;
				}
				else
				{
					button.SetTextColor(Color.White);
				}
				// The index is stored on the button so the click handler can restore sportTag from
				// it.
				button.Tag = i;
				button.SetBackgroundColor(Color.Transparent);

				if (sport.Id != 0)
				{
					headerLayout.AddView(button);
					sportButtons.Add(button);
					button.Click += (object sender, EventArgs args) =>
					{
						DataManager.Manager.PreferredSport = sport;
						Log.Debug(this.Class.SimpleName, "preferred sport: " + sport.Hashtag);

						sportTag = (int)button.Tag;
						getContentData();
					};
				}
			}

			recyclerView = view.FindViewById<RecyclerView>(Resource.Id.content_alerts_recycler_view);
			adapter = new ContentAlertsRecyclerViewAdapter(offersList, Activity);
			layoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
			recyclerView.SetAdapter(adapter);
			recyclerView.SetLayoutManager(layoutManager);
			DividerItemDecoration dividerItemDecoration = new DividerItemDecoration(Activity, LinearLayoutManager.Vertical);
			recyclerView.AddItemDecoration(dividerItemDecoration);

		}

		/// <summary>
		/// The IsAdded check stops work once the fragment is detached, since later steps use
		/// Activity. All three collections are cleared before refilling, so a repeat fetch does not
		/// stack old rows.
		/// </summary>
		private async void getContentData()
		{

			var result = await GetPushOffers();
			if (!IsAdded)
				return;

			this.offers.Clear();
			this.offersDictionary.Clear();
			this.offersList.Clear();

			pushOffers = result;

			var preferredHashTag = DataManager.Manager.PreferredSport.Hashtag.ToLower();

			// One list is added per entry in Sports, holding messages whose tags contain the
			// preferred sport's hashtag and whose arn is non-empty. When the fetch returned null
			// nothing is added, so offers stays empty.
			foreach (var sport in DataManager.Manager.Sports)
			{
				if (this.pushOffers != null)
				{
					var offers = this.pushOffers.message.Where(arg => arg.tags.ToLower().Contains(preferredHashTag) && (arg.arn != null && !arg.arn.Equals(""))).ToList();
					this.offers.Add(offers);
				}
			}

			SetupSport(sportTag);
		}

		private void SetupSport(int tag)
		{

			Log.Debug(this.Class.SimpleName, "Tag: " + tag.ToString());
			setSportButtonColor(tag);
			var offersList = new List<PushDayList>();

			// Guards the index; with nothing loaded the list stays empty, but the adapter is still
			// updated, which clears old rows.
			if (offers.Count > tag)
			{

				foreach (String day in weekDays)
				{
					// For example, an offer tagged "nba,monday,today" lands under both Today and
					// Monday.
					var offersForDay = offers[tag].Where(arg => arg.tags.ToLower().Contains(day.ToLower())).ToList();

					if (offersForDay.Count > 0)
					{
						Log.Debug(this.Class.SimpleName, day + ": " + offersForDay.Count.ToString());
						var dayList = new PushDayList() { name = day, list = offersForDay };
						offersList.Add(dayList);
						offersDictionary.Add(dayList, dayList.list);
					}
				}

				Log.Debug(this.Class.SimpleName, "Attempting to populate dictionary.");
				// Headers are fresh PushDayList objects and messages are field-by-field copies, so
				// the rows given to the adapter are separate from the objects kept in offers and
				// offersDictionary.
				foreach (PushDayList offerListObj in offersDictionary.Keys.Select(days => new PushDayList() { list = days.list, name = days.name }))
				{
					Log.Debug(this.Class.SimpleName, "CatergoryItem: " + offerListObj.name);
					this.offersList.Add(offerListObj);

					foreach (OfferMessage message in offerListObj.list.Select(message => new OfferMessage()
					{
						arn = message.arn, description = message.description, icon = message.icon,
						live = message.live, live_original = message.live_original, name = message.name,
						lhq = message.lhq, route = message.route, tags = message.tags
					}))
					{
						Log.Debug(this.Class.SimpleName, "offerMessage: " + message.name);
						this.offersList.Add(message);
					}
				}
			}

			// The adapter is still null if the fetch completes before OnViewCreated has built it.
			if (adapter != null)
			{
				adapter.updateData(this.offersList);
				Log.Debug(this.Class.SimpleName, "updating adapter data");

			}
		}

		private void setSportButtonColor(int tag)
		{
			Log.Debug(this.Class.SimpleName, "Tag: " + tag.ToString());
			Activity.RunOnUiThread(() =>
			{
				for (var i = 0; i < sportButtons.Count; i++)
				{
					sportButtons[i].SetTextColor(i == tag ? ColorHelper.GetColor(Activity, Resource.Color.rgSelectedTextColor) : Color.White);
				}
			});
			Log.Debug(this.Class.SimpleName, "myOffers count: " + offers.Count.ToString());
		}

		public override void OnResume()
		{
			base.OnResume();
			EventLogger.Logger.setCurrentScreen(Activity, this.Class.SimpleName);
		}

		/// <summary>
		/// Unwraps the body from the JSON response, and a null response gives null. A failed
		/// request makes task.Result throw, and that exception surfaces at the await in
		/// getContentData.
		/// </summary>
		private Task<PushOffersObject> GetPushOffers()
		{
			var httpRequest = new HttpRequest("rical-data/json-notes/jallatra.com/note_offers_all.json");
			return DataManager.Manager.CVRClient.GetAsync<JsonResponse<PushOffersObject>>(httpRequest)
			  .ContinueWith(task => task?.Result?.ResponseBody);
		}
	}
}
