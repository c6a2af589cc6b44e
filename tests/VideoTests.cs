/*
 * Fetches video lists from the feed through the server fixture and checks how feed entries map to
 * video models. It also covers an unknown code and a failed network call, both of which give an
 * empty list. Only the failed call sends an ErrorMessageTypeMessage over Messenger.Default;
 * neither case throws.
 */
using System.Linq;
using System.Threading.Tasks;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Services;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace GarroTo.Tests
{
    [Collection("server")]
    public class VideoTests
    {
        [Fact]
        public async Task VideosOfAVideoCode()
        {
            var videos = await new BrightcoveVideoFeedService().GetVideosAsync("CAN");

            Assert.Equal(new[] { "Prairie cold snap", "Lake-effect snow" }, videos.Select(v => v.Name));
            Assert.Equal("Arctic air settles over the Prairies.", videos[0].ShortDescription);
            // The feed has no short description for this video; the view model needs one.
            Assert.Equal("", videos[1].ShortDescription);
            Assert.Equal(103, videos[1].Id);
            // The URL ends with the video code and id, e.g. "/CAN/103.mp4".
            Assert.EndsWith("/CAN/103.mp4", videos[1].VideoUrl);
        }

        [Fact]
        public async Task UnknownCodeOrNoNetworkAnswerGivesNoVideos()
        {
            var service = new BrightcoveVideoFeedService();
            ErrorCodeType? error = null;
            var receiver = new object();
            // A separate object is the recipient, so exactly this registration can be removed
            // afterwards.
            Messenger.Default.Register<ErrorMessageTypeMessage>(receiver, m => error = m.ErrorCode, true);

            Assert.Empty(await service.GetVideosAsync("NOWHERE"));
            // An unknown code yields an empty list and sends no error message.
            Assert.Null(error);
            using (new Offline())
            {
                // Inside the Offline scope the call also yields an empty list, but this time the
                // error message is expected.
                Assert.Empty(await service.GetVideosAsync("WORLD"));
            }
            Messenger.Default.Unregister(receiver);
            // The captured code comes from the offline call, since the unknown-code call sent
            // none.
            Assert.Equal(ErrorCodeType.FailedToGetVideos, error);
        }
    }
}
