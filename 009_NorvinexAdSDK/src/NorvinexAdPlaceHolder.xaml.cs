using System.Windows.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using System.IO.IsolatedStorage;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;

namespace Norvinex.AdSDK
{
   /// <summary>
   /// Formerly known as AdView, the placeholder is a viewable ad container that
   /// displays the Ads retrieved by the NorvinexAdView. To use this, 
   /// simply declare it in the XAML for your layout. You must also set the 
   /// "AdSpace" property to the proper value that was received from
   /// our sales representative. For example:
   /// 
   /// Declare the placeholder in your XAML code:
   /// 
   ///      <Norvinex:NorvinexAdPlaceHolder  Name="adPlaceHolder1" Content=""/> 
   /// 
   /// Set the adSpace id in the xaml.cs page
   /// 
   ///      norvinexAdPlaceHolder1.AdSpace = "YourApplicationSlot"; 
   /// </summary>
   ///
   public partial class NorvinexAdPlaceHolder : UserControl
    {
        internal string mAdSpace;
        public static readonly DependencyProperty AdSpaceContentProperty = DependencyProperty.Register("AdSpace", typeof(String), typeof(NorvinexAdPlaceHolder), new PropertyMetadata(null));

       internal INorvinex currentAdapter{ get; set; }
      /// <summary>
      /// Registration with AdManager happens in Loaded, not here, so a placeholder that is never
      /// loaded never receives ads.
      /// </summary>
      public NorvinexAdPlaceHolder()
        {
            InitializeComponent();
            this.Loaded += AdPlaceHolder_Loaded;
            this.Unloaded += AdPlaceHolder_Unloaded;
        }

        /// <summary>
        /// The finalizer runs on the finalizer thread and calls AdManager.removePlaceHolder from
        /// there.
        /// </summary>
        ~NorvinexAdPlaceHolder()
        {
           AdManager.removePlaceHolder(this);
        }

               // The ad space identifier
        public string AdSpace
        {
            get { return mAdSpace; }
            set
            {
                mAdSpace = value;
                // The value is stored in both the field and the dependency property. Reads go
                // through the field, so setting the dependency property directly, as XAML binding
                // would, does not change what AdManager sees.
                SetValue(AdSpaceContentProperty,value);
            }
        }


   

    void AdPlaceHolder_Unloaded(object sender, RoutedEventArgs e)
        {
            Debug.WriteLine("[Norvinex] Placeholder " + sender.GetHashCode() + " Unloaded");
            // Unloading empties the view and unregisters the placeholder; once the last one is
            // removed, the ad file cache is deleted.
            LayoutRoot.Children.Clear(); 
            AdManager.removePlaceHolder(this);        
        }

      /// <summary>
      /// The adapter reference is stored right away, but the visual tree is only changed on the UI
      /// thread.
      /// </summary>
      internal void addControl(INorvinex norvinex)    
      {
          currentAdapter = norvinex;
          Dispatcher.BeginInvoke(() =>
          {
             try
              {
                  //force the browser to reload its content when the overlay is closed 

                  if (LayoutRoot.Children.Count > 0 && LayoutRoot.Children[0] is Microsoft.Phone.Controls.WebBrowser && (LayoutRoot.Children[0] as Microsoft.Phone.Controls.WebBrowser).Name == "Norvinex")
                      if (norvinex is NorvinexAdView)
                      {
                          if ((norvinex as NorvinexAdView).m_fileName != null) //hard coded home page is set when in open mode
                              (LayoutRoot.Children[0] as Microsoft.Phone.Controls.WebBrowser).Navigate((norvinex as NorvinexAdView).m_fileName);
                          return; //Afer the IsloatedStorageFile is loaded the webBrowser will be reload as well
                      }

                  FrameworkElement c = norvinex.getControl();
                  if (null != c)
                  {
                      try
                      {
                          // Adding an element that already has a parent throws
                          // InvalidOperationException. That is why a clone is added for
                          // NorvinexAdView.
                          LayoutRoot.Children.Add(c);
                      }
                      catch (InvalidOperationException) //if the same webBrowser is being use we need to create a clone and add it
                      {
                          if (norvinex is NorvinexAdView) LayoutRoot.Children.Add((norvinex as NorvinexAdView).clone());
                      }

                  }
              }
              catch (Exception e) 
              {

                  Debug.WriteLine("[Norvinex] AdPlaceHolder Exception: " + e.Message);
              }
          });
      }

        void AdPlaceHolder_Loaded(object sender, RoutedEventArgs e)
        {
            // The background colour is taken from the current phone theme each time any
            // placeholder loads.
            Parser.setBgColor(Application.Current.Resources["PhoneBackgroundBrush"] as SolidColorBrush);
             AdManager.addPlaceHolder(this);// the place holder should be added to the collection after the load event so it would have a View object that is initialized
        }
    }
}
