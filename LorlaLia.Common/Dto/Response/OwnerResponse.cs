/*
 * The signed-in owner as the server returns it, with settings, pets, other-animal alerts and
 * public comments nested inside; SharedHelper and the view models read it back from Settings.Owner
 * as JSON.
 */
using System.Collections.Generic;

namespace LorlaLia.Dto.Response
{
    public class OwnerResponse
    {
        public int Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        public string ImageUrl { get; set; }

        public int StatusId { get; set; }

        /// <summary>
        /// The UserType value: 1 local, 2 Google, 3 Facebook.
        /// </summary>
        public int Type { get; set; }

        public OwnerSettingsResponse Settings { get; set; }

        public List<PetResponse> Pets { get; set; }

        public List<FreePetAlertResponse> FreePetAlerts { get; set; }

        public List<PublicCommentResponse> PublicComments { get; set; }
    }
}
