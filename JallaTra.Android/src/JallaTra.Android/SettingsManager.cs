/*
 * Stores settings as serialized strings in the default shared preferences, under keys namespaced
 * by the core settings class.
 */
using JallaTra.Core.Data;

using Android.Content;
using Android.Preferences;
using Android.App;
using System;

namespace JallaTra.Android
{
	public class SettingsManager : JallaTra.Core.Data.SettingsManager
	{
		private readonly ISharedPreferences SharedPreferences
		= PreferenceManager.GetDefaultSharedPreferences(Application.Context);

		public override T Read<T>(string key)
		{
			var namespacedKey = NamespacedKey(key);
			// A missing key yields a null payload, which is passed to Deserialize unchanged.
			var payload = SharedPreferences.GetString(namespacedKey, null);
			return Deserialize<T>(payload);
		}

		public override bool Write<T>(string key, T value)
		{
			var namespacedKey = NamespacedKey(key);
			var payload = Serialize(value);

			try
			{
				SharedPreferences.Edit().PutString(namespacedKey, payload).Commit();
			}
			catch (Exception)
			{
				// The result reports only whether an exception was thrown during the commit.
				return false;
			}

			return true;
		}
	}
}
