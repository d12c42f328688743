/*
 * Tests for the owner's own pages: profile, password change, alert settings, public comments, and
 * the resume check on a suspended account. Each test seeds a fresh user, remembers the session and
 * drives the app. The checks cover both the validation messages, which come one at a time, and the
 * values that reach the backend store and the saved settings.
 */
using LorlaLia.Common.Const;
using LorlaLia.Common.Enums;
using LorlaLia.Common.Helpers;
using Xunit;

namespace LorlaLia.Tests
{
    [Collection("app")]
    public class OwnerTests
    {
        private readonly AppFixture _fixture;

        public OwnerTests(AppFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Opens the menu, taps the given entry and waits for the page title. It hands back the
        /// seeded user so the test can check what was stored.
        /// </summary>
        private PhoneHost.Host OpenFromMenu(string email, string entry, string title, out Backend.User owner)
        {
            owner = _fixture.AddUser(email);
            _fixture.RememberSession(owner);
            var host = _fixture.StartApp();
            host.Do("menu", entry);
            host.Do("tap " + entry, $"=== {title} ===");
            return host;
        }

        [Fact]
        public void ProfileRequiresFirstNameAndSavesOwner()
        {
            var host = OpenFromMenu("profile@mail.example", "Mi Perfil", "Mi Perfil", out var owner);

            // The email field is disabled, so typing into it fails and Send returns the host's
            // message instead of null.
            Assert.Equal("No se pudo: Ese control está desactivado.", host.Send("type 5 otro@mail.example"));
            // Typing an empty value clears the first name, which triggers the first validation
            // message.
            host.Send("type 3 ");
            host.Do("tap Actualizar", "Debes ingresar tus nombres.");
            host.Send("answer Aceptar");
            host.Send("type 3 Ana María");
            host.Send("type 6 999888777");
            AppFixture.GalleryPhoto();
            host.Do("tap ana.jpg", "De la Galería");
            host.Send("answer De la Galería");
            // The variable is cleared once the photo is picked, so no later gallery pick reuses it
            // by chance.
            Environment.SetEnvironmentVariable("LORLALIA_GALLERY_PHOTO", null);
            var restore = _fixture.EndSessions(owner);
            host.Do("tap Actualizar", MessagesConst.UserInvalid);
            host.Send("answer Aceptar");
            restore();
            host.Do("tap Actualizar", "Usuario Actualizado.");
            Assert.Equal(("Ana María", "999888777"), (owner.FirstName, owner.PhoneNumber));
            Assert.Contains("Ana María", Settings.Owner);
            // The stored image is keyed by the last path segment of the owner's new ImageUrl. Its
            // bytes must be the three that GalleryPhoto wrote.
            Assert.Equal(new byte[] { 7, 8, 9 }, _fixture.Store.Images[owner.ImageUrl.Split('/').Last()]);
        }

        [Fact]
        public void ChangePasswordValidatesRefusesWrongCurrentAndThenSignsIn()
        {
            var host = OpenFromMenu("password@mail.example", "Mi Perfil", "Mi Perfil", out var owner);
            host.Do("tap ic_action_vpn_key", "=== Cambiar Clave ===");

            // The checks run in this order: current password present, new password at least 6
            // characters ("corta" has 5), confirmation equal, then the server's check of the
            // current password. Here "otraclave" is wrong, and "secreto1" is the fixture's
            // default.
            host.Do("tap Cambiar Clave", "Debes ingresar la clave.");
            host.Send("answer Aceptar");
            host.Send("type 1 otraclave");
            host.Send("type 2 corta");
            host.Do("tap Cambiar Clave", "La nueva clave debe tener al menos 6 caracteres.");
            host.Send("answer Aceptar");
            host.Send("type 2 nueva123");
            host.Send("type 3 nueva124");
            host.Do("tap Cambiar Clave", "La clave y la confirmación no coinciden.");
            host.Send("answer Aceptar");
            host.Send("type 3 nueva123");
            host.Do("tap Cambiar Clave", MessagesConst.ErrorResettingPassword);
            host.Send("answer Aceptar");
            host.Send("type 1 secreto1");
            host.Do("tap Cambiar Clave", MessagesConst.PasswordChangedSuccessful);
            host.Send("answer Aceptar");
            Assert.True(host.WaitFor("=== Mi Perfil ==="), host.Screen());
            Assert.Equal("nueva123", owner.Password);
        }

        [Fact]
        public void SettingsRefuseBadRangeAndSave()
        {
            var host = OpenFromMenu("settings@mail.example", "Configuración", "Configuración", out var owner);

            // Toggling switch 4 turns on alerts in range with no range entered. The value 15 is
            // refused as over the maximum, and 5 is accepted.
            host.Send("toggle 4");
            host.Do("tap Actualizar", MessagesConst.EnterReceiveAlertsRange);
            host.Send("answer Aceptar");
            host.Send("type 5 15");
            host.Do("tap Actualizar", MessagesConst.MaxReceiveAlertsRange);
            host.Send("answer Aceptar");
            host.Send("type 5 5");
            host.Do("tap Actualizar", MessagesConst.SettingsSavedSuccessful);
            Assert.Equal((true, false, 5), (owner.Settings.ReceiveAlertsInRange, owner.Settings.ReceiveAllAlerts, owner.Settings.ReceiveAlertsRangeKm));
            // The saved owner in settings is JSON, so the new range must appear in it as an
            // unquoted number.
            Assert.Contains("\"ReceiveAlertsRangeKm\":5", Settings.Owner);
        }

        [Fact]
        public void PublicCommentIsRequiredThenListed()
        {
            var host = OpenFromMenu("comments@mail.example", "Mis Comentarios", "Mis Comentarios", out var owner);
            Assert.Contains("Agrega tu Comentario", host.Screen());
            host.Do("tap ic_action_add_circle_primary", "=== Nuevo Comentario ===");

            host.Do("tap Agregar Comentario", "Debes ingresar un comentario.");
            host.Send("answer Aceptar");
            host.Send("type 1 Muy buena app");
            host.Do("tap Agregar Comentario", "Comentario Creado.");
            host.Send("answer Aceptar");
            Assert.True(host.WaitFor("Muy buena app"), host.Screen());
            Assert.Single(_fixture.Store.PublicComments, c => c.OwnerId == owner.Id);

            // The comment is removed behind the app's back. The pull refresh must then bring back
            // the empty-list prompt.
            _fixture.Store.PublicComments.RemoveAll(c => c.OwnerId == owner.Id);
            host.Send("pull");
            Assert.True(host.WaitFor("Agrega tu Comentario"), host.Screen());
        }

        [Fact]
        public void ResumeSendsSuspendedOwnerToLogin()
        {
            var owner = _fixture.AddUser("resume@mail.example");
            _fixture.RememberSession(owner);
            var host = _fixture.StartApp();
            // The status changes after start-up, so only the resume check can notice it. That
            // check must also log the user out.
            owner.StatusId = (int)UserStatus.Suspended;

            host.Do("resume", "Tu cuenta está suspendida.");
            host.Send("answer Aceptar");
            Assert.True(host.WaitFor("=== Iniciar Sesión ==="), host.Screen());
            Assert.False(Settings.IsLoggedIn);
        }
    }
}
