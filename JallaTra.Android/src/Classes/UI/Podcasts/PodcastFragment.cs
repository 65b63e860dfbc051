/*
 * Shows a podcast list, a horizontal strip of upcoming shows and a playback bar, and drives
 * playback through a MediaBrowserCompat bound to PodcastMediaService. The browser is built in
 * OnCreate and connected in OnStart. On connect, MediaBrowserCallBacks installs a
 * MediaControllerCompat on the activity, and MediaControllerCallback forwards its metadata and
 * state changes into UpdateControlsFromMetadata and HandleStateChange. LiveData from the
 * activity-scoped PodcastViewModel arrives in OnChanged, which fills the adapters and picks a
 * default active episode. Episode taps, the play/pause and ±30 s buttons and the seek bar all act
 * on the controller, with seek bar progress kept in milliseconds and advanced by a ValueAnimator
 * while playing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Media;
using Android.Support.V4.Media.Session;
using Android.Text.Format;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using JallaTra.Android.Classes.Data;
using JallaTra.Android.Classes.UI.Podcasts;
using JallaTra.Core.Models;
using JallaTra.Core.Push;

namespace JallaTra.Android.Classes.UI.Podcast2 {
	/// <summary>
	/// The fragment itself receives LiveData changes, adapter selections, forwarded controller
	/// callbacks, button clicks, seek bar events and animator ticks.
	/// </summary>
	public class PodcastFragment : AndroidX.Fragment.App.Fragment, IObserver, IPodcastAdapterListener, IMediaControllerCallback, View.IOnClickListener, SeekBar.IOnSeekBarChangeListener, ValueAnimator.IAnimatorUpdateListener {
		private RecyclerView recyclerView;
		private PodcastAdapter adapter;
		private MediaControllerCallback mediaControllerCallback;
		private MediaBrowserCompat mediaBrowser;
		private ImageView playPauseBtn;
		private TextView podcastTitle;
		private ImageView fastForward;
		private ImageView rewind;
		private SeekBar seekBar;
		private TextView currentTime;
		private TextView totalDuration;
		/// <summary>
		/// Episode length in milliseconds, read from metadata; it is also the seek bar maximum and
		/// the animator's end value.
		/// </summary>
		private long episodeDuration;
		/// <summary>
		/// True while the user holds the seek bar thumb, so animator ticks do not overwrite the
		/// dragged position.
		/// </summary>
		private bool draggingScrubber;
		/// <summary>
		/// Moves seek bar progress from the current position to episodeDuration; each state change
		/// cancels it and may replace it.
		/// </summary>
		private ValueAnimator progressAnimator;
		private RecyclerView scheduledPodcastRecycler;
		private UpcomingPodcastAdapter upcomingPodcastAdapter;
		private AndroidX.RecyclerView.Widget.LinearLayoutManager upcomingPodcastLayoutManager;
		private ProgressDialog mSubscribeDialog;

		private TextView liveLabel;

		// Stores the list of podcasts we've fetched from the server
		private PodcastViewModel viewModel = new PodcastViewModel ();

		/// <summary>
		/// Besides naming the topic to subscribe to, its Identifier is the preference key under
		/// which the subscription result is stored.
		/// </summary>
		private PushTopic grinders_live_topic = new PushTopic ("grinders-live-now", "Grinders Live");

		public PodcastFragment () { }

		public override void OnCreate (Bundle savedInstanceState) {
			base.OnCreate (savedInstanceState);

			// Replaces the field-initialised instance with one scoped to the activity, so the
			// active podcast and lists outlive this fragment's recreation.
			viewModel = new ViewModelProvider (RequireActivity ()).Get (Java.Lang.Class.FromType (typeof (PodcastViewModel))) as PodcastViewModel;

			// The browser is only created here; connecting happens in OnStart.
			InitMediaBrowser ();
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			var root = inflater.Inflate (Resource.Layout.fragment_podcasts_2, container, false);

			return root;
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState) {
			base.OnViewCreated (view, savedInstanceState);

			scheduledPodcastRecycler = view.FindViewById<RecyclerView> (Resource.Id.recycler);

			podcastTitle = view.FindViewById<TextView> (Resource.Id.podcast_title);

			fastForward = view.FindViewById<ImageView> (Resource.Id.iv_fast_forward);
			rewind = view.FindViewById<ImageView> (Resource.Id.iv_rewind);
			currentTime = view.FindViewById<TextView> (Resource.Id.tv_current_time);
			totalDuration = view.FindViewById<TextView> (Resource.Id.tv_total_duration);

			seekBar = view.FindViewById<SeekBar> (Resource.Id.seek_bar);

			playPauseBtn = view.FindViewById<ImageView> (Resource.Id.iv_play_pause);

			recyclerView = view.FindViewById<RecyclerView> (Resource.Id.podcast_list);

			liveLabel = view.FindViewById<TextView> (Resource.Id.liveLabel);

			adapter = new PodcastAdapter (Activity, this);
			var layoutManager = new LinearLayoutManager (Activity);
			recyclerView.SetLayoutManager (layoutManager);
			recyclerView.SetAdapter (adapter);

			viewModel.updateSportAsync ();

			upcomingPodcastAdapter = new Classes.UI.Podcasts.UpcomingPodcastAdapter (Activity);

			upcomingPodcastLayoutManager = new LinearLayoutManager (Activity, LinearLayoutManager.Horizontal, false);

			// Null-conditional calls, so a layout without this recycler still works.
			scheduledPodcastRecycler?.SetAdapter (upcomingPodcastAdapter);
			scheduledPodcastRecycler?.SetLayoutManager (upcomingPodcastLayoutManager);

			// Runs on every view creation but shows a dialog only while the preference flag is
			// unset.
			promptGrindersLive ();
		}

		public override void OnActivityCreated (Bundle savedInstanceState) {
			base.OnActivityCreated (savedInstanceState);
			// The listeners can only be attached once OnViewCreated has found the views.
			SetupControls ();
		}

		public override void OnStart () {
			base.OnStart ();

			// Start the media browser, or hook up media controls to the already started browser
			if (mediaBrowser.IsConnected) {
				// If connected but the activity has no controller, build one from the session
				// token. Otherwise re-register the callback that OnStop removed, so updates resume
				// without creating a second controller.
				if (MediaControllerCompat.GetMediaController (Activity) == null) {
					RegisterMediaController (mediaBrowser.SessionToken);
				} else if (mediaControllerCallback != null) {
					MediaControllerCompat.GetMediaController (Activity).RegisterCallback (mediaControllerCallback);
				}

				// No callback fires for state that already exists, so the UI is synced by hand
				// here.
				UpdateControlsFromController ();
			} else {
				// On a first connect, registration and syncing happen in
				// MediaBrowserCallBacks.OnConnected.
				mediaBrowser.Connect ();
			}
		}

		public override void OnStop () {
			base.OnStop ();

			// Stops the animator from updating the seek bar while the fragment is not visible.
			progressAnimator?.Cancel ();

			// Mirrors the registration in OnStart, so the callback is registered at most once
			// across start/stop cycles.
			if (mediaBrowser.IsConnected && MediaControllerCompat.GetMediaController (Activity) != null && mediaControllerCallback != null) {
				MediaControllerCompat.GetMediaController (Activity).UnregisterCallback (mediaControllerCallback);
			}
		}

		private void UpdateControlsFromController () {
			var controller = MediaControllerCompat.GetMediaController (Activity);

			if (controller != null) {
				var metadata = controller.Metadata;

				// Without metadata nothing has been loaded into the session, so the controls keep
				// their current values.
				if (metadata != null) {
					HandleStateChange (controller.PlaybackState.State, controller.PlaybackState.Position);
					UpdateControlsFromMetadata (metadata);
				}
			}
		}


		/// <summary>
		/// All three buttons share this fragment as listener; OnClick tells them apart by the
		/// view's Tag.
		/// </summary>
		public void SetupControls () {
			// Attach a listener to the button.
			playPauseBtn.SetOnClickListener (this);
			fastForward.SetOnClickListener (this);
			rewind.SetOnClickListener (this);

			seekBar.SetOnSeekBarChangeListener (this);
		}

		void RegisterMediaController (MediaSessionCompat.Token token) {
			MediaControllerCompat mediaController = new MediaControllerCompat (Activity, token);
			// Storing the controller on the activity is what lets every other method find it
			// through GetMediaController(Activity).
			MediaControllerCompat.SetMediaController (Activity, mediaController);

			// Kept in a field so OnStart and OnStop can re-register and unregister the same
			// instance.
			mediaControllerCallback = new MediaControllerCallback (this);
			mediaController.RegisterCallback (mediaControllerCallback);
		}

		void InitMediaBrowser () {
			mediaBrowser = new MediaBrowserCompat (Activity, new ComponentName (Activity, Java.Lang.Class.FromType (typeof (PodcastMediaService))), new MediaBrowserCallBacks (this), null);
		}

		public override void OnResume () {
			base.OnResume ();

			// The fragment is both lifecycle owner and observer, so all three feeds are delivered
			// to OnChanged.
			viewModel.currentPodcast.Observe (this, this);
			viewModel.podcastList.Observe (this, this);
			viewModel.scheduledPodcasts.Observe (this, this);
			// Requests upcoming shows on every resume; results arrive through scheduledPodcasts.
			viewModel.GetUpcomingShows ();
		}

		public override void OnPause () {
			base.OnPause ();

			viewModel.currentPodcast.RemoveObserver (this);
		}

		private void promptGrindersLive () {
			// The flag is set before the dialog appears, so cancelling or dismissing it also
			// counts as having asked.
			var hasPromptedForNotifications = Xamarin.Essentials.Preferences.Get ("HAS_SHOWN_PUSH_ASK", false);
			var pushManager = PushManager.Manager;

			if (!hasPromptedForNotifications) {
				// Set so we dont prompt again.
				Xamarin.Essentials.Preferences.Set ("HAS_SHOWN_PUSH_ASK", true);

				Activity.RunOnUiThread (() => {
					var builder = new AlertDialog.Builder (Activity);

					builder.SetTitle ("Alerts");
					builder.SetMessage ("Would you like push notifications when Grinders Live Starts?");
					builder.SetCancelable (true);

					builder.SetNeutralButton ("Cancel", (a, b) => { });

					builder.SetPositiveButton ("Sure", (a, b) => {
						var message = $"{"Subscribing to"} {grinders_live_topic.Title}";

						// The progress dialog stays up until the subscription task finishes and
						// subscribeToTopic dismisses it.
						mSubscribeDialog = ProgressDialog.Show (Activity,
							"Please wait",
							message);

						subscribeToTopic (pushManager, grinders_live_topic);
					});

					builder.Show ();
				});
			}
		}

		/// <summary>
		/// userId stays null when no user is signed in, and the subscription is still attempted.
		/// </summary>
		public void subscribeToTopic (PushManager pushManager, PushTopic currentTopic) {
			string userId = null;

			if (DataManager.Manager.thisUser != null) {
				userId = DataManager.Manager.thisUser.data.results.id.ToString ();
			}

			pushManager.SubscribeToTopic (currentTopic.Identifier, userId)
				.ContinueWith (task => {
					// On failure or cancellation, only the dialog is dismissed and no preference
					// is written.
					if (task.IsFaulted || task.IsCanceled) {
						Activity?.RunOnUiThread (() => mSubscribeDialog?.Dismiss ());
						return;
					}
					var success = task.Result;
					Activity?.RunOnUiThread (() => {
						// Records whether the subscription succeeded, keyed by the topic
						// identifier.
						Xamarin.Essentials.Preferences.Set (grinders_live_topic.Identifier, success);

						mSubscribeDialog?.Dismiss ();
					});
				});
		}

		public void PremiumPrompt () {
			// Declared before the handlers so they can dismiss it; they only run after Show has
			// assigned it.
			AlertDialog dialog = null;

			var builder = new AlertDialog.Builder (Activity);

			builder.SetTitle ("Premium");
			builder.SetMessage ("This is a premium feature. Please login to access, or click Learn More to gain access.");
			builder.SetPositiveButton ("Login", (sender, args) => {
				dialog.Dismiss();
				EventLogger.Logger.logEvent("podcast_page_premium_alert_login_clicked");
				AndroidX.Navigation.Navigation.FindNavController(View).Navigate(Resource.Id.action_global_loginFrag);
			});
			builder.SetNegativeButton ("cancel", (sender, args) => {
				EventLogger.Logger.logEvent("podcast_page_premium_alert_cancel_clicked");
				dialog.Dismiss ();
			});
			builder.SetNeutralButton ("Learn More", (sender, args) => {
				EventLogger.Logger.logEvent("podcast_page_premium_alert_learn_more_clicked");
				dialog?.Dismiss();
				var navController = AndroidX.Navigation.Navigation.FindNavController (Activity, Resource.Id.nav_host_fragment);

				var arguments = new Bundle ();
				// The premium info screen receives the preferred sport's Id, cast to int.
				arguments.PutInt ("SPORT_ID_KEY", (int)((IModelObject)DataManager.Manager.PreferredSport).Id);

				navController.Navigate (Resource.Id.action_open_premium_info, arguments);
			});

			dialog = builder.Show();
			EventLogger.Logger.logEvent("podcast_page_premium_alert_shown");
		}

		/// <summary>
		/// Single sink for all observed LiveData, dispatched by runtime type; values of other types
		/// are ignored.
		/// </summary>
		public void OnChanged (Java.Lang.Object p0) {
			if (p0 is PodcastListWrapper podcasts) {
				adapter.UpdateVideos (podcasts.podcasts);
				
				// A default is chosen only when nothing is active, so list refreshes never
				// override the user's pick. An empty list leaves it null, and TogglePlayPause then
				// does nothing.
				if(viewModel.activePodcast == null && podcasts.podcasts.Any ())
				{
					viewModel.activePodcast = podcasts.podcasts [0];
					podcastTitle.Text = viewModel.activePodcast.Title;
				}
			}

			if (p0 is ScheduledPodcasts scheduledPodcasts) {
				var shows = new List<UpcomingShow> ();

				// Only the dictionary values are kept, in the dictionary's enumeration order.
				foreach(KeyValuePair<string, UpcomingShow> show in scheduledPodcasts.upcomingShows.ToList ()) {
					shows.Add (show.Value);
				}

				upcomingPodcastAdapter.SetShows (shows);
			}
		}

		/// <summary>
		/// Sends the episode URL and display metadata to the service; if there is no controller
		/// yet, nothing happens.
		/// </summary>
		private void StartPlaying (IFeedItem podcast) {
			var controller = MediaControllerCompat.GetMediaController (Activity);

			// Need to include this metadata for android auto
			var startMetadata = new Bundle ();
			startMetadata.PutString (MediaMetadataCompat.MetadataKeyTitle, podcast.Title);
			startMetadata.PutString (MediaMetadataCompat.MetadataKeyArtist, podcast.Description);
			if (podcast?.Image?.url != null) {
				startMetadata.PutString (MediaMetadataCompat.MetadataKeyAlbumArtUri, podcast?.Image?.url);
			}

			// The Uri should be the direct stream path to the episode
			controller?.GetTransportControls ().PlayFromUri (global::Android.Net.Uri.Parse (podcast.url), startMetadata);
		}

		/// <summary>
		/// Free items play directly. Premium items need the item's product, and core items may fall
		/// back to hasMainIncentives; anything else shows the premium prompt.
		/// </summary>
		public void OnSelectedPodcast (IFeedItem feedItem) {
			if (feedItem.isPremium) {
				// If this item was released prior to upgrading we'll allow it - otherwise they need to have premium
				var hasProduct = DataManager.Manager.hasProductWithId(feedItem.product_id);

				if (!hasProduct && feedItem.isCore) {
					hasProduct = DataManager.Manager.hasMainIncentives();
				}

				if (hasProduct) {
					SetActivePodcastAndPlay (feedItem);
				} else {
					PremiumPrompt ();
				}
			} else {
				SetActivePodcastAndPlay (feedItem);
			}
		}

		/// <summary>
		/// Sets the current podcast and plays. If they selected the podcast currently playing, it toggles it to pause/resume
		/// </summary>
		private void SetActivePodcastAndPlay (IFeedItem feedItem) {
			// If the podcast is the same as the current, we've clicked directly on it and we should play/pause
			if (feedItem == viewModel.activePodcast) {
				var controller = MediaControllerCompat.GetMediaController (Activity);
				// A missing playback state is treated as stopped, so playback starts.
				if (controller.PlaybackState != null) {
					var state = controller.PlaybackState.State;
					if (state == PlaybackStateCompat.StatePlaying) {
						controller.GetTransportControls ().Pause ();
					} else {
						StartPlaying (feedItem);
					}
				} else {
					StartPlaying (feedItem);
				}
			} else {
				// If the item doesn't exist, we start and go from there.
				// Also, if the active item is not the same, we play - it gets the new item from the viewmodel
				StartPlaying (feedItem);
				// A different item starts first; it then becomes active and its title is shown.
				viewModel.activePodcast = feedItem;
				podcastTitle.Text = viewModel.activePodcast.Title;
			}
		}

		/// <summary>
		/// If this is called, it is by a direct mediacontroller.
		/// So it just tries to get the controller, and as long as there is an active podcast
		/// it gets the status and pauses/resumes
		/// </summary>
		private void TogglePlayPause () {
			// Nothing can play until OnChanged or a selection has set an active podcast.
			if (viewModel.activePodcast == null) {
				return;
			}

			var controller = MediaControllerCompat.GetMediaController (Activity);
			if (controller.PlaybackState != null) {
				// Toggle play / pause depending on value
				var state = controller.PlaybackState.State;
				if (state == PlaybackStateCompat.StatePlaying) {
					controller.GetTransportControls ().Pause ();
				} else {
					StartPlaying (viewModel.activePodcast);
				}
			} else {
				StartPlaying (viewModel.activePodcast);
			}
		}

		private void SeekBy (int seconds) {
			var controller = MediaControllerCompat.GetMediaController (Activity);

			// Calculate the other position and jump there
			var playbackState = controller.PlaybackState;
			var current = playbackState.Position;
			if (playbackState.State == PlaybackStateCompat.StatePlaying) {
				// Position is a snapshot taken at LastPositionUpdateTime, so while playing the
				// elapsed realtime, scaled by speed, is added. Example: position 60000 ms,
				// snapshot 2000 ms ago, speed 1.0, gives 62000; SeekBy(30) then seeks to 92000.
				current += (long)((SystemClock.ElapsedRealtime () - playbackState.LastPositionUpdateTime) * playbackState.PlaybackSpeed);
			}
			// Seconds become milliseconds; the result is not clamped to the episode's range.
			var position = current + seconds * 1000;
			controller.GetTransportControls ().SeekTo (position);
		}

		private void UpdateControls () {
		}

		/// <summary>
		/// Takes in a Metadata object (from the MediaBrowser). Grabs duration and updates view components along with that
		/// </summary>
		/// <param name="metadata"></param>
		private void UpdateControlsFromMetadata (MediaMetadataCompat metadata) {
			// Duration in milliseconds; FormatElapsedTime takes seconds, so 3725000 ms becomes
			// 3725 s and is shown as "1:02:05".
			episodeDuration = metadata.GetLong (MediaMetadataCompat.MetadataKeyDuration);
			totalDuration.Text = DateUtils.FormatElapsedTime (episodeDuration / 1000);
			// Seek bar units are milliseconds, so progress and position values map one to one.
			seekBar.Max = (int)episodeDuration;
		}

		private void HandleStateChange (int state, long position) {
			// Drops any running animation so two animators never drive the bar at once.
			progressAnimator?.Cancel ();
			progressAnimator = null;

			var controllerIsPlaying = state == PlaybackStateCompat.StatePlaying;

			// The button's Activated state reflects playing versus not playing.
			playPauseBtn.Activated = controllerIsPlaying;

			int progress = (int)position;
			seekBar.Progress = progress;

			// Only a playing stream animates; when paused, the bar stays at the reported position.
			if (controllerIsPlaying) {
				AnimateScrubber (progress);
			}
		}

		public void OnPlaybackStateChanged (PlaybackStateCompat state) {
			HandleStateChange (state.State, state.Position);
		}

		public void OnMetadataChanged (MediaMetadataCompat metadata) {
			UpdateControlsFromMetadata (metadata);
		}

		public void OnClick (View v) {
			var tag = v?.Tag?.ToString ();
			if (tag == "PLAY_PAUSE") {
				TogglePlayPause ();
			} else if (tag == "FAST_FORWARD") {
				SeekBy (30);
			} else if (tag == "REWIND") {
				SeekBy (-30);
			}
		}

		private void AnimateScrubber (int progress) {
			// Do the interpolation in integer space to retain
			// more accuracy rather than if we converted the 
			// durations into seconds.
			var timeToEnd = (episodeDuration - progress) / 1;

			// Negative when the position is past the duration, as when metadata carries no
			// duration and GetLong yields 0. The time views are then hidden and the live label is
			// shown.
			if (timeToEnd < 0) {
				totalDuration.Visibility = ViewStates.Gone;
				currentTime.Visibility = ViewStates.Gone;
				seekBar.Visibility = ViewStates.Invisible;
				liveLabel.Visibility = ViewStates.Visible;
				return;
			} else {
				totalDuration.Visibility = ViewStates.Visible;
				currentTime.Visibility = ViewStates.Visible;
				seekBar.Visibility = ViewStates.Visible;
				liveLabel.Visibility = ViewStates.Gone;
			}
			var prog = new int[] { progress, (int)episodeDuration };

			progressAnimator = ValueAnimator.OfInt (prog);
			if (progressAnimator != null) {
				// A linear interpolator with a duration equal to the remaining time advances
				// progress by one unit per millisecond.
				progressAnimator.SetDuration (timeToEnd);
				progressAnimator.SetInterpolator (new LinearInterpolator ());
				progressAnimator.AddUpdateListener (this);
				progressAnimator.Start ();
			}
		}

		public void OnAnimationUpdate (ValueAnimator animation) {
			// Dragging cancels the animation; the next playback state change after the seek starts
			// a new one.
			if (draggingScrubber) {
				progressAnimator?.Cancel ();
			} else {
				seekBar.Progress = (int)progressAnimator.AnimatedValue;
			}
		}

		public void OnProgressChanged (SeekBar seekBar, int progress, bool fromUser) {
			// Fires for animator ticks and for drags alike, so the elapsed label follows the thumb
			// either way.
			currentTime.Text = DateUtils.FormatElapsedTime (progress / 1000);
		}

		public void OnStartTrackingTouch (SeekBar seekBar) {
			draggingScrubber = true;
		}

		public void OnStopTrackingTouch (SeekBar seekBar) {
			draggingScrubber = false;

			var controller = MediaControllerCompat.GetMediaController (Activity);
			if (controller?.PlaybackState != null) {
				// Releasing the thumb commits the drag as a seek; with no playback state, the bar
				// snaps back to zero.
				controller.GetTransportControls ().SeekTo (seekBar.Progress);
			} else {
				seekBar.Progress = 0;
			}
		}

		/// <summary>
		/// Receives the result of the Connect call made in OnStart; only OnConnected adds
		/// behaviour.
		/// </summary>
		public class MediaBrowserCallBacks : MediaBrowserCompat.ConnectionCallback {
			PodcastFragment fragment;

			public MediaBrowserCallBacks (PodcastFragment fragment) {
				this.fragment = fragment;
			}

			public override void OnConnected () {
				base.OnConnected ();

				fragment.RegisterMediaController (fragment.mediaBrowser.SessionToken);
				fragment.UpdateControlsFromController ();
			}

			public override void OnConnectionSuspended () {
				base.OnConnectionSuspended ();
			}

			public override void OnConnectionFailed () {
				base.OnConnectionFailed ();
			}
		}

		/// <summary>
		/// Relays controller events through IMediaControllerCallback, so the fragment updates its
		/// controls.
		/// </summary>
		class MediaControllerCallback : MediaControllerCompat.Callback {
			IMediaControllerCallback mediaControllerCallback;

			public MediaControllerCallback (IMediaControllerCallback mediaControllerCallback) {
				this.mediaControllerCallback = mediaControllerCallback;
			}

			public override void OnMetadataChanged (MediaMetadataCompat metadata) {
				base.OnMetadataChanged (metadata);

				mediaControllerCallback.OnMetadataChanged (metadata);
			}

			public override void OnPlaybackStateChanged (PlaybackStateCompat state) {
				base.OnPlaybackStateChanged (state);

				mediaControllerCallback.OnPlaybackStateChanged (state);
			}
		}
	}
}
