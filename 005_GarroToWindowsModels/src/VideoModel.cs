/*
 * One video as the app shows it, produced by BrightcoveParser from a feed; after GetVideosAsync,
 * ShortDescription is never null.
 */
namespace GarroTo.Store.Models
{
    public class VideoModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
        public string ThumbnailUrl { get; set; }
        public string VideoStillUrl { get; set; }
        public string VideoUrl { get; set; }
    }
}
