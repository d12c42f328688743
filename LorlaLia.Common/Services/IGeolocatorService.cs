/*
 * Await GetLocationAsync before reading Latitude and Longitude; it returns no value and updates
 * them.
 */
using System.Threading.Tasks;

namespace LorlaLia.Common.Services
{
    public interface IGeolocatorService
    {
        double Latitude { get; set; }

        double Longitude { get; set; }

        Task GetLocationAsync();
    }
}
