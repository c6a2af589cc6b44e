/*
 * Property-only types shaped for Json.NET deserialization of a video feed. BrightcoveFeed holds
 * its videos, and each BrightcoveVideo holds its renditions. With no attributes present, Json.NET
 * matches JSON keys to these property names and ignores case by default.
 */
using Newtonsoft.Json;

namespace GarroTo.Windows.Services
{
    public class BrightcoveRendition
    {
        public int FrameHeight { get; set; }

        public int FrameWidth { get; set; }

        /// <summary>
        /// ID and Size are doubles rather than integers. Fractional or very large JSON numbers
        /// still deserialize into them.
        /// </summary>
        public double ID { get; set; }

        public double Size { get; set; }
        public string URL { get; set; }

        public double VideoDuration { get; set; }

        public string DisplayName { get; set; }

        public string VideoCodec { get; set; }
    }

    public class BrightcoveVideo
    {
        public long id { get; set; }

        public string name { get; set; }

        public string shortDescription { get; set; }

        public string longDescription { get; set; }

        public string videoStillURL { get; set; }

        public string thumbnailURL { get; set; }

        public string referenceId { get; set; }

        public long length { get; set; }

        public string economics { get; set; }

        public long playsTotal { get; set; }

        public long playsTrailingWeek { get; set; }

        public string FLVURL { get; set; }

        /// <summary>
        /// Stays null when the JSON has no matching key. When present, the entries follow the order
        /// of the JSON array.
        /// </summary>
        public BrightcoveRendition[] Renditions { get; set; }


        public BrightcoveRendition FLVFullLength { get; set; }
    }

    public class BrightcoveFeed
    {
        public long id { get; set; }

        public string referenceId { get; set; }

        public string name { get; set; }

        public string shortDescription { get; set; }

        /// <summary>
        /// videoIds and videos are separate arrays. Nothing in these types keeps them the same
        /// length or in the same order.
        /// </summary>
        public long[] videoIds { get; set; }

        public BrightcoveVideo[] videos { get; set; }
    }
}
