using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using GarroTo.Store.Models;
using GarroTo.Store.Services;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models.Types;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;

namespace GarroTo.Windows.Services
{
    /// <summary>
    /// Reads the Brightcove playlist whose reference id is the video code ("NATIONAL", "CAN",
    /// "WORLD" or a location's VideoCode) and maps its videos with BrightcoveParser.
    /// </summary>
    public class BrightcoveVideoFeedService : IVideoFeedService
    {
        private const string PlaylistUrl = "http://api.brightcove.example/services/library?command=find_playlist_by_reference_id&reference_id={0}&media_delivery=http&token={1}";
        private const string ReadToken = "YOUR_BRIGHTCOVE_READ_TOKEN";

        private readonly BrightcoveParser _parser = new BrightcoveParser();

        /// <summary>
        /// Parses a fixed embedded sample playlist, for design-time data.
        /// </summary>
        public ObservableCollection<VideoModel> GetVideos()
        {
            const string json = @"{
	""id"": 1, ""referenceId"": ""NATIONAL"", ""name"": ""National weather"", ""videoIds"": [11, 12],
	""videos"": [
		{ ""id"": 11, ""name"": ""Storms move east"", ""shortDescription"": ""A line of thunderstorms crosses the Ohio Valley tonight, with gusty winds."", ""longDescription"": ""A cold front pushes storms east."", ""thumbnailURL"": """", ""videoStillURL"": """", ""FLVURL"": """" },
		{ ""id"": 12, ""name"": ""Heat builds in the South"", ""shortDescription"": ""Highs near 100 through the weekend."", ""longDescription"": ""High pressure keeps the South hot."", ""thumbnailURL"": """", ""videoStillURL"": """", ""FLVURL"": """" }
	]
}";
            return _parser.GetVideoData(JsonConvert.DeserializeObject<BrightcoveFeed>(json));
        }

        /// <summary>
        /// Never returns null: a failed request or an unreadable feed gives an empty collection and
        /// sends an ErrorMessageTypeMessage; an unknown code (the feed answers null) gives an empty
        /// collection. A video without a short description gets an empty one.
        /// </summary>
        public async Task<ObservableCollection<VideoModel>> GetVideosAsync(string videoCode)
        {
            string json;
            try
            {
                var handler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate };
                var httpClient = new HttpClient(handler);
                json = await httpClient.GetStringAsync(new Uri(string.Format(PlaylistUrl, Uri.EscapeDataString(videoCode), ReadToken)));
            }
            catch (Exception)
            {
                Messenger.Default.Send(new ErrorMessageTypeMessage { ErrorCode = ErrorCodeType.FailedToGetVideos });
                return new ObservableCollection<VideoModel>();
            }

            ObservableCollection<VideoModel> videos;
            try
            {
                var feed = JsonConvert.DeserializeObject<BrightcoveFeed>(json);
                if (feed == null || feed.videos == null)
                {
                    return new ObservableCollection<VideoModel>();
                }
                videos = _parser.GetVideoData(feed);
            }
            catch (Exception)
            {
                Messenger.Default.Send(new ErrorMessageTypeMessage { ErrorCode = ErrorCodeType.FailedParsingVideos });
                return new ObservableCollection<VideoModel>();
            }

            foreach (var video in videos)
            {
                video.ShortDescription = video.ShortDescription ?? "";
            }
            return videos;
        }
    }
}
