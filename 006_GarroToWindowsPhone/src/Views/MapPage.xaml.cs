/*
 * Supplies map tiles to the phone map control by building each tile's address from a format
 * string, and defines a plain record pairing a coordinate with a display name for pushpins.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Maps;
using System.Device.Location;
using GarroTo.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight;
using GarroTo.Windows.Messages;
using GarroTo.Windows.ViewModels;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Resources;


namespace GarroTo.Windows.Phone.Views
{
    class TileSourceWP7 : TileSource
    {
        public string Frame
        {
            set;
            get;
        }

        public override Uri GetUri(int x, int y, int zoomLevel)
        {
            // The format's placeholders take zoom level as {0}, x as {1} and y as {2}, so
            // "{0}/{1}/{2}" with zoom 5, x 3, y 7 yields "5/3/7".
            return new Uri(string.Format(UriFormat, zoomLevel, x, y));
        }
    }

    public class PushPinWP7 
    {
        public GeoCoordinate Coordinate { set; get; }
        public string DisplayName { set; get; }
     
    }
   
}
