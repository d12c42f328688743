/*
 * Backs one photo in the pet album and deletes it on the server when its command runs, borrowing
 * the album view model's busy flag, connection check and message dialogs. After a successful
 * delete it refreshes the owner, copies the updated pet back into Settings.Pet and reloads the
 * album, in that order, since each step reads what the one before stored.
 */
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Response;
using Newtonsoft.Json;
using Prism.Commands;
using System.Linq;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// Row view model for one photo of the pet album.
    /// </summary>
    public class PetImageItemViewModel
    {
        private readonly IApiService _apiService;
        private DelegateCommand _deleteImageCommand;

        public PetImageItemViewModel(IApiService apiService)
        {
            _apiService = apiService;
        }

        public int Id { get; set; }

        public string ImageUrl { get; set; }

        public DelegateCommand DeleteImageCommand => _deleteImageCommand ?? (_deleteImageCommand = new DelegateCommand(DeleteImageAsync));

        private async void DeleteImageAsync()
        {
            var album = PetAlbumPageViewModel.GetInstance();
            album.Processing(true);
            var url = "https://api.lostpets.example";
            if (!await album.CheckConnection(url))
            {
                return;
            }

            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            var response = await _apiService.DeleteAsync(url, $"/api/Pets/DeletePetImage/{Id}", "bearer", token.Token);
            if (!response.IsSuccess)
            {
                album.Processing(false);
                await album.ShowErrorMessage(response.Message);
                return;
            }

            await PetsPageViewModel.GetInstance().UpdateOwnerAsync();
            UpdateStoredPet();
            album.LoadPetImages();
            album.Processing(false);
            await album.ShowInfoMessage(response.Message);
        }

        /// <summary>
        /// Copies the pet from the refreshed owner into Settings.Pet, which the album reads.
        /// </summary>
        public static void UpdateStoredPet()
        {
            var pet = JsonConvert.DeserializeObject<PetResponse>(Settings.Pet);
            var owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
            // First throws when the refreshed owner no longer has a pet with the stored id, for
            // example if that pet was deleted meanwhile; otherwise the stored pet is replaced by
            // the owner's copy.
            Settings.Pet = JsonConvert.SerializeObject(owner.Pets.First(p => p.Id == pet.Id));
        }
    }
}
