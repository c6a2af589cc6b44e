/*
 * Design-time counterpart of the video view model that fills its properties with fixed sample
 * content. Initialize resolves the feed service, sets a sample active location and loads a list
 * through the feed service's synchronous GetVideos, cutting long descriptions the same way as the
 * runtime view model. Its command and messenger setup methods are empty, so it neither plays
 * videos nor follows location changes.
 */
using System.Collections.ObjectModel;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GalaSoft.MvvmLight.Ioc;
using GarroTo.Store.Models;

namespace GarroTo.Windows.Phone.ViewModels
{
   #region Public Class VideoViewModelDesign (Internal) --------------------------------------
   public class VideoViewModelDesign : CaltetoViewModelBase, IVideoViewModel
   {
      #region Private Fields (2)

      private ObservableCollection<VideoModel> _videos;
      /// <summary>
      /// Resolved in Initialize before GetVideos runs, and GetVideos depends on it.
      /// </summary>
      private IVideoFeedService _videoFeedService;

      #endregion Private Fields

      #region Public Properties (2)

      /// <summary>
      /// Gets and sets the ActiveLocation
      /// </summary>
      public LocationModel ActiveLocation { get; set; }

      /// <summary>
      /// Gets and sets the Videos
      /// </summary>
      public ObservableCollection<VideoModel> Videos
      {
         get { return _videos; }
         set
         {
            _videos = value;
            RaisePropertyChanged(() => Videos);
         }
      }
      #endregion Public Properties

      #region Constructors (1)

      public VideoViewModelDesign()
      {
         if (IsInitialized)
         {
            return;
         }
         Initialize();
         IsInitialized = true;
      }

      #endregion Constructors

      #region Public Methods (2)

      public override void Initialize()
      {
         base.Initialize();

         _videoFeedService = SimpleIoc.Default.GetInstance<IVideoFeedService>();

         // Gives bindings on the active location a value in the designer, since no location
         // message arrives there to set one.
         ActiveLocation = new LocationModel
            {
               DisplayName = "State College",
               FullName = "State College, PA",
               Nickname = "State College"
            };

         InitializeCommands();
         InitializeMessenger();
         //Fake data for design time
         GetVideos("");
      }

      public void GetVideos(string videoCode)
      {
         ObservableCollection<VideoModel> videosModel = _videoFeedService.GetVideos();
         foreach (var videoModel in videosModel)
         {
            // Same rule as the runtime view model: texts over 50 characters keep their first 50
            // and gain "...", so 60 characters become 53.
            if (videoModel.ShortDescription.Length > 50)
            {
               videoModel.ShortDescription = videoModel.ShortDescription.Substring(0, 50) + "...";
            }
         }
         // Assigned only after the loop, so the designer shows the shortened descriptions.
         Videos = videosModel;
      }
      #endregion Public Methods

      #region Private Methods (2)

      private void InitializeCommands()
      {
      }

      private void InitializeMessenger()
      {
      }

      #endregion Private Methods
   }
   #endregion
}
