using System.Windows.Input;
using App.Platform.Extensions;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    /// <summary>
    /// Plays Url: Vimeo and YouTube links in the embedded web player, other links and local files in
    /// the native VideoView. The thumbnail covers it until playback starts (at once with Autoplay,
    /// else on the first tap); later taps run VideoViewClickCommand.
    /// </summary>
    public class SmartVideoView : Grid
    {
        private readonly Image _thumbnail = new Image { Aspect = Aspect.AspectFill };
        private readonly EmbeddedVideoWebView _webView = new EmbeddedVideoWebView { IsVisible = false };
        private string _url;

        public SmartVideoView()
        {
            Children.Add(VideoView);
            Children.Add(_webView);
            Children.Add(_thumbnail);
            _webView.StatusChanged = status => StatusChanged?.Invoke(status);
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
        }

        public event Action<VideoNetworksStatus> StatusChanged;

        public VideoView VideoView { get; } = new VideoView();

        public bool Autoplay { get; set; }

        public bool IsLoopEnabled { get; set; }

        public ICommand VideoViewClickCommand { get; set; }

        /// <summary>
        /// The watched part of the video, from 0 to 1.
        /// </summary>
        public float Percent => _webView.IsVisible ? _webView.Percent
            : VideoView.Playback?.Duration > 0 ? (float)(VideoView.Playback.CurrentTime / VideoView.Playback.Duration) : 0;

        public string ThumbnailUrl
        {
            set => _thumbnail.SourceFromCache(value);
        }

        public string Url
        {
            get => _url;
            set
            {
                _url = value;
                _thumbnail.IsVisible = true;
                if (Autoplay)
                    Play();
            }
        }

        /// <summary>
        /// Pausing ends the viewing, so End is raised with the Percent reached.
        /// </summary>
        public async Task Pause()
        {
            if (_webView.IsVisible)
                await _webView.Pause();
            else
                _ = VideoView.PauseAsync();
            StatusChanged?.Invoke(VideoNetworksStatus.End);
        }

        private void OnTapped()
        {
            if (_thumbnail.IsVisible && !Autoplay)
                Play();
            else
                VideoViewClickCommand?.Execute(null);
        }

        private void Play()
        {
            if (string.IsNullOrEmpty(_url))
                return;
            _thumbnail.IsVisible = false;
            var embedCode = VideoNetworks.EmbedVideoCode(_url, -1, -1, IsLoopEnabled);
            _webView.IsVisible = embedCode != "";
            VideoView.IsVisible = !_webView.IsVisible;
            if (_webView.IsVisible)
            {
                _webView.Source = new HtmlWebViewSource { Html = embedCode, BaseUrl = _url };
                return;
            }
            _ = VideoView.ConfigureAsync(IsLoopEnabled);
            _ = File.Exists(_url) ? VideoView.PlayFileAsync(_url) : VideoView.PlayAsync(_url);
            StatusChanged?.Invoke(VideoNetworksStatus.Start);
        }
    }
}
