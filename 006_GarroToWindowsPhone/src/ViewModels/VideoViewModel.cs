/*
 * Loads a location's video feed into a bindable list and opens a chosen video in the phone's media
 * player. The constructor runs Initialize once, which sets the loading flag, resolves the feed
 * service from the container, builds the play command and subscribes to active-location messages.
 * Those messages set ActiveLocation, which GetVideos reads to pick a feed code, so a message has
 * to arrive before GetVideos is called. GetVideos fetches the feed, shortens long descriptions,
 * swaps the whole list in and then clears the loading flag.
 */
using System;
using System.Collections.ObjectModel;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using GarroTo.Store.Models;

namespace GarroTo.Windows.Phone.ViewModels
{
   #region Public Class VideoViewModel (Internal) -------------------------------------------
   public class VideoViewModel : CaltetoViewModelBase, IVideoViewModel
   {
      #region Private Fields (3)

      private ObservableCollection<VideoModel> _videos;
      private bool _isLoading;
      /// <summary>
      /// Resolved from the container in Initialize, and GetVideos calls it, so it is null until
      /// Initialize has run.
      /// </summary>
      private IVideoFeedService _videoFeedService;

      #endregion Private Fields

      #region Public Properties (4)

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
            // Raised on every assignment, even when the same collection is assigned again, so
            // bindings always pick up a newly assigned list.
            RaisePropertyChanged(() => Videos);
         }
      }

      /// <summary>
      /// Gets and sets the IsLoading
      /// </summary>
      public bool IsLoading
      {
         get { return _isLoading; }
         set
         {
            // Skipping equal values keeps bindings from reacting to a change that did not happen.
            if (_isLoading == value)
            {
               return;
            }
            _isLoading = value;
            RaisePropertyChanged(() => IsLoading);
         }
      }

      /// <summary>
      /// The OnPlayVideo command.
      /// </summary>
      public RelayCommand<VideoModel> OnPlayVideoCommand { get; set; }

      #endregion Public Properties

      #region Constructors (1)

      public VideoViewModel()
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

      public sealed override void Initialize()
      {
         base.Initialize();
         
         // Stays true until GetVideos has stored a list, so the view shows loading from first
         // construction.
         IsLoading = true;
         
         _videoFeedService = SimpleIoc.Default.GetInstance<IVideoFeedService>();

         InitializeCommands();
         InitializeMessenger();
      }


      public async void GetVideos()
      {
          // With no network the method returns at once, leaving Videos and IsLoading as they were.
          if (!IsNetworkAvailable())
          {
              return;
          }

          string videoCode = GetVideoClipCode(ActiveLocation.CountryCode, ActiveLocation.VideoCode);
          // The method is async void, so callers cannot await it; the bound properties change only
          // after this await completes.
          ObservableCollection<VideoModel> videosModel = await _videoFeedService.GetVideosAsync(videoCode);
          foreach (var videoModel in videosModel)
          {
              // Descriptions over 50 characters are cut to their first 50 and followed by "...": a
              // 70-character text becomes 53 characters, while one of exactly 50 is left as is.
              if (videoModel.ShortDescription.Length > 50)
              {
                  videoModel.ShortDescription = videoModel.ShortDescription.Substring(0, 50) + "...";
              }
          }
          // The list is edited before it is assigned, so bindings only ever see the shortened
          // text.
          Videos = videosModel;

         IsLoading = false;
      }


      #endregion Public Methods

      #region Private Methods (4)

      private void InitializeCommands()
      {
         OnPlayVideoCommand = new RelayCommand<VideoModel>(video =>
            {
               // Puts a flag in the application's session state dictionary before the media player
               // takes over the screen.
               PhoneApplicationService.Current.State["PlayingVideo"] = true;

               var mediaPlayerLauncher = new MediaPlayerLauncher
                  {
                     Media = new Uri(video.VideoUrl),
                     Controls = MediaPlaybackControls.Pause | MediaPlaybackControls.FastForward | MediaPlaybackControls.Rewind,
                     Location = MediaLocationType.Data
                  };
               mediaPlayerLauncher.Show();
            });
      }


      private void InitializeMessenger()
      {
         Messenger.Default.Register<ActiveLocationMessage>(this, OnActiveLocationMessageReceived);
      }


      /// <summary>
      /// Set our actively selected location
      /// </summary>
      protected override void OnActiveLocationMessageReceived(ActiveLocationMessage activeLocationMessage)
      {
         base.OnActiveLocationMessageReceived(activeLocationMessage);
         // Only stores the location; videos are not reloaded here, so GetVideos has to be called
         // to show the new location's feed.
         ActiveLocation = activeLocationMessage.ActiveLocation;
      }


      /// <summary>
      /// Return the video CMS category/clip code.  The location's video code or NATIONAL for the US, CAN for Canada, else WORLD
      /// </summary>
      private static string GetVideoClipCode(string countryCode, string videoCode)
      {
         // Matching is case-insensitive: "US" with video code "" returns "NATIONAL", "US" with a
         // non-empty code returns that code, "CA" returns "CAN" whatever its video code, and any
         // other country, such as "GB", returns "WORLD".
         if (countryCode.ToLower().Equals("us"))
         {
            return !videoCode.Equals("") ? videoCode : "NATIONAL";
         }

         if (countryCode.ToLower().Equals("ca"))
         {
            return "CAN";
         }
         return "WORLD";
      }
      #endregion Private Methods

   }
   #endregion

}
