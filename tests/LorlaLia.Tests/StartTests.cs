/*
 * Tests of what the app opens at start-up from saved settings. An expired token leads to a cleared
 * session and the login page, while a valid remembered session leads to the pets page with the
 * owner's full menu.
 */
using LorlaLia.Common.Helpers;
using LorlaLia.Dto.Response;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace LorlaLia.Tests
{
    [Collection("app")]
    public class StartTests
    {
        private readonly AppFixture _fixture;

        public StartTests(AppFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void ExpiredSessionIsClearedAndLoginOpens()
        {
            _fixture.RememberSession(_fixture.AddUser("expired@mail.example"));
            // The session is first remembered normally, and then only its token is replaced with
            // one that expired a day ago. This isolates the expiry check.
            Settings.Token = JsonConvert.SerializeObject(new TokenResponse { Token = "old", Expiration = DateTime.Now.AddDays(-1) });

            var host = _fixture.StartApp();

            Assert.Contains("=== Iniciar Sesión ===", host.Screen());
            // MainPage is read through the host's main loop, so the check happens on the app's UI
            // thread.
            Assert.IsType<Prism.Views.WelcomeMasterDetailPage>(host.MainLoop.Invoke(() => Application.Current.MainPage));
            // The expired session also wipes the saved owner to an empty string.
            Assert.Equal(string.Empty, Settings.Owner);
            host.Do("tap Iniciar Sesión", "Debes ingresar un correo.");
        }

        [Fact]
        public void RememberedSessionOpensPetsWithOwnerMenu()
        {
            _fixture.RememberSession(_fixture.AddUser("remembered@mail.example"));

            var host = _fixture.StartApp();

            Assert.Contains("=== Mis Mascotas ===", host.Screen());
            host.Do("menu", "Ana Ruiz");
            string menu = host.Screen();
            foreach (string entry in new[] { "Mi Perfil", "Mis Mascotas", "Mis Alertas", "Mis Comentarios", "Mapa de Alertas", "Configuración", "Donar", "Cerrar Sesión" })
            {
                Assert.Contains(entry, menu);
            }
        }
    }
}
