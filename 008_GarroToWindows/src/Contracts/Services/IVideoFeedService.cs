using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GarroTo.Store.Models;

namespace GarroTo.Windows.Contracts.Services
{
    /// <summary>
    /// The videos of a video code.
    /// </summary>
    public interface IVideoFeedService
    {
        ObservableCollection<VideoModel> GetVideos();
        Task<ObservableCollection<VideoModel>> GetVideosAsync(string videoCode);
    }
}
