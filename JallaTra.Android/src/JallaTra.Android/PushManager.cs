/*
 * Registers this device for remote push by sending the platform registration id and the app
 * identifier from resources to the push API through the core push manager.
 */
using System.Net.Http;
using JallaTra.Core.Data;
using JallaTra.Core.Push;
using Android.Content;
using Android.Util;
using Android.App;

namespace JallaTra.Android
{
	public class PushManager : JallaTra.Core.Push.PushManager
	{
		private static readonly string PushBaseUrl = Application.Context.GetString(Resource.String.secret_push_base_url);
		private static readonly string PushApplicationIdentifier = Application.Context.Resources.GetString(Resource.String.secret_push_application_identifier);

		public static PushManager Manager { get; } = new PushManager();

		private const string TAG = "Randomizer";

		public PushManager() : base(new PushApiClient(PushBaseUrl, new HttpClientHandler()), new SettingsManager())
		{
		}

		public void OnRegistered(Context context, string registrationId)
		{
			Log.Verbose(TAG, registrationId);
			// The update runs in the background, and the empty continuation lets this method
			// return without waiting for it.
			UpdateRemotePushDeviceRegistration(PushApplicationIdentifier, registrationId).ContinueWith(task => { });
		}
	}
}
