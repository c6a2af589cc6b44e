using System.Threading.Tasks;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Contracts.Services
{
    /// <summary>
    /// The frames of a map layer.
    /// </summary>
    public interface IMapTileService
    {
        Task<MapDefinition> GetCaltetoTileFrameXml(MapTileLayerType awxMapTileType);
    }
}
