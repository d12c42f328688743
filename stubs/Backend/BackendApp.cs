// Stand-in for the app's web API: the routes the app calls, with the verbs and bodies that
// ApiService sends. A refused call answers a non-success status with the message as plain text.
using LorlaLia.Common.Const;
using LorlaLia.Common.Enums;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;

namespace LorlaLia.Backend
{
    public static class BackendApp
    {
        public static WebApplication Create(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSingleton<Store>();
            WebApplication app = builder.Build();
            Store store = app.Services.GetRequiredService<Store>();

            app.MapGet("/", () => "LorlaLia");
            app.MapGet("/images/{name}", (string name) =>
                store.Images.TryGetValue(name, out byte[] bytes) ? Results.File(bytes, "image/jpeg") : Results.NotFound());

            #region Account

            app.MapPost("/Account/CreateToken", (TokenRequest request) =>
            {
                User user = store.FindUser(request.UserName);
                if (user == null || user.Password != request.Password)
                {
                    return Bad(MessagesConst.FailedToLogin);
                }
                return Results.Json(store.CreateToken(user));
            });

            app.MapPost("/api/Account/GetRegistrationCode", (RegistrationCodeRequest request) =>
            {
                const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
                string code = new string(Enumerable.Range(0, ValuesConst.RegistrationCodeLength)
                    .Select(_ => chars[Random.Shared.Next(chars.Length)]).ToArray());
                store.RegistrationCodes.Add(code);
                return Ok(code);
            });

            app.MapPost("/api/Account/RegisterUser", (RegisterUserRequest request, HttpContext context) =>
            {
                if (string.IsNullOrEmpty(request.RegistrationCode) || !store.RegistrationCodes.Contains(request.RegistrationCode))
                {
                    return Bad(MessagesConst.BadRequest);
                }
                if (store.FindUser(request.Email) != null)
                {
                    return Bad(MessagesConst.EmailAlreadyUsed);
                }
                if (request.ImageArray == null)
                {
                    return Bad(MessagesConst.OwnerImageRequired);
                }
                store.RegistrationCodes.Remove(request.RegistrationCode);
                store.Users.Add(new User
                {
                    Id = store.NextId(),
                    FirstName = request.FirstName,
                    LastName = request.LastName,
                    Email = request.Email,
                    Password = request.Password,
                    ImageUrl = SaveImage(store, context, request.ImageArray)
                });
                return Ok(MessagesConst.ConfirmationInstructionsSent);
            });

            app.MapPost("/api/Account/RegisterSocialUser", (RegisterSocialUserRequest request) =>
            {
                User user = store.FindUser(request.Email);
                if (user == null)
                {
                    user = new User
                    {
                        Id = store.NextId(),
                        FirstName = request.FirstName,
                        LastName = request.LastName,
                        Email = request.Email,
                        Password = request.Password,
                        ImageUrl = request.ImageUrl,
                        Type = request.UserType
                    };
                    store.Users.Add(user);
                }
                else if (user.Type != request.UserType || user.Password != request.Password)
                {
                    return Bad(MessagesConst.EmailAlreadyUsed);
                }
                return Results.Json(store.CreateToken(user));
            });

            app.MapPost("/api/Account/RecoverPassword", (RecoverPasswordRequest request) =>
                store.FindUser(request.Email) == null ? Bad(MessagesConst.EmailNotMatch) : Ok(MessagesConst.RecoverInstructionsSent));

            app.MapPost("/api/Account/ChangePassword", (ChangePasswordRequest request, HttpContext context) =>
                WithUser(store, context, user =>
                {
                    if (!string.Equals(user.Email, request.Email, StringComparison.OrdinalIgnoreCase))
                    {
                        return Bad(MessagesConst.UserInvalid);
                    }
                    if (user.Type != (int)UserType.Local)
                    {
                        return Bad(MessagesConst.SocialUserNotAllowed);
                    }
                    if (user.Password != request.OldPassword)
                    {
                        return Bad(MessagesConst.ErrorResettingPassword);
                    }
                    user.Password = request.NewPassword;
                    return Ok(MessagesConst.PasswordChangedSuccessful);
                }));

            app.MapPut("/api/Account/UpdateUser", (UpdateUserRequest request, HttpContext context) =>
                WithUser(store, context, user =>
                {
                    if (!string.Equals(user.Email, request.Email, StringComparison.OrdinalIgnoreCase))
                    {
                        return Bad(MessagesConst.UserInvalid);
                    }
                    if (string.IsNullOrEmpty(request.FirstName) || string.IsNullOrEmpty(request.LastName))
                    {
                        return Bad(MessagesConst.BadRequest);
                    }
                    user.FirstName = request.FirstName;
                    user.LastName = request.LastName;
                    user.PhoneNumber = request.PhoneNumber;
                    if (request.ImageArray != null && user.Type == (int)UserType.Local)
                    {
                        user.ImageUrl = SaveImage(store, context, request.ImageArray);
                    }
                    return Results.Json(store.ToOwnerResponse(user));
                }));

            app.MapPost("/api/Account/UpdateUserTag", (UserTagRequest request, HttpContext context) =>
                WithUser(store, context, user =>
                {
                    user.Tag = request.Tag;
                    return Ok(MessagesConst.UpdatedSuccessful);
                }));

            #endregion

            #region Owners

            app.MapPost("/api/Owners/GetOwnerByEmail", (EmailRequest request, HttpContext context) =>
                WithUser(store, context, _ =>
                {
                    User owner = store.FindUser(request.Email);
                    return owner == null ? Bad(MessagesConst.UserNotFound) : Results.Json(store.ToOwnerResponse(owner));
                }));

            app.MapPut("/api/Owners/UpdateSettings", (OwnerSettingsResponse request, HttpContext context) =>
                WithUser(store, context, user =>
                {
                    if (request.ReceiveAlertsInRange && request.ReceiveAlertsRangeKm <= 0)
                    {
                        return Bad(MessagesConst.EnterReceiveAlertsRange);
                    }
                    if (request.ReceiveAlertsRangeKm > ValuesConst.MaxKms)
                    {
                        return Bad(MessagesConst.MaxReceiveAlertsRange);
                    }
                    user.Settings = request;
                    return Results.Json(store.ToOwnerResponse(user));
                }));

            app.MapPost("/api/Owners/CreateOtherPetAlert", (OtherPetAlertRequest request, HttpContext context) =>
                WithOwner(store, context, request.OwnerId, user =>
                {
                    if (request.ImageArray == null)
                    {
                        return Bad(MessagesConst.FreePetAlertImageRequired);
                    }
                    if (store.PetTypeName(request.PetTypeId) == null || store.PetGenderName(request.PetGenderId) == null
                        || store.PetAlertTypeName(request.PetAlertTypeId) == null)
                    {
                        return Bad(MessagesConst.BadRequest);
                    }
                    if (request.Latitude == 0 || request.Longitude == 0)
                    {
                        return Bad(MessagesConst.LatLongNotFound);
                    }
                    store.Alerts.Add(new Alert
                    {
                        Id = store.NextId(),
                        Source = PetAlertSource.Free,
                        OwnerId = user.Id,
                        PetTypeId = request.PetTypeId,
                        PetGenderId = request.PetGenderId,
                        PetAlertTypeId = request.PetAlertTypeId,
                        ImageUrl = SaveImage(store, context, request.ImageArray),
                        Comment = request.Comment,
                        Latitude = request.Latitude,
                        Longitude = request.Longitude
                    });
                    return Ok(MessagesConst.FreePetAlertCreated);
                }));

            app.MapPost("/api/Owners/SolveOtherPetAlert", (SolveOtherPetAlertRequest request, HttpContext context) =>
                WithOwner(store, context, request.OwnerId, user =>
                {
                    Alert alert = store.Alerts.FirstOrDefault(a => a.Id == request.Id && a.Source == PetAlertSource.Free && a.OwnerId == user.Id);
                    if (alert == null)
                    {
                        return Bad(MessagesConst.FreePetAlertInvalid);
                    }
                    alert.StatusId = (int)PetAlertStatus.Solved;
                    return Ok(MessagesConst.FreePetAlertClosed);
                }));

            #endregion

            #region Pets

            app.MapPost("/api/Pets/CreatePet", (PetRequest request, HttpContext context) =>
                WithOwner(store, context, request.OwnerId, user =>
                {
                    if (request.ImageArray == null)
                    {
                        return Bad(MessagesConst.PetImageRequired);
                    }
                    string error = ValidatePet(store, request);
                    if (error != null)
                    {
                        return Bad(error);
                    }
                    var pet = new Pet { Id = store.NextId(), OwnerId = user.Id };
                    CopyPet(store, context, request, pet);
                    store.Pets.Add(pet);
                    return Ok(MessagesConst.SavedSuccessful);
                }));

            app.MapPut("/api/Pets/UpdatePet/{id:int}", (int id, PetRequest request, HttpContext context) =>
                WithOwner(store, context, request.OwnerId, user =>
                {
                    Pet pet = store.Pets.FirstOrDefault(p => p.Id == id && p.OwnerId == user.Id);
                    if (pet == null || request.Id != id)
                    {
                        return Bad(MessagesConst.PetInvalid);
                    }
                    string error = ValidatePet(store, request);
                    if (error != null)
                    {
                        return Bad(error);
                    }
                    CopyPet(store, context, request, pet);
                    return Ok(MessagesConst.UpdatedSuccessful);
                }));

            app.MapDelete("/api/Pets/DeletePet/{id:int}", (int id, HttpContext context) =>
                WithUser(store, context, user =>
                {
                    Pet pet = store.Pets.FirstOrDefault(p => p.Id == id && p.OwnerId == user.Id);
                    if (pet == null)
                    {
                        return Bad(MessagesConst.PetDoNotExist);
                    }
                    store.Pets.Remove(pet);
                    store.Alerts.RemoveAll(a => a.Source == PetAlertSource.Pet && a.PetId == id);
                    return Ok(MessagesConst.PetDeleted);
                }));

            app.MapPost("/api/Pets/AddPetImage", (PetImageRequest request, HttpContext context) =>
                WithUser(store, context, user =>
                {
                    Pet pet = store.Pets.FirstOrDefault(p => p.Id == request.PetId && p.OwnerId == user.Id);
                    if (pet == null || request.ImageArray == null)
                    {
                        return Bad(MessagesConst.PetInvalid);
                    }
                    if (pet.Images.Count >= ValuesConst.MaxPetImages)
                    {
                        return Bad(MessagesConst.PetImageMaxReached);
                    }
                    pet.Images.Add(new PetImageResponse { Id = store.NextId(), ImageUrl = SaveImage(store, context, request.ImageArray) });
                    return Ok(MessagesConst.PetImageCreated);
                }));

            app.MapDelete("/api/Pets/DeletePetImage/{id:int}", (int id, HttpContext context) =>
                WithUser(store, context, user =>
                {
                    Pet pet = store.Pets.FirstOrDefault(p => p.OwnerId == user.Id && p.Images.Any(i => i.Id == id));
                    if (pet == null)
                    {
                        return Bad(MessagesConst.PetInvalid);
                    }
                    pet.Images.RemoveAll(i => i.Id == id);
                    return Ok(MessagesConst.PetImageDeleted);
                }));

            #endregion

            #region PetAlerts

            app.MapGet("/api/PetTypes", (HttpContext context) => WithUser(store, context, _ => Results.Json(store.PetTypes)));
            app.MapGet("/api/PetGenders", (HttpContext context) => WithUser(store, context, _ => Results.Json(store.PetGenders)));
            app.MapGet("/api/PetAlertTypes", (HttpContext context) => WithUser(store, context, _ => Results.Json(store.PetAlertTypes)));

            app.MapGet("/api/PetAlerts/GetMapPinPetAlerts", () =>
                Results.Json(store.Alerts.Where(a => a.StatusId == (int)PetAlertStatus.Active).Select(store.ToMapPin).ToList()));

            app.MapPost("/api/PetAlerts/PetAlertDetail", (PetAlertDetailRequest request) =>
            {
                Alert alert = store.Alerts.FirstOrDefault(a => a.Code == request.Code && (int)a.Source == request.Source);
                return alert == null ? Bad(MessagesConst.PetAlertDetailsLoadError) : Results.Json(store.ToDetail(alert));
            });

            app.MapPost("/api/PetAlerts/CreatePetAlert", (PetAlertRequest request, HttpContext context) =>
                WithUser(store, context, user =>
                {
                    Pet pet = store.Pets.FirstOrDefault(p => p.Id == request.PetId && p.OwnerId == user.Id);
                    if (pet == null)
                    {
                        return Bad(MessagesConst.PetInvalid);
                    }
                    if (request.Latitude == 0 || request.Longitude == 0)
                    {
                        return Bad(MessagesConst.LatLongNotFound);
                    }
                    pet.StatusId = (int)PetStatus.Lost;
                    store.Alerts.Add(new Alert
                    {
                        Id = store.NextId(),
                        Source = PetAlertSource.Pet,
                        OwnerId = user.Id,
                        PetId = pet.Id,
                        PetAlertTypeId = 1,
                        Comment = request.Comments,
                        Latitude = request.Latitude,
                        Longitude = request.Longitude
                    });
                    return Ok(MessagesConst.PetAlertCreated);
                }));

            app.MapPost("/api/PetAlerts/PetFound", (PetFoundRequest request, HttpContext context) =>
                WithUser(store, context, user =>
                {
                    Pet pet = store.Pets.FirstOrDefault(p => p.Id == request.PetId && p.OwnerId == user.Id);
                    if (pet == null)
                    {
                        return Bad(MessagesConst.PetInvalid);
                    }
                    if (pet.StatusId != (int)PetStatus.Lost)
                    {
                        return Bad(MessagesConst.PetIsNotLost);
                    }
                    pet.StatusId = (int)PetStatus.Active;
                    foreach (Alert alert in store.Alerts.Where(a => a.PetId == pet.Id && a.StatusId == (int)PetAlertStatus.Active))
                    {
                        alert.StatusId = (int)PetAlertStatus.Solved;
                    }
                    return Ok(MessagesConst.Congratulations);
                }));

            #endregion

            #region PublicComments and Reports

            app.MapPost("/api/PublicComments/AddPublicComment", (AddPublicCommentRequest request, HttpContext context) =>
                WithOwner(store, context, request.OwnerId, user =>
                {
                    if (string.IsNullOrWhiteSpace(request.Comment))
                    {
                        return Bad(MessagesConst.BadRequest);
                    }
                    store.PublicComments.Add(new PublicComment { Id = store.NextId(), OwnerId = user.Id, Comment = request.Comment });
                    return Ok(MessagesConst.CommentCreated);
                }));

            app.MapPost("/api/Reports/AddReport", (ReportRequest request, HttpContext context) =>
                WithOwner(store, context, request.OwnerId, user =>
                {
                    if (string.IsNullOrWhiteSpace(request.Comment))
                    {
                        return Bad(MessagesConst.BadRequest);
                    }
                    store.Reports.Add(request);
                    return Ok(MessagesConst.ReportedCreated);
                }));

            #endregion

            return app;
        }

