/*
 * Shows the lineup-builder slates for one site as a list and opens the builder activity when a
 * slate is tapped. UpdateData shows a progress dialog and calls getSlates, which starts one
 * asynchronous request per sport in DataManager.Manager.Sports. Each callback parses that sport's
 * slates and stores them in DataManager.Manager.allSlates. A shared counter tracks finished
 * requests, and the callback that brings it to the sport count calls setupSlateTable. That method
 * flattens the stored lists into the slates field and hands a copy to the adapter on the UI
 * thread, and taps index the same field.
 */
using System;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Linq;
using Android.Net;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Graphics;

namespace JallaTra.Android
{
    /// <summary>
    /// ListView, ListAdapter and Refresher used below are inherited from the generic base list
    /// fragment, which works with Slate rows, LBSlateCellHolder cells and LBSlateListAdapter.
    /// </summary>
    public class LBMainFragment : BaseModelListFragment<Slate, LBSlateCellHolder, LBSlateListAdapter>
    {
        /// <summary>
        /// Camel-case property names are used when parsing the nested slate dictionaries and the
        /// game lists.
        /// </summary>
        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Created by UpdateData only when no pull-to-refresh is running; both UpdateData's
        /// continuation and setupSlateTable dismiss it.
        /// </summary>
        ProgressDialog progressDialog;
        /// <summary>
        /// Number of sport requests finished in the current getSlates round; reset to zero at the
        /// start of each round and raised with Interlocked.Increment from the request callbacks.
        /// </summary>
        int count = 0;
        /// <summary>
        /// Flattened list rebuilt by setupSlateTable; OnListItemClick indexes it by list position.
        /// </summary>
        List<Slate> slates = new List<Slate>() { };
        ImageView logo;
        /// <summary>
        /// Makes OnViewCreated add the logo to the list's parent only once per fragment instance,
        /// even if the view is created again.
        /// </summary>
        bool firstTime = true;
        long thisSite = 2;

        public LBMainFragment() : this(null) { }

        /// <summary>
        /// A null site keeps the default of 2; any other value replaces it and is written to
        /// DataManager.Manager.PreferredSite in OnViewCreated.
        /// </summary>
        public LBMainFragment(long? site = null)
        {
            if (site != null)
            {
                thisSite = (long)site;
            }
            
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.LineupFragLayout, container, false);
        }


        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(this.Activity, "QBSlateSelectPage");
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            // The check comes before any state change, so with no network the preferred sport and
            // current slate stay as they were.
            if (!IsNetworkAvailable(Application.Context))
            {
                Toast.MakeText(Application.Context, "Network not available. Please try again later.", ToastLength.Long).Show();
                return;
            }

            var intent = new Intent(this.Activity, typeof(LBActivity));
            intent.SetFlags(ActivityFlags.NewTask);

            //get the overall sport liveID
            if(slates[position].sport.ToLower().Equals("nfl"))
            {
                // Maps the slate's sport string, compared in lower case, to a sport id: nfl 1, mlb
                // 2, nba 3, nhl 4, pga 6; any other string leaves PreferredSport unchanged.
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(1);
            }
            else if (slates[position].sport.ToLower().Equals("mlb"))
            {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(2);
            }
            else if (slates[position].sport.ToLower().Equals("nba"))
            {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(3);
            }
            else if (slates[position].sport.ToLower().Equals("nhl"))
            {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(4);
            }
            else if (slates[position].sport.ToLower().Equals("pga"))
            {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(6);
            }


            // Only sites 2, 20 and 43 use slates fetched by getSlates; for any other site the
            // tapped placeholder is not passed on and currentSlate is cleared.
            if (DataManager.Manager.PreferredSite.Id != 2 &&
               DataManager.Manager.PreferredSite.Id != 20 &&
               DataManager.Manager.PreferredSite.Id != 43)
            {
                DataManager.Manager.currentSlate = null;
            }
            else
            {
                DataManager.Manager.currentSlate = slates[position];
            }
                

            long siteId = DataManager.Manager.PreferredSite.Id;

            // The site id goes as a long extra, while UseOptimal goes as the string "true" rather
            // than a boolean.
            intent.PutExtra(Constants.DataKeys.Intent.LineupBuilder.SiteId, siteId);
            intent.PutExtra(Constants.DataKeys.Intent.LineupBuilder.UseOptimal, "true");

            this.StartActivity(intent);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Sets the global preferred site from this fragment's site each time its view is
            // created; getSlates, setupSlateTable and OnListItemClick all read it afterwards.
            DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(thisSite);

