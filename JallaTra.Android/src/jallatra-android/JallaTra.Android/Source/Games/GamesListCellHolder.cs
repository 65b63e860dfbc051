/*
 * Binds one game to a list row, or to the detail header: team names colored by confirmation,
 * betting totals, start time and a weather block. SetSubviewsFromParentView finds every subview
 * once and then calls PrepareForReuse, which resets the row to visible, empty labels.
 * UpdateWithItem fills the row from the model and hides parts it has no data for. The row must be
 * reset before it is bound to the next game, because UpdateWithItem only writes the fields it has
 * data for. Any failure while binding is logged to Crashlytics and rethrown.
 */
using System;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Crashlytics;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
	public class GamesListCellHolder : BaseModelListCellHolder<IGame>
	{
		private TextView AwayTeamNameTextView { get; set; }
		private TextView AwayTeamRunTotalsTextView { get; set; }
		private TextView GameTimeTextView { get; set; }
		private TextView HomeTeamNameTextView { get; set; }
		private TextView HomeTeamRunTotalsTextView { get; set; }
		private LinearLayout OverUnderContainerLayout { get; set; }
		private TextView OverUnderTextView { get; set; }
		private LinearLayout WeatherContainerLayout { get; set; }
		private ImageView WeatherIconImageView { get; set; }
		private TextView WeatherMaxPrecipitationTextView { get; set; }
		private TextView WeatherTemperatureTextView { get; set; }

		/// <summary>
		/// Every view has to be found before PrepareForReuse runs, because that method dereferences
		/// all of them.
		/// </summary>
		public override void SetSubviewsFromParentView (View parentView)
		{
			base.SetSubviewsFromParentView (parentView);
			AwayTeamNameTextView = (TextView)parentView.FindViewById (Resource.Id.game_field_team_away);
			AwayTeamRunTotalsTextView = (TextView)parentView.FindViewById (Resource.Id.game_field_team_away_rt);
			GameTimeTextView = (TextView)parentView.FindViewById (Resource.Id.game_field_time);
			HomeTeamNameTextView = (TextView)parentView.FindViewById (Resource.Id.game_field_home);
			HomeTeamRunTotalsTextView = (TextView)parentView.FindViewById (Resource.Id.game_field_home_rt);
			OverUnderContainerLayout = (LinearLayout)parentView.FindViewById (Resource.Id.game_ou_container);
			OverUnderTextView = (TextView)parentView.FindViewById (Resource.Id.game_field_ou);
			WeatherContainerLayout = (LinearLayout)parentView.FindViewById (Resource.Id.game_weather_container);
			WeatherIconImageView = (ImageView)parentView.FindViewById (Resource.Id.game_weather_state);
			WeatherTemperatureTextView = (TextView)parentView.FindViewById (Resource.Id.game_weather_deg);
			WeatherMaxPrecipitationTextView = (TextView)parentView.FindViewById (Resource.Id.game_weather_percent);
			PrepareForReuse ();
		}

		public override void UpdateWithItem (IGame model)
		{
			// A null model leaves the row untouched, and the base update is skipped as well.
			if (model == null) {
				return;
			}
			base.UpdateWithItem (model);
			// When the preferred sport's Id is 6, only the base update runs, so weather, names,
			// totals and time keep what the row showed before.
			if (DataManager.Manager.PreferredSport.Id == 6) {
				return;
			}
            
			try {
				if (model != null) {
					// Weather takes one of three forms: a forecast; a DOME label with the icon and
					// precipitation hidden; or an Invisible container that still takes up its
					// space. For sports without weather the container is set to Gone and takes no
					// space.
					var hasWeather = SportsHelper.SportHasWeather (global::Android.App.Application.Context, (int)model.SportId);
					if (hasWeather) {
                        var mWeather = model.DisplayWeather;
						if (mWeather != null) {
                            var weather = mWeather;
							WeatherContainerLayout.Visibility = ViewStates.Visible;
							WeatherIconImageView.Visibility = ViewStates.Visible;
							WeatherMaxPrecipitationTextView.Visibility = ViewStates.Visible;
							WeatherIconImageView.SetImageResource (GetWeatherResource(model.WeatherCondition));
							// A Temp of 72 shows as 72º and a MaxPrecipitation of 35 as 35%; the
							// #0 pattern keeps a single 0 when precipitation is zero.
							WeatherTemperatureTextView.SetText ($"{weather.Temp:##}º", TextView.BufferType.Normal);
							WeatherMaxPrecipitationTextView.SetText ($"{model.MaxPrecipitation:#0}%", TextView.BufferType.Normal);
						} else if (model.DomeStadium) {
							WeatherContainerLayout.Visibility = ViewStates.Visible;
							WeatherIconImageView.Visibility = ViewStates.Gone;
							WeatherTemperatureTextView.SetText ("DOME", TextView.BufferType.Normal);
							WeatherMaxPrecipitationTextView.Visibility = ViewStates.Gone;
						} else {
							WeatherContainerLayout.Visibility = ViewStates.Invisible;
						}
					} else {
						WeatherContainerLayout.Visibility = ViewStates.Gone;
					}

					// Each name is colored Unconfirmed or Confirmed from its team's IsUnconfirmed
					// flag; a missing team leaves its label as the last reset or bind left it.
					if (model.TeamAway != null) {
						AwayTeamNameTextView.SetText (model.TeamAway.Hashtag, TextView.BufferType.Normal);
						AwayTeamNameTextView.SetTextColor (model.TeamAway.IsUnconfirmed ? Constants.Colors.Unconfirmed : Constants.Colors.Confirmed);
					}
					if (model.TeamHome != null) {
						if (model.TeamAway != null) {
							AwayTeamNameTextView.SetText (model.TeamAway.Hashtag, TextView.BufferType.Normal);
							AwayTeamNameTextView.SetTextColor (model.TeamAway.IsUnconfirmed ? Constants.Colors.Unconfirmed : Constants.Colors.Confirmed);
						}
						HomeTeamNameTextView.SetText (model?.TeamHome.Hashtag, TextView.BufferType.Normal);
						HomeTeamNameTextView.SetTextColor (model.TeamHome.IsUnconfirmed ? Constants.Colors.Unconfirmed : Constants.Colors.Confirmed);
					}
					// Only the first entry of Vegas.Values is shown. Totals use two decimals, so
					// 8.5 becomes 8.50, and a missing TeamTotal or Total sets that label to null
					// text.
					var vegas = new System.Collections.Generic.List<IGameVegas>();
					if (model.Vegas != null) {
						vegas = model.Vegas.Values.ToList();
					}
					if (vegas.Count > 0) {
                        var firstVegas = vegas[0];
						if (firstVegas != null) {
							AwayTeamRunTotalsTextView.SetText (firstVegas.TeamTotal?.team_total_visiting.ToString("0.00"));
							HomeTeamRunTotalsTextView.SetText (firstVegas.TeamTotal?.team_total_home.ToString("0.00"));
							OverUnderTextView.SetText (firstVegas.Total?.TotalPoints.ToString("0.00"));
							OverUnderContainerLayout.Visibility = ViewStates.Visible;
						}
					} else {
						// Invisible rather than Gone keeps this row the same height as rows that
						// have betting lines.
						OverUnderContainerLayout.Visibility = ViewStates.Invisible;
					}
					// The start time is converted to local time and shown in the short time
					// pattern; a null Date sets null text.
					GameTimeTextView.SetText (model.Date?.ToLocalTime().ToShortTimeString(), TextView.BufferType.Normal);
				} else {
					PrepareForReuse ();
				}
			} catch (Exception ex) {
				// The stack trace is logged under this class's simple name and the same exception
				// is rethrown.
				var stackTrace = Logging.GetStackTrace (ex, Class.SimpleName);
				Crashlytics.Crashlytics.Log ((int)global::Android.Util.LogPriority.Debug, Class.SimpleName, stackTrace);
				throw;
			}
		}

		/// <summary>
		/// Restores the visibilities that UpdateWithItem can switch off and clears every label,
		/// color and the icon, so a reused row shows nothing from the previous game.
		/// </summary>
		public override void PrepareForReuse ()
		{
			base.PrepareForReuse ();
			OverUnderContainerLayout.Visibility = ViewStates.Visible;
			WeatherContainerLayout.Visibility = ViewStates.Visible;
			WeatherIconImageView.Visibility = ViewStates.Visible;
			WeatherMaxPrecipitationTextView.Visibility = ViewStates.Visible;

			WeatherIconImageView.SetImageDrawable (null);
			WeatherTemperatureTextView.SetText ("", TextView.BufferType.Normal);
			WeatherMaxPrecipitationTextView.SetText ("", TextView.BufferType.Normal);

			AwayTeamNameTextView.SetText ("", TextView.BufferType.Normal);
			HomeTeamNameTextView.SetText ("", TextView.BufferType.Normal);
			AwayTeamNameTextView.SetTextColor (Constants.Colors.Confirmed);
			HomeTeamNameTextView.SetTextColor (Constants.Colors.Confirmed);
			AwayTeamRunTotalsTextView.SetText ("", TextView.BufferType.Normal);
			HomeTeamRunTotalsTextView.SetText ("", TextView.BufferType.Normal);
			OverUnderTextView.SetText ("", TextView.BufferType.Normal);
			GameTimeTextView.SetText ("", TextView.BufferType.Normal);
		}

		private static int GetWeatherResource (WeatherCondition weatherCondition)
		{
			// Any condition other than the four listed maps to 0.
			switch (weatherCondition) {
			case WeatherCondition.Clear:
				return Resource.Drawable.ic_weather_clear;
			case WeatherCondition.PartlyCloudy:
				return Resource.Drawable.ic_weather_part_clouds;
			case WeatherCondition.Overcast:
				return Resource.Drawable.ic_weather_oc_clouds;
			case WeatherCondition.Thunderstorm:
				return Resource.Drawable.ic_weather_thunderstorm;
			default:
				return 0;
			}
		}
	}
}