        private static IResult Ok(string message) =>
            Results.Json(new Response<object> { IsSuccess = true, Message = message });

        private static IResult Bad(string message) =>
            Results.Text(message, "text/plain", null, StatusCodes.Status400BadRequest);

        /// <summary>
        /// Runs the action for the user whose bearer token the call carries; an unknown or expired
        /// token is refused.
        /// </summary>
        private static IResult WithUser(Store store, HttpContext context, Func<User, IResult> action)
        {
            string header = context.Request.Headers.Authorization.ToString();
            string token = header.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7) : null;
            if (token == null || !store.Tokens.TryGetValue(token, out var entry) || entry.Expiration < DateTime.Now)
            {
                return Results.Text(MessagesConst.UserInvalid, "text/plain", null, StatusCodes.Status401Unauthorized);
            }
            return action(store.FindUser(entry.Email));
        }

        private static IResult WithOwner(Store store, HttpContext context, int ownerId, Func<User, IResult> action) =>
            WithUser(store, context, user => user.Id == ownerId ? action(user) : Bad(MessagesConst.OwnerInvalid));

        private static string ValidatePet(Store store, PetRequest request)
        {
            if (store.PetTypeName(request.PetTypeId) == null)
            {
                return MessagesConst.PetTypeInvalid;
            }
            return store.PetGenderName(request.PetGenderId) == null ? MessagesConst.PetGenderInvalid : null;
        }

        private static void CopyPet(Store store, HttpContext context, PetRequest request, Pet pet)
        {
            pet.Name = request.Name;
            pet.PetTypeId = request.PetTypeId;
            pet.PetGenderId = request.PetGenderId;
            pet.Breed = request.Breed;
            pet.Born = request.Born;
            pet.Comment = request.Comment;
            if (request.ImageArray != null)
            {
                pet.ImageUrl = SaveImage(store, context, request.ImageArray);
            }
        }

        private static string SaveImage(Store store, HttpContext context, byte[] imageArray)
        {
            string name = $"{Guid.NewGuid():N}.jpg";
            store.Images[name] = imageArray;
            return $"{context.Request.Scheme}://{context.Request.Host}/images/{name}";
        }
    }
}
