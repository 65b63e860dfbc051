/*
 * Shows player rankings grouped by position for one of three tiers, either as an average over all
 * experts or as one chosen expert's list. On view creation, setup() loads the sport's projections
 * and keeps those with a salary on the preferred site. It then fetches the rankings JSON, and
 * parseCVR keeps only experts matching the preferred site and sport, averages their ranks and
 * buckets players into per-tier position dictionaries. SetupTable reads myTier and showExpert to
 * pick one dictionary, sorts each position by average and hands the flattened list to the adapter.
 * The tier buttons and the expert popup change that state and call SetupTable again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using AndroidX.Fragment.App;
using Newtonsoft.Json.Linq;
//using JallaTra.Android.Adapters;
//using JallaTra.Android.Classes.Activities.CVR;
using JallaTra.Core;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using Rankings = JallaTra.Core.Models.Rankings;
//using Settings = JallaTra.Core.Data.Settings;

namespace JallaTra.Android.Classes.Fragments.CVR
{
	public class CVRListFragment : BaseModelListFragment<Rankings, CVRCellHolder, CVRListAdapter>
	{
		/// <summary>
		/// Indexed by myTier - 1, so it has one slot per tier 1 to 3; getCVR fills only slot 0, so
		/// the popup for tiers 2 and 3 offers just the average entry.
		/// </summary>
		public List<Experts>[] cvrExperts = new List<Experts>[3];
		public const string SPORT_DATA_KEY = "SPORT_DATA_KEY";

		/// <summary>
		/// Overwritten in OnCreate and again in OnViewCreated if still null, so this initial value
		/// only matters before those run.
		/// </summary>
		private ISport sport = DataManager.Manager.PreferredSport;
		/// <summary>
		/// Used when turning the "rankings" array of the fetched JSON into Experts objects.
		/// </summary>
		static Newtonsoft.Json.JsonSerializerSettings DefaultSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings()
		{
			ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
		};
		/// <summary>
		/// Current tier, 1 to 3; the expert popup and SetupTable index arrays with myTier - 1, so
		/// values outside that range would go out of bounds.
		/// </summary>
		public int myTier = 1;
		/// <summary>
		/// Averaged rankings from parseCVR, keyed by position; this one holds tier 1 (and any tier
		/// below 1), the next two hold tiers 2 and 3.
		/// </summary>
		public Dictionary<string, List<Rankings>> positionDict;
		public Dictionary<string, List<Rankings>> positionDict2;
		public Dictionary<string, List<Rankings>> positionDict3;
		/// <summary>
		/// Per-expert lists built by getDictionary, keyed by expert name, one dictionary per tier.
		/// </summary>
		public Dictionary<string, List<Rankings>> expertDict;
		public Dictionary<string, List<Rankings>> expertDict2;
		public Dictionary<string, List<Rankings>> expertDict3;
		/// <summary>
		/// Projections that have a nonzero salary on the preferred site; setOpponent looks players
		/// up here by id.
		/// </summary>
		public List<ILegacyProjection> myOptimalList;
		public LinearLayout tierLayout;
		public TextView last_updated;
		/// <summary>
		/// Rankings of the expert picked in the popup, split by tier and keyed by position; rebuilt
		/// by setExpertDictionary.
		/// </summary>
		public Dictionary<string, List<Rankings>> currentExpertDict;
		public Dictionary<string, List<Rankings>> currentExpertDict2;
		public Dictionary<string, List<Rankings>> currentExpertDict3;
		/// <summary>
		/// Position groups last passed to the adapter; SetupTable replaces each entry with its
		/// sorted list.
		/// </summary>
		public List<KeyValuePair<string, List<Rankings>>> playerList;
		/// <summary>
		/// When true, SetupTable reads the currentExpertDict set instead of the averaged
		/// positionDict set.
		/// </summary>
		public bool showExpert = false;
		private ProgressBar progressBar;

		public CVRListFragment()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The sport id comes from the fragment arguments under SPORT_DATA_KEY; without
			// arguments the preferred sport is used.
			if (Arguments != null)
			{
				sport = DataManager.Manager.GetSport(Arguments.GetLong(CVRListFragment.SPORT_DATA_KEY));
			}
			else
			{
				sport = DataManager.Manager.PreferredSport;
			}
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			progressBar = Activity.FindViewById<global::Android.Widget.ProgressBar>(Resource.Id.progressBar);
			this.tierLayout = (LinearLayout)view.FindViewById(Resource.Id.tierLayout);
			// Falls back again here in case GetSport found no sport for the given id.
			if(sport == null)
			{
				sport = DataManager.Manager.PreferredSport;
			}
			// The tier bar, with its three buttons, is shown only for sport id 6.
			this.tierLayout.SetVisibility(sport.Id == 6 ? ViewStates.Visible : ViewStates.Gone);
			Button t1 = (Button)view.FindViewById(Resource.Id.tier1);
			Button t2 = (Button)view.FindViewById(Resource.Id.tier2);
			Button t3 = (Button)view.FindViewById(Resource.Id.tier3);

			if(sport.Id == 6)
			{
				t1.Text = "Tier 1";
				t2.Text = "Tier 2";
				t3.Text = "Tier 3";
			}

			// Each tier button only sets myTier and rebuilds the list from data already parsed;
			// nothing is fetched again.
			t1.Click += delegate
			{
				this.myTier = 1;
				this.Activity?.RunOnUiThread(() =>
				{
					this.SetupTable();
				});
			};

			t2.Click += delegate
			{
				this.myTier = 2;
				this.Activity?.RunOnUiThread(() =>
				{
					this.SetupTable();
				});
			};

			t3.Click += delegate
			{
				this.myTier = 3;
				this.Activity?.RunOnUiThread(() =>
				{
					this.SetupTable();
				});
			};

			Button expertButton = (Button)view.FindViewById(Resource.Id.expertButton);
			this.last_updated = (TextView)view.FindViewById(Resource.Id.lastUpdated);
			this.last_updated.SetTextColor(Color.Black);
			expertButton.Click += delegate
			{
				PopupMenu popup = new PopupMenu(this.Context, expertButton);
				List<string> haveExperts = new List<string>();

				// Collects the expert names of the current tier from expertDict, expertDict2 or
				// expertDict3, staying empty when that dictionary is null.
				switch (this.myTier)
				{
					case 1:
						if (this.expertDict != null)
						{
							haveExperts = this.expertDict.Keys.ToList<string>();
						}
						break;
					case 2:
						if (this.expertDict2 != null)
						{
							haveExperts = this.expertDict2.Keys.ToList<string>();
						}
						break;
					case 3:
						if (this.expertDict3 != null)
						{
							haveExperts = this.expertDict3.Keys.ToList<string>();
						}
						break;
				}

				// The average entry has item id 0 and order 0. Experts get item id x and order x +
				// 1, so the first expert also has id 0, and the click handler uses Order to tell
				// the two apart.
				popup.Menu.Add(0, 0, 0, "Expert Average");
				if (this.cvrExperts[myTier - 1] != null)
				{
					int listOrder = 1;
					for (int x = 0; x < this.cvrExperts[myTier - 1].Count; x++)
					{
						var expert = this.cvrExperts[myTier - 1][x];

						popup.Menu.Add(0, x, listOrder++, expert.expert);
					}
				}

				popup.MenuItemClick += (s1, arg1) =>
				{
					Console.WriteLine("{0} selected", arg1.Item.TitleFormatted);
					// Order 0 is the average entry: it returns to the averaged view and clears the
					// last-updated text.
					if (arg1.Item.Order == 0)
					{
						expertButton.Text = "Click here to sort by expert";
						this.showExpert = false;
						this.last_updated.Text = "";
						this.Activity?.RunOnUiThread(() =>
						{
							this.SetupTable();
						});
						return;
					}

					showExpert = true;


					expertButton.Text = arg1.Item.TitleFormatted.ToString();
					// ItemId is the expert's index in cvrExperts[myTier - 1]; Order - 1 below
					// gives the same index, since order is one past it.
					setExpertDictionary(this.cvrExperts[myTier - 1][arg1.Item.ItemId]);

					if(arg1.Item.Order == 0)
					{
						last_updated.Text = "";
					}
					else
					{
						last_updated.Text = "Last updated at " + this.cvrExperts[myTier - 1][arg1.Item.Order - 1].last_updated;
					}

					this.Activity?.RunOnUiThread(() =>
					{
						this.SetupTable();
					});
				};

				popup.DismissEvent += (s2, arg2) =>
				{
					Console.WriteLine("menu dismissed");
				};

				popup.Show();
			};

			// All loading for this fragment starts here, because UpdateOnViewCreated returns
			// false.
			setup();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			return inflater.Inflate(Resource.Layout.fragment_cvr, container, false);
		}

		/// <summary>
		/// Runs on the UI thread and waits on the projections task through Result before starting
		/// the rankings fetch. The progress bar is hidden only once getCVR's continuation has
		/// rebuilt the table.
		/// </summary>
		private void setup()
		{
			this.progressBar.Visibility = ViewStates.Visible;

			var projs = new List<ILegacyProjection>();
			projs = Task.Run(() => DataManager.Manager.GetAllProjectionsForSport(null)).Result;

			// ToList passes a copy, so cleanOptimal's removals leave projs unchanged.
			this.myOptimalList = this.cleanOptimal(projs.ToList<ILegacyProjection>());

			this.getCVR()
				.ContinueWith((Task temp) =>
				{
					Console.WriteLine("done with getCVR");
					Activity.RunOnUiThread(() =>
					{
						this.SetupTable();
						this.progressBar.Visibility = ViewStates.Gone;
					});
				});
		}

		/// <summary>
		/// Splits one expert's rankings into three position-keyed dictionaries by tier. Tier 1 or
		/// lower goes to the first, and tiers above 3 are dropped. All three are replaced on each
		/// call, so an earlier expert's entries never remain.
		/// </summary>
		private void setExpertDictionary(Experts my_expert)
		{
			this.currentExpertDict = new Dictionary<string, List<Rankings>>();
			this.currentExpertDict2 = new Dictionary<string, List<Rankings>>();
			this.currentExpertDict3 = new Dictionary<string, List<Rankings>>();
			var ranks = my_expert.rankings.ToList<Rankings>();
			for(int x = 0; x < ranks.Count; x++)
			{
				var player = ranks[x];
				if (player.tier <= 1)
				{
					if (this.currentExpertDict.ContainsKey(player.position))
					{
						this.currentExpertDict[player.position].Add(player);
					}
					else
					{
						this.currentExpertDict[player.position] = new List<Rankings>() { player };
					}
				}
				else if (player.tier == 2)
				{
					if (this.currentExpertDict2.ContainsKey(player.position))
					{
						this.currentExpertDict2[player.position].Add(player);
					}
					else
					{
						this.currentExpertDict2[player.position] = new List<Rankings>() { player };
					}
				} else if(player.tier == 3)
				{
					if (this.currentExpertDict3.ContainsKey(player.position))
					{
						this.currentExpertDict3[player.position].Add(player);
					}
					else
					{
						this.currentExpertDict3[player.position] = new List<Rankings>() { player };
					}
				}
			}
		}

		private void setButtonColor(Button b, bool selected)
		{
			if (selected)
			{
				b.SetBackgroundColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.teal));
				b.SetTextColor(Color.White);
			}
			else
			{
				b.SetBackgroundColor(Color.White);
				b.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.teal));
			}
		}

		/// <summary>
		/// The sport argument is checked against 3 here, while the rest of the fragment checks
		/// sport.Id against 6. The Task returned by UpdateData is not awaited.
		/// </summary>
		public void updatePageWithSportSite(long sport, long site)
		{
			if (sport == 3)
			{
				this.tierLayout.SetVisibility(ViewStates.Visible);
			}
			else
			{
				this.tierLayout.SetVisibility(ViewStates.Gone);
			}

			UpdateData();
		}

		/// <summary>
		/// Flattens a map of outer key to player id to CVRObject into Rankings lists keyed by the
		/// outer key, all tagged with the given tier. For each player it also adds one Rankings
		/// entry per expert, with that expert's value as the average, into expertList. expertList
		/// is stored in expertDict, expertDict2 or expertDict3 for tier 1, 2 or 3; other tiers keep
		/// it only locally.
		/// </summary>
		private Dictionary<string, List<Rankings>> getDictionary(Dictionary<string, Dictionary<string, CVRObject>> obj, long tier)
		{
			Dictionary<string, List<Rankings>> rankingDict = new Dictionary<string, List<Rankings>>();
			Dictionary<string, List<Rankings>> expertList = new Dictionary<string, List<Rankings>>();
			var temp_tiers = obj.Keys.ToList<string>();
			foreach (string temp_tier in temp_tiers)
			{
				obj.TryGetValue(temp_tier, out var temp_players);
				if (temp_players != null)
				{
					var player_list = temp_players.Keys.ToList<string>();
					foreach (string player_id in player_list)
					{
						temp_players.TryGetValue(player_id, out var player_obj);
						if (player_obj != null)
						{
							Rankings player = new Rankings();

							player.id = player_obj.player.id;
							player.player = player_obj.player.name;
							player.position = player_obj.player.position;
							player.team = player_obj.player.team;
							if (sport.Id == 6)
							{
								player.opp = "";
							} else if (player_obj.is_home)
							{
								player.opp = " vs " + player_obj.opponent;
							}
							else
							{
								player.opp = " @ " + player_obj.opponent;
							}
							player.salary = player_obj.salary;
							// float.Parse throws on an avg string that is not a number, ending the
							// whole conversion.
							player.average = float.Parse(player_obj.avg);
							player.tier = tier;
							player.isFirst = false;
							if (rankingDict.ContainsKey(temp_tier))
							{
								rankingDict[temp_tier].Add(player);
							}
							else
							{
								rankingDict[temp_tier] = new List<Rankings>() { player };
							}

							var experts = player_obj.experts.ToList<KeyValuePair<string,long>>();
							foreach (var expert in experts)
							{
								Rankings expertPlayer = new Rankings();
								expertPlayer.id = player_obj.player.id;
								expertPlayer.player = player_obj.player.name;
								expertPlayer.position = player_obj.player.position;
								expertPlayer.team = player_obj.player.team;
								expertPlayer.isFirst = false;
								if (sport.Id == 6)
								{
									expertPlayer.opp = "";
								}
								else if (player_obj.is_home)
								{
									expertPlayer.opp = " vs " + player_obj.opponent;
								}
								else
								{
									expertPlayer.opp = " @ " + player_obj.opponent;
								}

								expertPlayer.salary = player_obj.salary;
								expertPlayer.tier = tier;
								expertPlayer.average = (float)expert.Value;
								if (expertList.ContainsKey(expert.Key))
								{
									expertList[expert.Key].Add(expertPlayer);
								}
								else
								{
									expertList[expert.Key] = new List<Rankings>() { expertPlayer };
								}
							}
						}
					}
				}
			}

			var category = tier - 1;
			switch (category)
			{
				case 0:
					expertDict = expertList;
					break;
				case 1:
					expertDict2 = expertList;
					break;
				case 2:
					expertDict3 = expertList;
					break;
			}

			return rankingDict;
		}

		/// <summary>
		/// Drops null projections and those whose salary on the preferred site is null or 0. It
		/// fills ptsPerSalary, projection and deviationFloat on the rest and returns the same list
		/// instance it was given.
		/// </summary>
		private List<ILegacyProjection> cleanOptimal(List<ILegacyProjection> list)
		{
			var myRemoval = new List<ILegacyProjection>();
			var site_id = DataManager.Manager.PreferredSite.Id;
			foreach (var obj in list)
			{
				if (obj == null)
				{
					myRemoval.Add(obj);
				}
				else if (obj.schedule.GetSalary(site_id) == null)
				{
					myRemoval.Add(obj);
				}
				else if (obj.schedule.GetSalaryFloat(site_id) == 0)
				{
					myRemoval.Add(obj);
				}
				else
				{
					obj.ptsPerSalary = obj.getPtsPerSalary(site_id);
					obj.projection = obj.getProjection(site_id);
					obj.deviationFloat = obj.getDeviationFloat(site_id);
				}
			}

			// Removal happens after the loop, because removing from a List while enumerating it
			// with foreach throws.
			foreach (var obj in myRemoval)
			{
				list.Remove(obj);
			}

			return list;
		}

		/// <summary>
		/// Same loading as setup() but without the progress bar, and it tolerates a detached
		/// Activity through the null check.
		/// </summary>
		private void getProjectionsAndCVR()
		{
			var projs = new List<ILegacyProjection>();
			projs = Task.Run(() => DataManager.Manager.GetAllProjectionsForSport(null)).Result;

			this.myOptimalList = this.cleanOptimal(projs.ToList<ILegacyProjection>());

			this.getCVR()
				.ContinueWith((Task temp) =>
				{
					Console.WriteLine("done with getCVR");
					Activity?.RunOnUiThread(() =>
					{
						this.SetupTable();
					});
				});
		}

		/// <summary>
		/// Mutates the list it receives, which is also the one stored in cvrExperts[0], so the
		/// popup later shows only the experts that pass this filter.
		/// </summary>
		private void parseCVR(List<Experts> experts)
		{
			var removeExperts = new List<Experts>();
			foreach (Experts expert in experts)
			{
				if (!DataManager.Manager.PreferredSite.Name.ToLower().Equals(expert.site) || !sport.Name.ToLower().Equals(expert.sport))
					removeExperts.Add(expert);
			}

			if (removeExperts.Count > 0)
			{
				foreach (Experts expert in removeExperts)
				{
					experts.Remove(expert);
				}
			}

			// Preloads the first remaining expert's dictionaries. If no expert matched, indexing
			// throws and getCVR's catch ends the parse, leaving the position dictionaries as they
			// were.
			this.setExpertDictionary(experts[0]);

			List<Rankings> myranks = new List<Rankings>();
			foreach (Experts exp in experts)
			{
				myranks.AddRange(exp.rankings);
			}

			// Keeps one Rankings object per player, position and tier combination, namely the
			// first one found across experts; its average is overwritten below.
			List<Rankings> average_list = myranks.GroupBy(p => new { p.player, p.position, p.tier }).Select(g => g.First()).ToList();
			foreach (Rankings rank in average_list)
			{
				List<Rankings> myExpertRankings = myranks.Where(arg => arg.player.Equals(rank.player) && arg.position.Equals(rank.position) && arg.tier.Equals(rank.tier)).ToList();
				// The count of distinct players in the same position and tier, used as the size of
				// that group.
				List<Rankings> myAverageRankings = average_list.Where(arg => arg.position.Equals(rank.position) && arg.tier.Equals(rank.tier)).ToList();
				float myAverage = 0;
				foreach (Rankings myRank in myExpertRankings)
				{
					// Each ranking string must parse as an int, or the whole parse stops in
					// getCVR's catch.
					myAverage += int.Parse(myRank.ranking);
				}
				//rank missing expert
				if (myExpertRankings.Count < experts.Count)
				{
					var rankDiff = experts.Count - myExpertRankings.Count;
					myAverage += rankDiff * (myAverageRankings.Count + 1);
				}
				myAverage /= (experts.Count);
				rank.average = myAverage;
			}

			this.positionDict = new Dictionary<string, List<Rankings>>();
			this.positionDict2 = new Dictionary<string, List<Rankings>>();
			this.positionDict3 = new Dictionary<string, List<Rankings>>();
			for (int x = 0; x < average_list.Count; x++)
			{
				var player = average_list[x];
				this.setOpponent(player);
				if (player.tier <= 1)
				{
					if (this.positionDict.ContainsKey(player.position))
					{
						this.positionDict[player.position].Add(player);
					}
					else
					{
						this.positionDict[player.position] = new List<Rankings>() { player };
					}
				}
				else if (player.tier == 2)
				{
					if (this.positionDict2.ContainsKey(player.position))
					{
						this.positionDict2[player.position].Add(player);
					}
					else
					{
						this.positionDict2[player.position] = new List<Rankings>() { player };
					}
				} else if (player.tier == 3)
				{
					if (this.positionDict3.ContainsKey(player.position))
					{
						this.positionDict3[player.position].Add(player);
					}
					else
					{
						this.positionDict3[player.position] = new List<Rankings>() { player };
					}
				}
			}
		}

		/// <summary>
		/// Sets opp from the first projection with the same player id: " vs " plus the away hashtag
		/// when the player's team is home, otherwise " @ " plus the home hashtag, and empty for
		/// sport 6. With no matching projection, opp is left unchanged.
		/// </summary>
		private void setOpponent(Rankings player)
		{
			var myopt = this.myOptimalList.Where(o => o.player_id.Equals(player.id)).ToList();
			if (myopt.Count > 0)
			{
				var obj = myopt[0];
				var team_away = obj.schedule.team_away;
				var team_home = obj.schedule.team_home;
				var team_id = Convert.ToInt64(obj.player.team_id);
				var opponent = "";
				if (sport.Id == 6)
				{
					opponent = "";
				} else if (team_id == team_home.id)
				{
					opponent = " vs " + team_away.hashtag;
				}
				else
				{
					opponent = " @ " + team_home.hashtag;
				}

				player.opp = opponent;
			}
		}

		/// <summary>
		/// Deserializes the "rankings" property of the fetched JSON into a list of experts and
		/// parses it. Any exception, including a missing property or a failed fetch surfacing
		/// through Result, is caught and ignored, and the continuations chained by callers still
		/// run.
		/// </summary>
		public Task getCVR()
		{
			return DataManager.Manager.getCVR().ContinueWith((Task<String> task) =>
			{
				var jsonString = task.Result;
				try
				{

					var obj = Newtonsoft.Json.JsonConvert.DeserializeObject(jsonString, typeof(JObject)) as JObject;
					List<Experts> cvrObject = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Experts>>(((JObject)obj).GetValue("rankings").ToString(), CVRListFragment.DefaultSerializerSettings);
					this.cvrExperts[0] = cvrObject;
					this.parseCVR(cvrObject);

				}
				catch (Exception e)
				{
				}
			});
		}

		#region Override BaseModelListFragment Methods

		public override bool UpdateOnViewCreated => false;

		public override int ContentViewResourceId
		{
			get
			{
				return Resource.Layout.fragment_cvr;
			}
		}

		public override int CellResourceId
		{
			get
			{
				return Resource.Layout.FragmentModelObjectCellCVR;
			}
		}

		/// <summary>
		/// getProjectionsAndCVR starts getCVR without waiting for it, so this adapter notification
		/// can run before the rankings are parsed. The table is rebuilt later, in getCVR's own
		/// continuation.
		/// </summary>
		public override Task UpdateData()
		{
			var myActivity = this.Activity;
			var adapter = this.ListAdapter;

			bool isRefreshing = Refresher != null ? Refresher.Refreshing : false;

			return Task.Run(() =>
			{
				this.getProjectionsAndCVR();
			}).ContinueWith(task =>
			{
				myActivity?.RunOnUiThread(() =>
				{
					ListAdapter.NotifyDataSetInvalidated();
					ListAdapter.NotifyDataSetChanged();
				});
			});
		}

		/// <summary>
		/// When the chosen averaged dictionary is null, playerList keeps its previous contents. In
		/// expert mode a null dictionary sets playerList to null, and the loop below then does not
		/// run.
		/// </summary>
		private void SetupTable()
		{
			var itemsToAdd = new List<Rankings>();
			if (!showExpert)
			{
				switch (myTier)
				{
					case 1:
						if (positionDict != null)
						{
							this.playerList = positionDict.ToList<KeyValuePair<string, List<Rankings>>>();
						}
						break;
					case 2:
						if (positionDict2 != null)
						{
							this.playerList = positionDict2.ToList<KeyValuePair<string, List<Rankings>>>();
						}
						break;
					case 3:
						if (positionDict3 != null)
						{
							this.playerList = positionDict3.ToList<KeyValuePair<string, List<Rankings>>>();
						}
						break;
				}
			}
			else
			{
				switch (myTier)
				{
					case 1:
						this.playerList = this.currentExpertDict?.ToList<KeyValuePair<string, List<Rankings>>>();
						break;
					case 2:
						this.playerList = this.currentExpertDict2?.ToList<KeyValuePair<string, List<Rankings>>>();
						break;
					case 3:
						this.playerList = this.currentExpertDict3?.ToList<KeyValuePair<string, List<Rankings>>>();
						break;
				}
			}
			for (int x = 0; x < this.playerList?.Count; x++)
			{
				var position = this.playerList[x];
				var players = position.Value;
				// Ascending order puts the best, lowest average first within each position.
				players = players.OrderBy(o => o.average).ToList<Rankings>();
				var posKey = new KeyValuePair<string, List<Rankings>>(position.Key, players);
				this.playerList[x] = posKey;
				if (players.Count > 0)
				{
					// isFirst marks the first row of each position group in the flattened list.
					players[0].isFirst = true;
				}
				itemsToAdd.AddRange(players);
			}
			this.ListAdapter.ModelObjects.Clear();
			this.ListAdapter.ModelObjects = itemsToAdd.ToList<Rankings>();
		}

		#endregion Override BaseModelListFragment Methods
	}
}
