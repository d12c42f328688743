/*
 * Drives the app end to end through the phone host's text commands to test sign-in, registration,
 * password recovery, Google sign-in, the guest alert map and sign-out. Each test seeds the
 * fixture's store with users, pets or alerts, starts the app, types into numbered fields, taps by
 * label and answers alerts. It then checks the screen text, the Settings the app saved and the
 * records in the store. The shared "app" collection keeps these tests from running in parallel
 * with each other, and the constructor clears Settings so no session carries over from one test to
 * the next.
 */
using LorlaLia.Common.Const;
using LorlaLia.Common.Enums;
using LorlaLia.Common.Helpers;
using Xunit;

namespace LorlaLia.Tests
{
    [Collection("app")]
    public class AccountTests
    {
        private readonly AppFixture _fixture;

        public AccountTests(AppFixture fixture)
        {
            _fixture = fixture;
            // xUnit builds a new instance for each test, so the saved session and settings are
            // wiped before every test; tests that expect the login screen at start rely on this.
            Settings.ClearSettings();
        }

        private static void SignIn(PhoneHost.Host host, string email, string password)
        {
            host.Send($"type 1 {email}");
            host.Send($"type 2 {password}");
            host.Send("tap Iniciar Sesión");
        }

        [Fact]
        public void SignInRefusesWrongPasswordThenOpensPets()
        {
            _fixture.AddUser("login@mail.example");
            var host = _fixture.StartApp();

            SignIn(host, "login@mail.example", "malaclave");
            // Passing host.Screen() as the message makes a failed wait print what the app was
            // showing.
            Assert.True(host.WaitFor("Correo o clave incorrectos."), host.Screen());
            host.Send("answer Aceptar");
            // Expects the password line to end right after its label, so the wrong password must
            // have been cleared from the field after the alert.
            Assert.True(host.WaitFor("Ingresa Clave...: " + Environment.NewLine), host.Screen());

            SignIn(host, "login@mail.example", "secreto1");
            Assert.True(host.WaitFor("=== Mis Mascotas ==="), host.Screen());
            // A successful sign-in also saves the pet types and genders into Settings and tags the
            // stored user with LorlaLiaTag.
            Assert.True(Settings.IsLoggedIn);
            Assert.Contains("Perro", Settings.PetTypes);
            Assert.Contains("Hembra", Settings.PetGenders);
            Assert.Equal(ValuesConst.LorlaLiaTag, _fixture.Store.FindUser("login@mail.example").Tag);
        }

        [Fact]
        public void SignInChecksPasswordAfterEmailAndRefusesSuspendedOwner()
        {
            // Suspending the owner in the store before the app starts makes the server side refuse
            // this account.
            _fixture.AddUser("suspended@mail.example").StatusId = (int)UserStatus.Suspended;
            var host = _fixture.StartApp();

            host.Send("type 1 suspended@mail.example");
            // With only the email typed, the app asks for the password, so the password is checked
            // after the email.
            host.Do("tap Iniciar Sesión", "Debes ingresar la clave.");
            host.Send("answer Aceptar");

            SignIn(host, "suspended@mail.example", "secreto1");
            host.Do("show", "Tu cuenta está suspendida.");
            host.Send("answer Aceptar");
            // After the suspension alert the app stays on the login page and no session is saved.
            Assert.True(host.WaitFor("=== Iniciar Sesión ==="), host.Screen());
            Assert.False(Settings.IsLoggedIn);
        }

        [Fact]
        public void RegisterWithGalleryPhotoSignsIn()
        {
            _fixture.AddUser("usado@mail.example");
            AppFixture.GalleryPhoto();
            var host = _fixture.StartApp();
            host.Do("tap Regístrate", "Código: ");

            // Creating the account without a photo is refused before any other field is checked.
            host.Do("tap Crear Cuenta", "Debes escoger una foto.");
            host.Send("answer Aceptar");
            host.Do("tap no_user_primary", "De la Galería");
            host.Send("answer De la Galería");
            // The second gallery pick runs with LORLALIA_GALLERY_PHOTO cleared, so the photo
            // asserted at the end must be the one from the first pick.
            Environment.SetEnvironmentVariable("LORLALIA_GALLERY_PHOTO", null);
            host.Do("tap 1", "De la Galería");
            host.Send("answer De la Galería");
            host.Send("type 2 Luis");
            host.Send("type 3 Paz");
            host.Send("type 4 usado@mail.example");
            host.Send("type 5 clave1");
            host.Send("type 6 clave1");
            host.Send("type 7 XXXXXX");
            host.Do("tap Crear Cuenta", "El código de registro no coincide.");
            host.Send("answer Aceptar");

            // The correct code is typed in lower case, so the code match has to ignore case; the
            // email still collides with the user seeded above.
            host.Send("type 7 " + Settings.RegistrationCode.ToLower());
            host.Do("tap Crear Cuenta", MessagesConst.EmailAlreadyUsed);
            host.Send("answer Aceptar");
            host.Send("type 4 luis@mail.example");
            host.Do("tap Crear Cuenta", "=== Mis Mascotas ===");
            var user = _fixture.Store.FindUser("luis@mail.example");
            // The last path segment of the user's ImageUrl is the key under which the store keeps
            // the uploaded bytes.
            Assert.Equal(new byte[] { 7, 8, 9 }, _fixture.Store.Images[user.ImageUrl.Split('/').Last()]);
            // An email registration marks the user as local, unlike the Google sign-in below.
            Assert.True(Settings.IsLocalUser);
            // Environment variables are process-wide, so they are cleared again to keep later
            // tests from picking a photo.
            Environment.SetEnvironmentVariable("LORLALIA_GALLERY_PHOTO", null);
        }

