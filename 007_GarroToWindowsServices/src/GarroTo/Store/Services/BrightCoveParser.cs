/*
 * Maps a deserialized BrightcoveFeed to a new ObservableCollection of VideoModel, with one item
 * per video in feed order. Each item gets the id, name, descriptions and image URLs, and FLVURL
 * becomes the playback URL. Renditions and play counts are not carried over.
 */
using GarroTo.Store.Models;
using System.Collections.ObjectModel;

namespace GarroTo.Store.Services
{
    public class BrightcoveParser
    {
        public ObservableCollection<VideoModel> GetVideoData(GarroTo.Windows.Services.BrightcoveFeed feed)
        {
            var result = new ObservableCollection<VideoModel>();
            // feed.videos has to be non-null here. An empty array gives an empty collection.
            foreach (var sr in feed.videos)
            {
                var item = new VideoModel ();
                item.Id = sr.id;
                item.LongDescription = sr.longDescription;
                item.Name = sr.name;
                item.ShortDescription = sr.shortDescription;
                item.ThumbnailUrl = sr.thumbnailURL;
                item.VideoStillUrl = sr.videoStillURL;
                item.VideoUrl = sr.FLVURL;
                result.Add(item);
            }

            return result;
        }
    }
}
