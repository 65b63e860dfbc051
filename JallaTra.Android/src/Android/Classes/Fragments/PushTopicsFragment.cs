/*
 * Displays one tab of push topics downloaded from the URL passed to NewInstance. OnCreate reads
 * the URL from the arguments, OnCreateView starts an asynchronous refresh, and OnViewCreated
 * attaches an adapter that shares the mItems list instance. UpdateTopics rebuilds that list in
 * place, and the refresh then tells the adapter to redraw.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using Java.Lang;
using JallaTra.Core.Data;
using JallaTra.Core.Push;

namespace JallaTra.Android
{
    public class PushTopicsFragment : Fragment
    {
        /// <summary>
        /// Each downloaded category mapped to its topic list, from which UpdateTopics builds the
        /// items.
        /// </summary>
        Dictionary<PushCategory, List<PushTopic>> mPushDictionary = new Dictionary<PushCategory, List<PushTopic>>();
        /// <summary>
        /// Passed by reference to the adapter, so it must be cleared and refilled rather than
        /// replaced.
        /// </summary>
        List<PushListItem> mItems = new List<PushListItem>();
        public static readonly string DATA_URL_KEY = "DATA_URL_KEY";

        /// <summary>
        /// Maps camelCase JSON names onto the model's properties.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        private bool mComplete;
        private string mDataURL;

        /// <summary>
        /// The URL goes into the arguments bundle, so it is available again when the system
        /// recreates the fragment.
        /// </summary>
        public static PushTopicsFragment NewInstance(string url)
        {
            var fragment = new PushTopicsFragment();
            var bundle = new Bundle();
            bundle.PutString(DATA_URL_KEY, url);
            fragment.Arguments = bundle;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without the argument, mDataURL stays null.
            if (Arguments.GetString(DATA_URL_KEY) != null)
            {
                mDataURL = Arguments.GetString(DATA_URL_KEY);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_push_topics_list, container, false);

            RefreshTopics(view);
            return view;
        }

        /// <summary>
        /// Async void, so it is called without awaiting and OnCreateView returns at once. The
        /// redraw runs after the download ends, whether or not it succeeded, and is skipped if no
        /// RecyclerView or adapter is found.
        /// </summary>
        private async void RefreshTopics(View view)
        {
            await UpdateTopics();
            view.FindViewById<RecyclerView>(Resource.Id.recyclerView)?.GetAdapter()?.NotifyDataSetChanged();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The adapter is built over the current mItems, which may be empty until the download
            // refills it.
            var mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            var mAdapter = new PushTopicRecyclerViewAdapter(mItems, Activity);
            var mLayoutManager = new LinearLayoutManager(Activity);
            mRecyclerView.SetAdapter(mAdapter);
            mRecyclerView.SetLayoutManager(mLayoutManager);

            var itemDecor = new DividerItemDecoration(Activity, DividerItemDecoration.Vertical);
            mRecyclerView.AddItemDecoration(itemDecor);
        }

        public override void OnResume()
        {
            base.OnResume();

            EventLogger.Logger.setCurrentScreen(Activity, Class.SimpleName);
        }

        /// <summary>
        /// Returns true when a non-empty response was parsed and the lists rebuilt, and false for
        /// an empty body or when any exception occurs in the request, the read or the parse.
        /// </summary>
        public async Task<bool> UpdateTopics()
        {
            var url = mDataURL;

            using (var client = new HttpClient())
            {
                try
                {
                    var result = await client.GetAsync(url);
                    var data = await result.Content.ReadAsStringAsync();

                    Log.Info(Class.SimpleName, "result = " + data);

                    if (!string.IsNullOrEmpty(data))
                    {
                        var myObject = JsonConvert.DeserializeObject<PushCategoryObject>(data, DefaultSerializerSettings);

                        Log.Info(Class.SimpleName, "myObject = " + myObject);
                        Log.Info(Class.SimpleName, "category count: " + myObject.categories.Count);

                        // Cleared only after parsing succeeds, so an empty body or a parse failure
                        // keeps the previous items.
                        mPushDictionary.Clear();
                        mItems.Clear();

                        foreach (var category in myObject.categories)
                        {
                            mPushDictionary.Add(category,category.topics);
                        }

                        Log.Info(Class.SimpleName, "Keys count: " + mPushDictionary.Keys.Count);

                        // Each header is followed directly by its own topics; for example,
                        // category A with topics a1 and a2 adds A, a1, a2.
                        foreach (var categoryKey in mPushDictionary.Keys)
                        {
                            Log.Info(Class.SimpleName, "trying to create categoryItem");

                            var categoryItem = new CategoryItem();
                            categoryItem.title = categoryKey.title;
                            categoryItem.topics = categoryKey.topics;

                            Log.Info(Class.SimpleName, "categoryItem " + categoryItem.title + " created.");

                            mItems.Add(categoryItem);

                            foreach (var someTopic in categoryItem.topics)
                            {
                                Log.Info(Class.SimpleName, "trying to create topicItem");

                                // Only the identifier and title are copied; the adapter finds the
                                // full PushTopic again by title.
                                var topic = new TopicItem();
                                topic.Identifier = someTopic.Identifier;
                                topic.Title = someTopic.Title;

                                Log.Info(Class.SimpleName, "TopicItem " + someTopic.Title + " created");

                                mItems.Add(topic);
                            }
                        }

                        return true;
                    }

                    return false;
                } catch (System.Exception e) {
                    System.Console.WriteLine("exception = " + e);

                    return false;
                }
            }
        }
    }
}