        [Fact]
        public void RecoverPasswordShowsServerMessages()
        {
            _fixture.AddUser("recover@mail.example");
            var host = _fixture.StartApp();
            host.Do("tap Olvidaste", "=== Recuperar Clave ===");

            host.Send("type 1 no-es-correo");
            host.Do("tap 2", "Debes ingresar un correo válido.");
            host.Send("answer Aceptar");
            host.Send("type 1 otro@mail.example");
            host.Do("tap 2", MessagesConst.EmailNotMatch);
            host.Send("answer Aceptar");
            host.Send("type 1 recover@mail.example");
            host.Do("tap 2", MessagesConst.RecoverInstructionsSent);
        }

        [Fact]
        public void GoogleSignInRegistersSocialUserAndCancelEndsBusyState()
        {
            var host = _fixture.StartApp();
            host.Send("tap GoogleIcon");
            // With LORLALIA_SIGNIN_PROFILE unset, the sign-in is cancelled; the test waits up to
            // 20 seconds for the busy text "ocupado" to leave the screen, then expects the login
            // page.
            Assert.True(SpinWait.SpinUntil(() => !host.Screen().Contains("ocupado"), 20000), host.Screen());
            Assert.Contains("=== Iniciar Sesión ===", host.Screen());

            Environment.SetEnvironmentVariable("LORLALIA_SIGNIN_PROFILE",
                "{\"id\":\"g-77\",\"email\":\"gina@mail.example\",\"given_name\":\"Gina\",\"family_name\":\"Soto\",\"picture\":\"https://photo.example/gina.jpg\"}");
            try
            {
                host.Do("tap GoogleIcon", "=== Mis Mascotas ===");
            }
            finally
            {
                // Cleared in finally because the variable is process-wide and would otherwise sign
                // in every later Google tap.
                Environment.SetEnvironmentVariable("LORLALIA_SIGNIN_PROFILE", null);
            }
            var user = _fixture.Store.FindUser("gina@mail.example");
            // The profile's email finds the new user, which must be stored with the Google user
            // type.
            Assert.Equal((int)UserType.Google, user.Type);
            Assert.False(Settings.IsLocalUser);
        }

        [Fact]
        public void GuestMenuOpensMapInWelcomeShellAndReportIsRefused()
        {
            var owner = _fixture.AddUser("guestmap@mail.example");
            _fixture.AddAlert(owner, _fixture.AddPet(owner, "Toby", PetStatus.Lost), -12.1, -77.0);
            var host = _fixture.StartApp();
            host.Do("menu", "Mapa de Alertas");
            Assert.Contains("Iniciar Sesión", host.Screen());

            host.Do("tap Mapa de Alertas", "=== Mapa de Alertas ===");
            // MainPage is read on the main loop because Xamarin.Forms objects belong to that
            // thread; a guest must get the map inside the welcome shell.
            Assert.IsType<Prism.Views.WelcomeMasterDetailPage>(host.MainLoop.Invoke(() => Xamarin.Forms.Application.Current.MainPage));
            // Waits for the alert pins to reach Settings; the empty-string fallback keeps Contains
            // from failing on null before they load.
            Assert.True(SpinWait.SpinUntil(() => host.MainLoop.Invoke(() => Settings.MapPinAlerts ?? "").Contains("Toby"), 20000));
            host.Send("menu");
            // The map is opened again once the pins are in Settings, and this time Toby's pin must
            // be shown.
            host.Do("tap Mapa de Alertas", "pin: Toby");
            host.Do("tap Toby", "Denunciar Alerta");
            host.Do("tap Denunciar Alerta", "=== Denunciar ===");
            host.Send("type 1 Es falsa");
            // A guest's report is refused with UserInvalid, and the busy text must be gone
            // afterwards.
            host.Do("tap 2", MessagesConst.UserInvalid);
            Assert.DoesNotContain("ocupado", host.Screen());
            // No exception may have escaped the app's code on the main loop during the whole flow.
            Assert.Empty(host.Crashes);
        }

        [Fact]
        public void SignOutClearsSessionAndNextStartShowsLogin()
        {
            // The remembered session makes the app start signed in, so the menu offers sign-out.
            _fixture.RememberSession(_fixture.AddUser("logout@mail.example"));
            var host = _fixture.StartApp();
            host.Do("menu", "Cerrar Sesión");

            host.Do("tap Cerrar Sesión", "=== Iniciar Sesión ===");
            Assert.False(Settings.IsRemembered);
            // A fresh start after sign-out must open at the login page, as nothing is remembered.
            Assert.Contains("=== Iniciar Sesión ===", _fixture.StartApp().Screen());
        }
    }
}
