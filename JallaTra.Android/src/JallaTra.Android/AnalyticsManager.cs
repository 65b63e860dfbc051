/*
 * Wraps an analytics tracker in a lazily created singleton that sends screen views and events.
 * Trackers are cached per configuration resource in a static dictionary, so repeated GetTracker
 * calls for one id share a tracker. The singleton uses the tracker built from the xml config.
 */
using System.Collections.Generic;
using Android.App;
using Android.Gms.Analytics;
using Android.Gms.Analytics.HitBuilders;

namespace JallaTra.Android
{
	public class AnalyticsManager
	{
		/// <summary>
		/// The volatile field and the second null check inside the lock keep concurrent first calls
		/// from building two managers.
		/// </summary>
		private static volatile AnalyticsManager __Manager;
		private static object __SingletonLock = new object();

		public static AnalyticsManager Manager
		{
			get
			{
				if (__Manager == null)
				{
					lock (__SingletonLock)
					{
						if (__Manager == null)
						{
							__Manager = new AnalyticsManager(Resource.Xml.config);
						}
					}
				}
				return __Manager;
			}
		}

		private AnalyticsManager(int configResId)
		{
			Tracker = GetTracker(configResId);
		}

		private static Dictionary<int, Tracker> __Trackers = new Dictionary<int, Tracker>();

		private readonly Tracker Tracker;

		public static Tracker GetTracker(int configResId)
		{
			if (!__Trackers.ContainsKey(configResId))
			{
				var tracker = GoogleAnalytics.GetInstance(Application.Context).NewTracker(configResId);
				// Advertising id collection is switched off on every newly created tracker.
				tracker.EnableAdvertisingIdCollection(false);
				__Trackers.Add(configResId, tracker);
			}
			return __Trackers[configResId];
		}

		public void SetScreen(string screenName)
		{
			var hitBuilder = new ScreenViewBuilder();
			Tracker.SetScreenName(screenName);
			Tracker.Send(hitBuilder.Build());
		}

		public void SendEvent(string category, string action, string label = null, long? value = null)
		{
			var builder = new EventBuilder()
				.SetCategory(category)
				.SetAction(action)
				.SetLabel(label);
				
			// Events labeled AndroidAlert are sent as non-interaction hits.
			if (label != null && label.Equals("AndroidAlert"))
				builder.SetNonInteraction(true);
				
			if (value.HasValue)
				builder.SetValue(value.Value);

			Tracker.Send(builder.Build());
		}

	}
}
