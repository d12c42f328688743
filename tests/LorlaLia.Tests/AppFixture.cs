/*
 * Builds the shared test environment once for every class in the "app" collection. It points
 * XDG_DATA_HOME at a temporary folder, starts the backend on a free loopback port, exposes its
 * Store, and points LORLALIA_API_URL at it. The Add methods then seed that store directly,
 * RememberSession copies it into settings, and StartApp launches the app against it. Parallel runs
 * are turned off for the whole assembly, because tests share settings, environment variables and
 * the store, so they must run one after another.
 */
using System.Net;
using System.Net.Sockets;
using LorlaLia.Backend;
using LorlaLia.Common.Enums;
using LorlaLia.Common.Helpers;
using LorlaLia.PhoneHost;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorlaLia.Tests
{
    /// <summary>
    /// The backend stand-in on a free loopback port, the settings file in a folder of the tests'
    /// own, and the app started through the phone host's start-up code.
    /// </summary>
    public class AppFixture : IDisposable
    {
        private readonly WebApplication _backend;

        public AppFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorlalia").FullName);
            // Port 0 lets the operating system choose a free port. The listener is stopped so the
            // backend can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            _backend = BackendApp.Create(new[] { "--urls", Url });
            _backend.StartAsync().GetAwaiter().GetResult();
            // The Store is taken from the backend's own services, so anything a test adds or
            // changes is exactly what the server answers with.
            Store = _backend.Services.GetRequiredService<Store>();
            Environment.SetEnvironmentVariable("LORLALIA_API_URL", Url);
        }

        public string Url { get; }

        public Store Store { get; }

        public User AddUser(string email, string password = "secreto1")
        {
            // Every user gets the password "secreto1" unless told otherwise. OwnerTests uses it as
            // the correct current password, and StartTests looks for the fixed names in the menu.
            var user = new User { Id = Store.NextId(), FirstName = "Ana", LastName = "Ruiz", Email = email, Password = password, ImageUrl = Url + "/images/ana.jpg" };
            Store.Users.Add(user);
            return user;
        }

        public Pet AddPet(User owner, string name, PetStatus status = PetStatus.Active)
        {
            // Pets always get type 1 and gender 2. The pet edit test relies on type 1 showing as
            // "Perro".
            var pet = new Pet { Id = Store.NextId(), OwnerId = owner.Id, Name = name, ImageUrl = Url + "/images/pet.jpg", PetTypeId = 1, PetGenderId = 2, Breed = "Mestizo", Born = new DateTime(2020, 1, 1), Comment = "Manchas", StatusId = (int)status };
            Store.Pets.Add(pet);
            return pet;
        }

        public Alert AddAlert(User owner, Pet pet, double latitude, double longitude)
        {
            // The source, pet id and alert type depend on whether a pet is given: Pet, its id and
            // type 1, or Free, 0 and type 2. The status is never set here.
            var alert = new Alert { Id = Store.NextId(), Source = pet != null ? PetAlertSource.Pet : PetAlertSource.Free, OwnerId = owner.Id, PetId = pet?.Id ?? 0, PetTypeId = 2, PetGenderId = 1, PetAlertTypeId = pet != null ? 1 : 2, ImageUrl = Url + "/images/alert.jpg", Comment = "Cerca del parque", Latitude = latitude, Longitude = longitude };
            Store.Alerts.Add(alert);
            return alert;
        }

        public static string GalleryPhoto()
        {
            string photo = Path.GetTempFileName();
            // The three bytes are what OwnerTests later finds stored as the uploaded profile
            // image.
            File.WriteAllBytes(photo, new byte[] { 7, 8, 9 });
            Environment.SetEnvironmentVariable("LORLALIA_GALLERY_PHOTO", photo);
            return photo;
        }

        /// <summary>
        /// Leaves a remembered session of the user in the settings, as a sign-in does.
        /// </summary>
        public void RememberSession(User user)
        {
            // Settings are cleared first, so nothing from an earlier test's session survives.
            Settings.ClearSettings();
            Settings.Token = JsonConvert.SerializeObject(Store.CreateToken(user));
            Settings.Owner = JsonConvert.SerializeObject(Store.ToOwnerResponse(user));
            Settings.PetTypes = JsonConvert.SerializeObject(Store.PetTypes);
            Settings.PetGenders = JsonConvert.SerializeObject(Store.PetGenders);
            Settings.PetAlertTypes = JsonConvert.SerializeObject(Store.PetAlertTypes);
            // Only active alerts become pins, and only those in the store at this call. Alerts
            // must therefore be added before the session is remembered.
            Settings.MapPinAlerts = JsonConvert.SerializeObject(Store.Alerts.Where(a => a.StatusId == (int)PetAlertStatus.Active).Select(Store.ToMapPin).ToList());
            Settings.IsRemembered = true;
            Settings.IsLoggedIn = true;
            Settings.IsLocalUser = true;
        }

        /// <summary>
        /// Ends the user's sessions on the server, so the next call is refused; the returned action
        /// brings them back.
        /// </summary>
        public Action EndSessions(User user)
        {
            // The matching entries are copied to a list before removal, so the collection is not
            // changed while it is being enumerated. The list is also what the returned action puts
            // back.
            var sessions = Store.Tokens.Where(t => t.Value.Email == user.Email).ToList();
            sessions.ForEach(t => Store.Tokens.Remove(t.Key));
            return () => sessions.ForEach(t => Store.Tokens[t.Key] = t.Value);
        }

        public Host StartApp(params string[] args)
        {
            Host host = Host.Start(args);
            // "===" starts every page title, so the wait passes on whichever page opens first. A
            // failure reports the screen and any crashes.
            Assert.True(host.WaitFor("==="), host.Screen() + string.Join("\n", host.Crashes));
            return host;
        }

        public void Dispose()
        {
            _backend.StopAsync().GetAwaiter().GetResult();
        }
    }

    /// <summary>
    /// Classes marked with Collection("app") share a single AppFixture, and its backend is stopped
    /// only after all of them have run.
    /// </summary>
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    public static class HostExtensions
    {
        /// <summary>
        /// Sends the command and waits for the text it must bring to the screen.
        /// </summary>
        public static void Do(this Host host, string command, string expected)
        {
            Assert.Null(host.Send(command));
            Assert.True(host.WaitFor(expected), $"'{expected}' did not appear after '{command}':\n{host.Screen()}");
        }
    }
}