            FrameLayout.LayoutParams parms = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent);
            FrameLayout.LayoutParams parms2 = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.WrapContent, FrameLayout.LayoutParams.WrapContent);

            DisplayMetrics displayMetrics = Application.Context.Resources.DisplayMetrics;

            float scale = Application.Context.Resources.DisplayMetrics.Density;

            int margin25 = 25;
            int margin75 = 75;

            // Converts 25 and 75 density-independent pixels to pixels, rounding to the nearest.
            // For example, at density 2.0 margin25 = (int)50.5 = 50 and margin75 = 150.
            margin25 = (int)(25f * scale + 0.5f);
            margin75 = (int)(75f * scale + 0.5f);
            // The list takes the lower half of the screen less five margins. For example, at 1920
            // pixels high and density 2.0 its height is 960 − 250 = 710 and its top sits at 960 −
            // 50 = 910, leaving the logo room at y 150.
            parms.Height = displayMetrics.HeightPixels / 2 - margin25 * 5;

            ListView.DividerHeight = 0;
            ListView.Divider = null;

            ListView.LayoutParameters = parms;
            ListView.SetY(displayMetrics.HeightPixels / 2 - margin25);


            if (firstTime) //add the logo view once
            {

            // For sites other than 2, 20 and 43 the ImageView gets no drawable, but it is still
            // centred and added to the list view's parent.
            logo = new ImageView(Application.Context);

            if (DataManager.Manager.PreferredSite.Id == 2) //draftkings 
            {
                logo.SetImageDrawable(AndroidX.Core.Content.ContextCompat.GetDrawable(Application.Context, Resource.Drawable.quickbuilderlogo));
            }
            else if (DataManager.Manager.PreferredSite.Id == 20) //fanduel
            {
                logo.SetImageDrawable(AndroidX.Core.Content.ContextCompat.GetDrawable(Application.Context, Resource.Drawable.fanduelquickbuilderlogo));

            }
            else if (DataManager.Manager.PreferredSite.Id == 43) //yahoo
            {
                logo.SetImageDrawable(AndroidX.Core.Content.ContextCompat.GetDrawable(Application.Context, Resource.Drawable.yahooquickbuilderlogo));
            }
            
            parms2.Gravity = GravityFlags.CenterHorizontal;
            logo.LayoutParameters = parms2;
            logo.SetY(margin75);
                ((ViewGroup)ListView.Parent).AddView(logo);
                firstTime = false;

            }

        }

        /// <summary>
        /// Resets the counter and starts every request without waiting, so the method returns
        /// before any slate arrives. The results flow through the continuations, and
        /// setupSlateTable runs from whichever one finishes last.
        /// </summary>
        public void getSlates()
        {
            count = 0;
            for (int i = 0; i < DataManager.Manager.Sports.Count; i++)
            {
                //create empty list
                List<Slate> thisSportList = new List<Slate>() { };

                Sport mysport = (Sport)DataManager.Manager.Sports[i];

                // The path joins the site id and the sport id. For example, site 20 and sport 3
                // give "notes/note_slate_20_3".
                var requestString = "notes/note_slate_" + DataManager.Manager.PreferredSite.Id.ToString() + "_" + mysport.Id.ToString();

                //setup key
                long sport_id = (long)mysport.Id;
                var request = new HttpRequest(requestString);
                request.QueryParameters = new Dictionary<string, string>();
                request.QueryParameters.Add("key", "YOUR_API_KEY");
                // The continuation runs once per sport, whether the request succeeded, faulted or
                // was canceled.
                DataManager.Manager.SlateClient.GetAsync<JsonResponse<SlateObject>>(request)
               .ContinueWith(task =>
               {

                   // A faulted or canceled task, or a null result, gives null and is handled the
                   // same way as a response with null data.
                   string str = (task.IsFaulted || task.IsCanceled) ? null : task.Result?.ResponseString;

                   //super easy way to see if there are no slates, and get out of doing anything
                   if (str == null || str.Contains("data\":null")) //no slates here
                   {
                       //add empty list
                       if(sport_id == 6)
                       {
                           // The index in allSlates is the sport id minus one, except for sport 6,
                           // which goes to index 4. For example, sport 3 lands at index 2. The
                           // same mapping is repeated in every exit path and in setupSlateTable.
                           DataManager.Manager.allSlates[4] = thisSportList;
                       }
                       else
                       {
                           DataManager.Manager.allSlates[sport_id - 1] = thisSportList;
                       }
                       
                       // Every exit path must store a list and raise the counter; otherwise the
                       // count never reaches the number of sports and setupSlateTable is not
                       // called.
                       int doneEmpty = System.Threading.Interlocked.Increment(ref count);

                       if (doneEmpty >= DataManager.Manager.Sports.Count)
                       {
                           setupSlateTable();
                       }
                       return; 
                   }

                   Type msgType = typeof(Newtonsoft.Json.Linq.JObject);
                   Dictionary<string, object> objValues = new Dictionary<string, object>();
                   
                   try
                   {
                       // The text of the response's data.message value is parsed again as a
                       // dictionary whose values are the individual slates. Any exception here
                       // leaves the sport with an empty list.
                       objValues = JsonConvert.DeserializeObject<Dictionary<string, object>>(((Newtonsoft.Json.Linq.JObject)(Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(str, msgType)).GetValue("data")["message"].ToString(), DefaultSerializerSettings);
                   }
                   catch(Exception ex)
                   {
                       //couldn't deserialize, so no data or corrupt data (just a message)
                       if (sport_id == 6)
                       {
                           DataManager.Manager.allSlates[4] = thisSportList;
                       }
                       else
                       {
                           DataManager.Manager.allSlates[sport_id - 1] = thisSportList;
                       }
                       
                       int doneError = System.Threading.Interlocked.Increment(ref count);

                       if (doneError >= DataManager.Manager.Sports.Count)
                       {
                           setupSlateTable();
                       }
                       return;
                   }
                   
                   // Entry keys are not used. Each value is parsed into its own dictionary, and
                   // only games, name, importId and date are copied into the Slate; other keys are
                   // dropped.
                   var keyss = objValues.Keys.ToList();
                   foreach (var key2 in keyss)
                   {
                       object tempObj;
                       objValues.TryGetValue(key2, out tempObj);

                       Dictionary<string, object> objValues2 = JsonConvert.DeserializeObject<Dictionary<string, object>>(tempObj.ToString(), DefaultSerializerSettings);
                       Slate aSlate = new Slate();
                       var keyss2 = objValues2.Keys.ToList();
                       foreach (var key3 in keyss2)
                       {
                           if (key3.Equals("games"))
                           {
                               object games;
                               objValues2.TryGetValue(key3, out games);
                               List<SlateGame> gamez = JsonConvert.DeserializeObject<List<SlateGame>>(games.ToString(), DefaultSerializerSettings);
                               aSlate.games = gamez;
                           }
                           else if (key3.Equals("name"))
                           {
                               object name;
                               objValues2.TryGetValue(key3, out name);
                               aSlate.name = name.ToString();
                           }
                           else if (key3.Equals("importId"))
                           {
                               object impid;
                               objValues2.TryGetValue(key3, out impid);
                               aSlate.importId = impid.ToString();
                           }
                           else if(key3.Equals("date"))
                           {
                               object myDate;
                               objValues2.TryGetValue(key3, out myDate);
                               aSlate.date = myDate.ToString();
                           }
                       }

                       //before we add this slate, skip it if its date is after today, except for pga and nfl
                       System.DateTime slateDate = System.DateTime.Parse(aSlate.date);
                       System.DateTime today = System.DateTime.Now;

                       // Sports 1 and 6 keep every slate. For other sports only the calendar dates
                       // are compared, so a slate for tomorrow is skipped and one for later today
                       // is kept.
                       if (sport_id == 6 || sport_id == 1) //pga or nfl
                       {
                           //these are kept whatever their date
                       }
                       else
                       {
                           if (slateDate.Date.CompareTo(today.Date) > 0) //so if the slate's date is after today, then we skip it
                           {
                               continue;
                           }
                       }
                       // Slates keep the order of the message's entries, and setupSlateTable later
                       // flags the first one as the sport's main slate.
                       thisSportList.Add(aSlate); //add a slate to this sports slate list
                   }

                    //add this sport's slate list to the master list of slates again
                    if (sport_id == 6)
                    {
                        DataManager.Manager.allSlates[4] = thisSportList;
                    }
                    else
                    {
                        DataManager.Manager.allSlates[sport_id - 1] = thisSportList;
                    }

                    int doneSlates = System.Threading.Interlocked.Increment(ref count);


                   // Interlocked.Increment gives each callback a distinct value, so only one
                   // callback sees the count reach the number of sports and builds the table.
                   if (doneSlates >= DataManager.Manager.Sports.Count)
                   {
                       setupSlateTable();
                   }

               });
            }
            
        }

        /// <summary>
        /// Rebuilds the slates field from allSlates in the order of DataManager.Manager.Sports.
        /// Sports whose hashtag is nhl or nba are skipped, and each slate's sport is set to the
        /// sport's Name, which OnListItemClick later matches in lower case.
        /// </summary>
        private void setupSlateTable()
        {
            slates.Clear();
            //do all sports
            for (int i = 0; i < DataManager.Manager.Sports.Count; i++)
            {
                string asport = DataManager.Manager.Sports[i].Hashtag.ToLower();

                if (asport.Equals("nhl") || asport.Equals("nba"))
                {
                    continue;
                }

                //we don't have different slates
                if (DataManager.Manager.PreferredSite.Id != 2 &&
                    DataManager.Manager.PreferredSite.Id != 20 &&
                    DataManager.Manager.PreferredSite.Id != 43)
                {
                    // For sites other than 2, 20 and 43 each sport gets one placeholder "Main
                    // Slate" with no games and an empty import id, without reading allSlates.
                    Slate mainSlate = new Slate();
                    mainSlate.name = "Main Slate";
                    mainSlate.sport = DataManager.Manager.Sports[i].Name;
                    mainSlate.isFirst = true;
                    mainSlate.games = new List<SlateGame>() { };
                    mainSlate.importId = "";
                    slates.Add(mainSlate);
                }
                else if(((Sport)DataManager.Manager.Sports[i]).Id == 6) //golf
                {
                    //golf
                    for (int j = 0; j < DataManager.Manager.allSlates[4].Count; j++)
                    {
                        Slate tempSlate = DataManager.Manager.allSlates[4][j];
                        tempSlate.sport = DataManager.Manager.Sports[i].Name;
                        // Only index 0 of each sport's list is flagged isFirst; the rest are
                        // cleared, in case they were set by an earlier rebuild.
                        if(j == 0) //so, just the first one can be a main slate
                        {
                            tempSlate.isFirst = true;
                        }
                        else
                        {
                            tempSlate.isFirst = false;
                        }
                        slates.Add(tempSlate);
                    }
                }
                else //for nfl, mlb, etc.
                {
                    //nfl, mlb, etc.
                    for (int j = 0; j < DataManager.Manager.allSlates[((Sport)DataManager.Manager.Sports[i]).Id - 1].Count; j++)
                    {
                        Slate tempSlate = DataManager.Manager.allSlates[((Sport)DataManager.Manager.Sports[i]).Id - 1][j];
                        tempSlate.sport = DataManager.Manager.Sports[i].Name;
                        if (j == 0) //so, just the first one can be a main slate
                        {
                            tempSlate.isFirst = true;
                        }
                        else
                        {
                            tempSlate.isFirst = false;
                        }
                        slates.Add(tempSlate);
                    }
                }

            }

            //send it to the list
            this.Activity?.RunOnUiThread(() =>
            {
                // The adapter gets a back-reference to this fragment and a copy of the slates made
                // by ToList, so later rebuilds of the field don't change its rows until the next
                // hand-off.
                ListAdapter.listActivity = this;
                ListAdapter.ModelObjects.Clear();
                ListAdapter.ModelObjects = slates.ToList();

                // The loading dialog is dismissed here because UpdateData's own continuation can
                // run before the requests have finished.
                progressDialog?.Dismiss();

                ListAdapter.NotifyDataSetInvalidated();
                ListAdapter.NotifyDataSetChanged();

            });
        }
        #region Overrides

        public override int ContentViewResourceId
        {
            get
            {
                return Resource.Layout.LineupFragLayout;
            }
        }

        public override int CellResourceId
        {
            get
            {
                return Resource.Layout.LineupCellLayout;
            }
        }

        /// <summary>
        /// Shows a blocking dialog unless a pull-to-refresh indicator is already showing, then runs
        /// getSlates on a background task.
        /// </summary>
        public override Task UpdateData()
        {
            var activity = this.Activity;

            var isRefreshing = Refresher != null && Refresher.Refreshing;
            // The field is cleared first, so during a pull-to-refresh neither dismissal touches a
            // dialog left from an earlier call.
            progressDialog = null;
            if (activity != null && (isRefreshing == false))
            {
                var title = "Loading Slates";

                progressDialog = ProgressDialog.Show(activity, title, "Please wait while loading...");
            }


            // getSlates only starts the requests, so this continuation can refresh the adapter
            // before the new slates exist; the refresh that shows them comes from setupSlateTable.
            return Task.Run(() =>
            {
                getSlates();

            }).ContinueWith(task =>
            {

                activity?.RunOnUiThread(() =>
                {

                    progressDialog?.Dismiss();

                    ListAdapter.NotifyDataSetInvalidated();
                    ListAdapter.NotifyDataSetChanged();

                });
            });
        }

        #endregion

        void showSlates()
        {
        }

        /// <summary>
        /// Returns false when there is no active network or the active one is not connected.
        /// </summary>
        private static bool IsNetworkAvailable(Context context)
        {
            var connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            var activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
            return activeNetworkInfo != null && activeNetworkInfo.IsConnected;
        }
    }
}
