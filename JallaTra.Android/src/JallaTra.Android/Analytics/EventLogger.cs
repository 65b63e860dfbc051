/*
 * Sends analytics events to Firebase, stamping every event with the user's preferred sport hashtag
 * and site name and with flags for login, any premium incentive and a premium product for that
 * site and sport, all read from DataManager at call time. The single instance is created on first
 * access to Logger. logEvent builds a fresh Bundle for each call, and setCurrentScreen passes a
 * screen name to Firebase for the given activity.
 */
using Android.App;
using Android.OS;
using Firebase.Analytics;
using JallaTra.Core.Models;
using System.Collections.Generic;
using Android.Util;

namespace JallaTra.Android
{
    public class EventLogger
    {
		//Other parameter keys
		public const string SPORT_KEY = "sport";
		public const string SITE_KEY = "site";
        public const string LOGGED_IN_KEY = "logged_in";
        public const string PREMIUM_KEY = "is_premium_user";
		public const string LHQX_PREMIUM_KEY = "is_lhqx_premium_user";

		static EventLogger Instance;

		private EventLogger () { }


		// Shared Instance of this class
		public static EventLogger Logger {
			get {
				// Lazy creation: the instance is built on the first read of Logger, and every
				// later read returns that same object.
				if (EventLogger.Instance == null) {
					EventLogger.Instance = new EventLogger ();
				}
				return EventLogger.Instance;
			}
		}

		/// <summary>
		/// Records the event.
		/// </summary>
		/// <param name="event_name">Event_name.</param>
		public void logEvent (string event_name, List<string> otherkeys=null, List<string> othervalues=null)
		{
			var bundle = new Bundle ();

			// These values are read anew on each call, so a change of preferred sport or site
			// shows up in the next event.
			string sport = DataManager.Manager.PreferredSport.Hashtag;
			string site = DataManager.Manager.PreferredSite.Name;
			bool loggedIn = DataManager.Manager.thisUser == null ? false : true;
			bool premium = DataManager.Manager.hasAnyIncentives ();
			// The Id values are cast to int before the premium product lookup.
			bool lhqxpremium = DataManager.Manager.hasLHQproductBySiteAndSport ((int)DataManager.Manager.PreferredSite.Id, (int)DataManager.Manager.PreferredSport.Id);


			bundle.PutString (SPORT_KEY, sport);
			bundle.PutString (SITE_KEY, site);
            bundle.PutBoolean(LOGGED_IN_KEY, loggedIn);
            bundle.PutBoolean(PREMIUM_KEY, premium);
			bundle.PutBoolean(LHQX_PREMIUM_KEY, lhqxpremium);
			
			// Extra parameters are paired by index: each key takes the value at the same position
			// in othervalues. For example, keys ["a","b"] with values ["1","2"] add a=1 and b=2.
			// When othervalues is null, nothing extra is added. Because these are put after the
			// standard keys, an extra key such as "sport" replaces the standard value in the
			// Bundle.
			if (otherkeys != null) {
				for (int i = 0; i < otherkeys.Count; i++) {
					if (othervalues != null) {
						bundle.PutString (otherkeys [i], othervalues [i]);
					}
				}
			}

			FirebaseAnalytics firebaseAnalytics = FirebaseAnalytics.GetInstance (Application.Context);

			firebaseAnalytics.LogEvent (event_name, bundle);

			Log.Debug("Event Logger", event_name+" logged in Firebase");
		}

		/// <summary>
		/// Sets the name of the current screen.
		/// </summary>
		/// <param name="screen_name">Screen_name.</param>
		public void setCurrentScreen (Activity activity, string screen_name)
		{
			// Firebase records the name against the given activity, and the screen-class argument
			// is left null.
			FirebaseAnalytics firebaseAnalytics = FirebaseAnalytics.GetInstance (Application.Context);
			firebaseAnalytics.SetCurrentScreen (activity, screen_name, null);
		}
    }
}
