/*
 * Plain tile layer settings, where Opacity and both zoom levels start at 0.0 and Visible starts at
 * false until set.
 */
namespace GarroTo.Windows.Models
{
    public class MapTileLayer
    {
        public bool FillMissingTiles { get; set; }
        public double MaxZoomLevel { get; set; }
        public double MinZoomLevel { get; set; }
        public double Opacity { get; set; }
        public string TileSource { get; set; }
        public bool Visible { get; set; }
        public int ZIndex { get; set; }
    }
}
