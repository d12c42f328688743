/*
 * Fills Settings with the server data the pages read back, namely map pins and picker lists, and
 * stores the owner's notification tag on the server. Each method awaits its calls one after
 * another and writes a setting only on success, so a failed call keeps the previously cached
 * value.
 */
using LorlaLia.Common.Const;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace LorlaLia.Prism.Helpers
{
    public class SharedHelper : ISharedHelper
    {
        private readonly IApiService _apiService;

        public SharedHelper(IApiService apiService)
        {
            _apiService = apiService;
        }

        /// <summary>
        /// The active alerts shown on the map, also for guests, so no token is sent.
        /// </summary>
        public async Task SetMapPinAlertsInSettingsAsync(string url)
        {
            var response = await _apiService.GetListAsync<MapPinPetAlertResponse>(url, "/api/PetAlerts/GetMapPinPetAlerts");
            if (response.IsSuccess)
            {
                // Result is serialized again, so Settings holds the list as JSON and readers
                // deserialize it as a list of MapPinPetAlertResponse.
                Settings.MapPinAlerts = JsonConvert.SerializeObject(response.Result);
            }
        }

        /// <summary>
        /// The lists of the pet type, gender and alert type pickers.
        /// </summary>
        public async Task SetCombosDataInSettingsAsync(string url, string token)
        {
            // The three lists load independently: if the types fail, genders and alert types still
            // refresh.
            var petTypes = await _apiService.GetListAsync<PetTypeResponse>(url, "/api/PetTypes", "bearer", token);
            if (petTypes.IsSuccess)
            {
                Settings.PetTypes = JsonConvert.SerializeObject(petTypes.Result);
            }

            var petGenders = await _apiService.GetListAsync<PetGenderResponse>(url, "/api/PetGenders", "bearer", token);
            if (petGenders.IsSuccess)
            {
                Settings.PetGenders = JsonConvert.SerializeObject(petGenders.Result);
            }

            var petAlertTypes = await _apiService.GetListAsync<PetAlertTypeResponse>(url, "/api/PetAlertTypes", "bearer", token);
            if (petAlertTypes.IsSuccess)
            {
                Settings.PetAlertTypes = JsonConvert.SerializeObject(petAlertTypes.Result);
            }
        }

        /// <summary>
        /// Sends the tag under which the signed-in owner receives the community's notifications.
        /// </summary>
        public async Task UpdateUserTagInBackendAsync(string url, string token)
        {
            // Settings.Owner must already hold an owner's JSON, because the email that is sent
            // comes from it.
            var owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
            var request = new UserTagRequest { Email = owner.Email, Tag = ValuesConst.LorlaLiaTag };
            // The answer is not checked, and nothing is stored locally either way.
            await _apiService.PostAsync(url, "/api/Account/UpdateUserTag", request, "bearer", token);
        }
    }
}
