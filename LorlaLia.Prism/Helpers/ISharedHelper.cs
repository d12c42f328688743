using System.Threading.Tasks;

namespace LorlaLia.Prism.Helpers
{
    /// <summary>
    /// Loads data shared by several pages into Settings.
    /// </summary>
    public interface ISharedHelper
    {
        Task SetMapPinAlertsInSettingsAsync(string url);

        Task SetCombosDataInSettingsAsync(string url, string token);

        Task UpdateUserTagInBackendAsync(string url, string token);
    }
}
