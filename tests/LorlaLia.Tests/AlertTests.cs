/*
 * End-to-end tests for pet alerts, each driving the running app through the phone host with text
 * commands and checking both the screen and the backend's in-memory store. Every test seeds users,
 * pets and alerts in the store first and remembers a session, because the map pins saved in
 * settings are taken from the store at that moment. The device position comes from the
 * LORLALIA_POSITION variable, as "latitude,longitude". Tests that set it clear it in a finally
 * block, so that later tests in the shared collection start with no position.
 */
using LorlaLia.Common.Const;
using LorlaLia.Common.Enums;
using LorlaLia.Common.Helpers;
using Newtonsoft.Json;
using Xunit;

namespace LorlaLia.Tests
{
    [Collection("app")]
    public class AlertTests
    {
        private readonly AppFixture _fixture;

        public AlertTests(AppFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void MyAlertsOpenDetailsAndSolveAnotherPetsAlert()
        {
            var owner = _fixture.AddUser("alerts@mail.example");
            _fixture.AddAlert(owner, _fixture.AddPet(owner, "Bobby", PetStatus.Lost), -12.1, -77.0);
            var other = _fixture.AddAlert(owner, null, -12.2, -77.1);
            _fixture.RememberSession(owner);
            var host = _fixture.StartApp();

            host.Do("menu", "Mis Alertas");
            host.Do("tap Mis Alertas", "Bobby");
            host.Do("tap Bobby", "=== Detalle de Alerta ===");
            Assert.Contains("Bobby (Perdido)", host.Screen());
            host.Send("back");

            // The second tab lists the pet-less alert with its Resolver action.
            host.Do("tab 2", "Resolver");
            Assert.Contains("Gato - Macho", host.Screen());
            var code = other.Code;
            // Giving the stored alert a fresh code makes the app's lookup by the old code fail, so
            // tapping the alert shows the load error. The code is put back before Resolver is
            // tapped, so the solve request matches and the status in the store changes.
            other.Code = Guid.NewGuid();
            host.Do("tap Gato - Macho", MessagesConst.PetAlertDetailsLoadError);
            host.Send("answer Aceptar");
            other.Code = code;
            host.Do("tap Resolver", "Alerta Resuelta.");
            Assert.Equal((int)PetAlertStatus.Solved, other.StatusId);
        }

        [Fact]
        public void OtherPetAlertValidatesNeedsFixAndReturnsToRoot()
        {
            AppFixture.GalleryPhoto();
            var owner = _fixture.AddUser("other@mail.example");
            _fixture.RememberSession(owner);
            var host = _fixture.StartApp();
            host.Do("tap Alertar acerca de otra mascota", "=== Alertar otra Mascota ===");

            // Each tap of Enviar Alerta reports only the first missing field, in this order:
            // photo, pet type, alert type, comment. The test fills the fields one at a time to see
            // each message.
            host.Do("tap Enviar Alerta", "Debes escoger una foto.");
            host.Send("answer Aceptar");
            host.Do("tap no_image", "De la Galería");
            host.Send("answer De la Galería");
            host.Do("tap Enviar Alerta", "Debes escoger el tipo de mascota.");
            host.Send("answer Aceptar");
            host.Send("pick 2 Gato");
            host.Send("pick 3 Hembra");
            host.Do("tap Enviar Alerta", "Debes escoger el tipo de alerta.");
            host.Send("answer Aceptar");
            host.Send("pick 4 Herido");
            host.Do("tap Enviar Alerta", "Debes ingresar un comentario.");
            host.Send("answer Aceptar");
            host.Send("type 5 Cojea de una pata");
            host.Do("tap Enviar Alerta", "*** ALERTA: Error");
            host.Send("answer Aceptar");
            // Matching on the owner's id checks that the failed submits left nothing behind, even
            // though the store is shared with other tests.
            Assert.DoesNotContain(_fixture.Store.Alerts, a => a.OwnerId == owner.Id);

            Environment.SetEnvironmentVariable("LORLALIA_POSITION", "-12.05,-77.04");
            try
            {
                // With a position set, the only thing left to refuse the request is the ended
                // session. Restoring the sessions lets the same form succeed on the next tap.
                var restore = _fixture.EndSessions(owner);
                host.Do("tap Enviar Alerta", MessagesConst.UserInvalid);
                host.Send("answer Aceptar");
                restore();
                host.Do("tap Enviar Alerta", "Alerta Creada.");
            }
            finally
            {
                Environment.SetEnvironmentVariable("LORLALIA_POSITION", null);
            }
            host.Send("answer Aceptar");
            Assert.True(host.WaitFor("=== Mis Mascotas ==="), host.Screen());
            // The alert type picked on screen as "Herido" is expected to be stored as type id 3.
            Assert.Equal(3, _fixture.Store.Alerts.Single(a => a.OwnerId == owner.Id).PetAlertTypeId);
        }

        [Fact]
        public void MapPinOpensDetailsAndListSortsByDistance()
        {
            var owner = _fixture.AddUser("map@mail.example");
            _fixture.AddAlert(owner, _fixture.AddPet(owner, "Lejos", PetStatus.Lost), -12.10, -77.00);
            _fixture.AddAlert(owner, _fixture.AddPet(owner, "Cerca", PetStatus.Lost), -12.0005, -77.0);
            _fixture.RememberSession(owner);
            Environment.SetEnvironmentVariable("LORLALIA_POSITION", "-12.0,-77.0");
            try
            {
                var host = _fixture.StartApp();
                host.Do("menu", "Mapa de Alertas");
                host.Do("tap Mapa de Alertas", "pin: Cerca");

                host.Do("tap Lejos", "=== Detalle de Alerta ===");
                Assert.Contains("Lejos (Perdido)", host.Screen());
                host.Send("back");

                // The distance list is only built once " kms" shows up, so the screen is read
                // after that wait. Comparing the positions of the two texts then checks the nearer
                // alert comes first.
                host.Do("tap ic_action_list_alt", "=== Alertas por Distancia ===");
                Assert.True(host.WaitFor(" kms"), host.Screen());
                string list = host.Screen();
                Assert.True(list.IndexOf("56 mts") < list.IndexOf("11.1 kms"), list);
                host.Do("tap Cerca", "Cerca (Perdido)");

                // Clearing the position before going back to the list makes the list fail with
                // LatLongNotFound. This shows the list reads the position on each open.
                Environment.SetEnvironmentVariable("LORLALIA_POSITION", null);
                host.Send("back");
                host.Do("tap ic_action_map", "=== Mapa de Alertas ===");
                host.Do("tap ic_action_list_alt", MessagesConst.LatLongNotFound);
            }
            finally
            {
                Environment.SetEnvironmentVariable("LORLALIA_POSITION", null);
            }
        }

        [Fact]
        public void NotificationOpensAlertDetailsAndReportNeedsAComment()
        {
            var owner = _fixture.AddUser("deeplink@mail.example");
            var alert = _fixture.AddAlert(owner, _fixture.AddPet(owner, "Rocky", PetStatus.Lost), -12.1, -77.0);
            _fixture.RememberSession(owner);
            // A detail for "Rocky" is left in settings before start. The first launch below, with
            // an unknown code, then checks that this saved detail is not shown in place of the
            // failed lookup.
            Settings.PetAlertDetail = JsonConvert.SerializeObject(_fixture.Store.ToDetail(alert));

            // These arguments open the app on MapPage with an alert code and source, the way an
            // opened notification would.
            var removed = _fixture.StartApp("--page", "MapPage", "--code", Guid.NewGuid().ToString(), "--source", "1");
            Assert.True(removed.WaitFor(MessagesConst.PetAlertDetailsLoadError), removed.Screen());
            removed.Do("answer Aceptar", "=== Mapa de Alertas ===");
            // The short wait is enough here because the assertion expects the text never to
            // appear.
            Assert.False(removed.WaitFor("Rocky (Perdido)", 2), removed.Screen());

            var host = _fixture.StartApp("--page", "MapPage", "--code", alert.Code.ToString(), "--source", "1");
            Assert.True(host.WaitFor("Rocky (Perdido)"), host.Screen());

            host.Do("tap Denunciar Alerta", "=== Denunciar ===");
            Assert.Contains("¿Por qué denuncias esta alerta?", host.Screen());
            // On the report page, tap 2 is the submit action and field 1 is the comment. The first
            // tap, with no comment, is refused.
            host.Do("tap 2", "Debes ingresar un comentario.");
            host.Send("answer Aceptar");
            host.Send("type 1 Es falsa");
            host.Do("tap 2", MessagesConst.ReportedCreated);
            var report = _fixture.Store.Reports.Single(r => r.Code == alert.Code.ToString());
            // The report is found by the alert's code as a string. It must point at the pet-alert
            // source table and the alert's numeric id, and keep the typed comment.
            Assert.Equal(((int)ReportedHistorySourceTable.PetAlert, alert.Id, "Es falsa"), (report.Source, report.Id, report.Comment));
        }
    }
}
