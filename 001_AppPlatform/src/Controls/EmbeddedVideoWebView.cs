using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Forms;
using App.Platform.Utils;

namespace App.Platform.Controls
{
	public class EmbeddedVideoWebView : NonScrollingWebView
	{
		/// <summary>
		/// Gates the Playing status that getcurrenttime reports raise while not paused.
		/// </summary>
		public bool EnableTimeTracking => Device.RuntimePlatform == Device.Android;

		private bool _paused = false;

		public float Duration { get; private set; }

		public float Percent { get; private set; }

		public float Seconds { get; private set; }

		/// <summary>
		/// Receives each status; it is null-checked before every call.
		/// </summary>
		public Action<VideoNetworksStatus> StatusChanged;

		public EmbeddedVideoWebView()
		{
			Navigating += EmbeddedVideoWebView_Navigating;
			Effects.Add(new App.Platform.Effects.TransparentBackgroundEffect());            
		}

		private void EmbeddedVideoWebView_Navigating(object sender, WebNavigatingEventArgs e) {

			// Cancelling keeps the WebView on the player page, since these URLs only carry
			// messages.
			if (e.Url.StartsWith("player://")) {
				e.Cancel = true;
				var uri = new Uri(e.Url);
                // Any player message other than a time or duration report clears the paused flag; only a pause message sets it again.
                if (uri.Host != "getcurrenttime" && uri.Host != "duration") _paused = false;

				if (uri.Host == "start") {
					ParseTime(uri);
					StatusChanged?.Invoke(VideoNetworksStatus.Start);
				} else if (uri.Host == "play") {
					ParseTime(uri);
					StatusChanged?.Invoke(VideoNetworksStatus.Play);
				} else if (uri.Host == "pause") {
					_paused = true;
					ParseTime(uri);
					StatusChanged?.Invoke(VideoNetworksStatus.Pause);
				} else if (uri.Host == "ended") {
					StatusChanged?.Invoke(VideoNetworksStatus.Ended);
				} else if (uri.Host == "getcurrenttime") {
					// Invariant culture keeps the dot decimal separator on any device locale; a
					// missing or bad value leaves 0.
					float.TryParse(HttpUtility.ParseQueryString(uri.Query).Get("time"), NumberStyles.Float, CultureInfo.InvariantCulture, out var time);
					Seconds = time;
					GetCurrentPercent();
					if (!_paused && EnableTimeTracking) {
						StatusChanged?.Invoke(VideoNetworksStatus.Playing);
					}
				} else if (uri.Host == "duration") {
					float.TryParse(HttpUtility.ParseQueryString(uri.Query).Get("time"), NumberStyles.Float, CultureInfo.InvariantCulture, out var time);
					Duration = time;
				}
			}
		}

		/// <summary>
		/// Percent is a fraction of the duration, e.g. 30 seconds of 120 gives 0.25; with Duration
		/// 0 the old value stays.
		/// </summary>
		public void GetCurrentPercent() {
			if (Duration != 0) {
				Percent = (Seconds / Duration * 100 / 100);
			}
		}

		/// <summary>
		/// Takes a fraction, not a percentage: 0.25 of a 120-second video seeks to 30 seconds.
		/// Script errors are swallowed.
		/// </summary>
		public async void SetCurrentPercent(float percent) {
			try {
				var time = Duration * percent;
				await EvaluateJavaScriptAsync($"player.setCurrentTime({time.ToString(CultureInfo.InvariantCulture)})");
			} catch (Exception) {
			}
		}

		public async Task Pause() {
			// When already paused, the Pause status is raised again without calling the player.
			if (_paused) {
				StatusChanged?.Invoke(VideoNetworksStatus.Pause);
				return;
			}

			try {
				await EvaluateJavaScriptAsync("player.pause()");
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Each of duration, percent and seconds that is missing or unparsable becomes 0 and
		/// overwrites the previous value.
		/// </summary>
		void ParseTime(Uri url) {

			var durationQuery = HttpUtility.ParseQueryString(url.Query).Get("duration");
			var percentQuery = HttpUtility.ParseQueryString(url.Query).Get("percent");
			var secondsQuery = HttpUtility.ParseQueryString(url.Query).Get("seconds");

            float time;

			float.TryParse(durationQuery, NumberStyles.Float, CultureInfo.InvariantCulture, out time);
			Duration = time;

			float.TryParse(percentQuery, NumberStyles.Float, CultureInfo.InvariantCulture, out time);
			Percent = time;

			float.TryParse(secondsQuery, NumberStyles.Float, CultureInfo.InvariantCulture, out time);
			Seconds = time;
		}

	}
}
