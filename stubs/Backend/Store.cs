// Stand-in for the app's web API: the in-memory data that the routes in BackendApp work on.
using LorlaLia.Common.Enums;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;

namespace LorlaLia.Backend
{
    public class User
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string PhoneNumber { get; set; }
        public string ImageUrl { get; set; }
        public int StatusId { get; set; } = (int)UserStatus.Active;
        public int Type { get; set; } = (int)UserType.Local;
        public string Tag { get; set; }
        public OwnerSettingsResponse Settings { get; set; } = new OwnerSettingsResponse { ShowEmailInAlerts = true, ReceiveAllAlerts = true };
    }

    public class Pet
    {
        public int Id { get; set; }
        public int OwnerId { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public int PetTypeId { get; set; }
        public int PetGenderId { get; set; }
        public string Breed { get; set; }
        public DateTime Born { get; set; }
        public string Comment { get; set; }
        public int StatusId { get; set; } = (int)PetStatus.Active;
        public List<PetImageResponse> Images { get; } = new List<PetImageResponse>();
    }

    /// <summary>
    /// An alert of either source: a registered pet (PetId set) or another animal.
    /// </summary>
    public class Alert
    {
        public int Id { get; set; }
        public Guid Code { get; set; } = Guid.NewGuid();
        public PetAlertSource Source { get; set; }
        public int OwnerId { get; set; }
        public int PetId { get; set; }
        public int PetTypeId { get; set; }
        public int PetGenderId { get; set; }
        public int PetAlertTypeId { get; set; }
        public string ImageUrl { get; set; }
        public string Comment { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int StatusId { get; set; } = (int)PetAlertStatus.Active;
        public DateTime CreatedOn { get; set; } = DateTime.Now;
    }

    public class PublicComment
    {
        public int Id { get; set; }
        public int OwnerId { get; set; }
        public string Comment { get; set; }
        public int StatusId { get; set; } = (int)PublicCommentStatus.Submitted;
        public DateTime CreatedOn { get; set; } = DateTime.Now;
    }

    public class Store
    {
        private int _lastId;

        public List<PetTypeResponse> PetTypes { get; } = new List<PetTypeResponse>
        {
            new PetTypeResponse { Id = 1, Name = "Perro" },
            new PetTypeResponse { Id = 2, Name = "Gato" },
            new PetTypeResponse { Id = 3, Name = "Otro" }
        };

        public List<PetGenderResponse> PetGenders { get; } = new List<PetGenderResponse>
        {
            new PetGenderResponse { Id = 1, Name = "Macho" },
            new PetGenderResponse { Id = 2, Name = "Hembra" }
        };

        public List<PetAlertTypeResponse> PetAlertTypes { get; } = new List<PetAlertTypeResponse>
        {
            new PetAlertTypeResponse { Id = 1, Name = "Perdido" },
            new PetAlertTypeResponse { Id = 2, Name = "Encontrado" },
            new PetAlertTypeResponse { Id = 3, Name = "Herido" }
        };

        public List<User> Users { get; } = new List<User>();
        public List<Pet> Pets { get; } = new List<Pet>();
        public List<Alert> Alerts { get; } = new List<Alert>();
        public List<PublicComment> PublicComments { get; } = new List<PublicComment>();
        public List<ReportRequest> Reports { get; } = new List<ReportRequest>();
        public Dictionary<string, (string Email, DateTime Expiration)> Tokens { get; } = new Dictionary<string, (string, DateTime)>();
        public HashSet<string> RegistrationCodes { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, byte[]> Images { get; } = new Dictionary<string, byte[]>();

        public int NextId() => Interlocked.Increment(ref _lastId);

        public User FindUser(string email) => Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

        public TokenResponse CreateToken(User user)
        {
            var token = new TokenResponse { Token = Guid.NewGuid().ToString("N"), Expiration = DateTime.Now.AddDays(30) };
            Tokens[token.Token] = (user.Email, token.Expiration);
            return token;
        }

        public string PetTypeName(int id) => PetTypes.FirstOrDefault(t => t.Id == id)?.Name;
        public string PetGenderName(int id) => PetGenders.FirstOrDefault(t => t.Id == id)?.Name;
        public string PetAlertTypeName(int id) => PetAlertTypes.FirstOrDefault(t => t.Id == id)?.Name;

        /// <summary>
        /// How an alert about another animal names it: pet type - gender.
        /// </summary>
        public string TypeAndGender(Alert alert) => $"{PetTypeName(alert.PetTypeId)} - {PetGenderName(alert.PetGenderId)}";

        public static string AlertStatusName(int statusId) => ((PetAlertStatus)statusId) switch
        {
            PetAlertStatus.Active => "Activa",
            PetAlertStatus.Solved => "Resuelta",
            PetAlertStatus.Reported => "Reportada",
            _ => "Cerrada"
        };

        public static string ToText(DateTime date) => date.ToString("dd/MM/yyyy HH:mm");

        public OwnerResponse ToOwnerResponse(User user) => new OwnerResponse
        {
            Id = user.Id,
            FirstName = user.FirstName,
            LastName = user.LastName,
            Email = user.Email,
            PhoneNumber = user.PhoneNumber,
            ImageUrl = user.ImageUrl,
            StatusId = user.StatusId,
            Type = user.Type,
            Settings = user.Settings,
            Pets = Pets.Where(p => p.OwnerId == user.Id).Select(ToPetResponse).ToList(),
            FreePetAlerts = Alerts.Where(a => a.Source == PetAlertSource.Free && a.OwnerId == user.Id).Select(a => new FreePetAlertResponse
            {
                Id = a.Id,
                Code = a.Code.ToString(),
                IconUrl = "ic_notifications_active",
                ImageUrl = a.ImageUrl,
                Title = TypeAndGender(a),
                PetType = PetTypeName(a.PetTypeId),
                GenderType = PetGenderName(a.PetGenderId),
                AlertType = PetAlertTypeName(a.PetAlertTypeId),
                Status = AlertStatusName(a.StatusId),
                StatusId = a.StatusId,
                CreatedOn = a.CreatedOn,
                CreatedOnToString = ToText(a.CreatedOn)
            }).ToList(),
            PublicComments = PublicComments.Where(c => c.OwnerId == user.Id).OrderByDescending(c => c.CreatedOn).Select(c => new PublicCommentResponse
            {
                Id = c.Id,
                Comment = c.Comment,
                Status = ((PublicCommentStatus)c.StatusId) == PublicCommentStatus.Approved ? "Aprobado" : "Enviado",
                CreatedOn = c.CreatedOn
            }).ToList()
        };

        public PetResponse ToPetResponse(Pet pet) => new PetResponse
        {
            Id = pet.Id,
            Name = pet.Name,
            ImageUrl = pet.ImageUrl,
            PetType = PetTypeName(pet.PetTypeId),
            PetGender = PetGenderName(pet.PetGenderId),
            Breed = pet.Breed,
            Born = pet.Born,
            Comment = pet.Comment,
            StatusId = pet.StatusId,
            Images = pet.Images.ToList(),
            Alerts = Alerts.Where(a => a.Source == PetAlertSource.Pet && a.PetId == pet.Id).Select(a => new PetAlertResponse
            {
                Id = a.Id,
                Code = a.Code.ToString(),
                IconUrl = "ic_notifications_active",
                ImageUrl = pet.ImageUrl,
                Name = pet.Name,
                AlertType = PetAlertTypeName(a.PetAlertTypeId),
                Status = AlertStatusName(a.StatusId),
                StatusId = a.StatusId,
                CreatedOn = a.CreatedOn,
                CreatedOnToString = ToText(a.CreatedOn)
            }).ToList()
        };

        public MapPinPetAlertResponse ToMapPin(Alert alert)
        {
            Pet pet = Pets.FirstOrDefault(p => p.Id == alert.PetId);
            return new MapPinPetAlertResponse
            {
                Code = alert.Code.ToString(),
                Source = (int)alert.Source,
                IconUrl = "ic_notifications_active",
                Label = alert.Source == PetAlertSource.Pet ? pet?.Name : TypeAndGender(alert),
                Address = PetAlertTypeName(alert.PetAlertTypeId),
                Latitude = alert.Latitude,
                Longitude = alert.Longitude,
                CreatedOn = alert.CreatedOn,
                CreatedOnToString = ToText(alert.CreatedOn)
            };
        }

        public PetAlertDetailResponse ToDetail(Alert alert)
        {
            Pet pet = Pets.FirstOrDefault(p => p.Id == alert.PetId);
            User owner = Users.First(u => u.Id == alert.OwnerId);
            return new PetAlertDetailResponse
            {
                Id = alert.Id,
                Code = alert.Code,
                Source = (int)alert.Source,
                ImageUrl = pet?.ImageUrl ?? alert.ImageUrl,
                PetImages = pet?.Images.ToList() ?? new List<PetImageResponse>(),
                Name = pet?.Name,
                PetType = PetTypeName(pet?.PetTypeId ?? alert.PetTypeId),
                PetGender = PetGenderName(pet?.PetGenderId ?? alert.PetGenderId),
                PetAlertType = PetAlertTypeName(alert.PetAlertTypeId),
                Breed = pet?.Breed,
                Born = pet?.Born,
                BornToString = pet?.Born.ToString("dd/MM/yyyy"),
                Comment = pet?.Comment ?? alert.Comment,
                AditionalComment = pet != null ? alert.Comment : null,
                ReferenceAddress = $"{alert.Latitude}, {alert.Longitude}",
                Latitude = alert.Latitude,
                Longitude = alert.Longitude,
                CanBeReported = alert.StatusId == (int)PetAlertStatus.Active,
                CreatedOnLocal = alert.CreatedOn,
                CreatedOnToString = ToText(alert.CreatedOn),
                OwnerId = owner.Id,
                OwnerName = $"{owner.FirstName} {owner.LastName}",
                OwnerEmail = owner.Settings.ShowEmailInAlerts ? owner.Email : null,
                OwnerImageUrl = owner.ImageUrl,
                OwnerPhoneNumber = owner.PhoneNumber,
                OwnerShowPhoneNumber = owner.Settings.ShowPhoneNumberInAlerts
            };
        }
    }
}
