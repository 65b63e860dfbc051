/*
 * Listens for Firebase instance-ID events. When the token is refreshed, it reads the current
 * token, logs it and passes it with the base context to PushManager. Its other lifecycle overrides
 * call the base method and write a debug log.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Firebase.Iid;
using Firebase.Messaging;
//using JallaTra.Android.Managers;
//using JallaTra.Core.Networking.Push;
//using JallaTra.Core.Networking.Managers;

namespace JallaTra.Android
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class MyFirebaseIIDService : FirebaseInstanceIdService
	{
		const string TAG = "MyFirebaseIIDService";
		public override void OnTokenRefresh()
		{
			var refreshedToken = FirebaseInstanceId.Instance.Token;
			Log.Debug(TAG, "Refreshed token: " + refreshedToken);
			SendRegistrationToServer(refreshedToken);
		}
		void SendRegistrationToServer(string token)
		{
			// Registration goes through the shared PushManager instance.
			PushManager.Manager.OnRegistered(this.BaseContext, token);
		}

		#region Wow
		// These overrides only log the service lifecycle and keep the base behaviour.
		public override void OnCreate()
		{
			base.OnCreate();
			global::Android.Util.Log.Debug(Class.SimpleName, "OnCreate called");
		}
		public override void OnStart(Intent intent, int startId)
		{
			base.OnStart(intent, startId);
			global::Android.Util.Log.Debug(Class.SimpleName, "OnStart called");
		}
		public override void OnRebind(Intent intent)
		{
			base.OnRebind(intent);
			global::Android.Util.Log.Debug(Class.SimpleName, "OnRebind called");
		}
		public override bool OnUnbind(Intent intent)
		{
			global::Android.Util.Log.Debug(Class.SimpleName, "OnUnbind called");
			return base.OnUnbind(intent);
		}
		public override void OnDestroy()
		{
			base.OnDestroy();
			global::Android.Util.Log.Debug(Class.SimpleName, "OnDestroy called");
		}
		#endregion
	}
}
