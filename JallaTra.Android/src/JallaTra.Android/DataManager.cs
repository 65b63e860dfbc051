/*
 * Builds the app-wide data manager from string resources and fixed endpoints. It passes a set of
 * HTTP clients, preference-backed settings and stock site and sport lists to the shared core
 * manager. Construction also installs this instance as the core's static Manager, so core code
 * reaches the Android one. The preferred sport is cached in memory and persisted by id through the
 * settings manager.
 */
using System.Collections.Generic;
using System.Linq;
using global::Android.App;
using JallaTra.Core.Data;
using JallaTra.Core.Networking.Interfaces;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
	public class DataManager : JallaTra.Core.Data.DataManager
	{
		private const string __PreferredSportIdSettingsKey = "DataManager.PreferredSportId";

		private static readonly string JallaTraBaseUri = Application.Context.GetString(Resource.String.secret_jallatra_base_url);
		private static readonly string JallaTraApiKey = Application.Context.GetString(Resource.String.secret_jallatra_api_key);
		private static readonly string S3BaseUri = Application.Context.GetString(Resource.String.secret_s3_base_url);

		/// <summary>
		/// Static initializers run in textual order, so the resource strings above are loaded
		/// before this instance is built.
		/// </summary>
		public static readonly DataManager Manager = new DataManager(
			new HttpClient(JallaTraBaseUri, JallaTraApiKey),
			new HttpClient(S3BaseUri),
			new HttpClient("http://json.sports-data.example/"),
			new HttpClient("http://json-test.sports-data.example/"),
			new HttpClient("https://s3.amazonaws.com/ecr-backup/"),
			new HttpClient("https://api-p.sports-data.example/"),
			new HttpClient("http://alt.sports-data.example/"),
			new HttpClient("https://sports-data.example/"),
			new SettingsManager(),
			_StockSites,
			_StockSports
		);

		public MainTabActivity main;

		private DataManager(IHttpClient jallaTraApiClient, IHttpClient s3Client, IHttpClient projClient, IHttpClient projTestClient, IHttpClient cvrClient, IHttpClient slateClient, IHttpClient claytonClient, IHttpClient rgClient, ISettingsManager settingsManager, IList<ISite> sitesList, IList<ISport> sportsList)
		: base(jallaTraApiClient, s3Client, projClient, projTestClient, cvrClient, slateClient, claytonClient, rgClient, settingsManager, sitesList, sportsList, false) {
			JallaTra.Core.Data.DataManager.Manager = this;
		}

		public override ISport PreferredSport
		{
			get
			{
				if (_PreferredSport == null)
				{
					var preferredSportId = SettingsManager.Read<long>(__PreferredSportIdSettingsKey);
					// If no sport matches the stored id, the getter falls back to the first sport
					// in the list.
					_PreferredSport = GetSport(preferredSportId) ?? Sports?.First();
				}
				return _PreferredSport;
			}

			set
			{
				// Only a different sport is written, so reassigning the same one skips storage.
				if (value != _PreferredSport)
				{
					_PreferredSport = value;
					SettingsManager.Write(__PreferredSportIdSettingsKey, _PreferredSport.Id);
				}
			}
		}
	}
}
