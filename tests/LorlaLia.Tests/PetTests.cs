/*
 * Tests for the owner's pets: the list with its status buttons and refresh, adding with
 * validation, editing and deleting, the photo album, and the lost-then-found cycle with its alert.
 * StartWithPets seeds the pets before the session is remembered, so the first screen already lists
 * them. Position and gallery photo come from environment variables, and the position is always
 * cleared afterwards.
 */
using LorlaLia.Common.Const;
using LorlaLia.Common.Enums;
using Xunit;

namespace LorlaLia.Tests
{
    [Collection("app")]
    public class PetTests
    {
        private readonly AppFixture _fixture;

        public PetTests(AppFixture fixture)
        {
            _fixture = fixture;
        }

        private PhoneHost.Host StartWithPets(string email, out Backend.User owner, params (string Name, PetStatus Status)[] pets)
        {
            owner = _fixture.AddUser(email);
            foreach (var pet in pets)
            {
                _fixture.AddPet(owner, pet.Name, pet.Status);
            }
            _fixture.RememberSession(owner);
            return _fixture.StartApp();
        }

        [Fact]
        public void PetsListShowsStatusButtonsAndRefresh()
        {
            var host = StartWithPets("list@mail.example", out var owner, ("Toby", PetStatus.Active));
            Assert.Contains("Toby", host.Screen());

            _fixture.AddPet(owner, "Mishi", PetStatus.Lost);
            host.Send("pull");
            Assert.True(host.WaitFor("Mishi"), host.Screen());
            string screen = host.Screen();
            // Toby, who is active, is listed above Mishi and shows "Se Perdió". Mishi is lost and
            // shows "Lo Encontré" below her name. So each pet's button follows its status.
            Assert.True(screen.IndexOf("Se Perdió") < screen.IndexOf("Mishi"), screen);
            Assert.True(screen.IndexOf("Lo Encontré") > screen.IndexOf("Mishi"), screen);
        }

        [Fact]
        public void AddPetValidatesInOrderAndCreatesIt()
        {
            AppFixture.GalleryPhoto();
            var host = StartWithPets("add@mail.example", out var owner);
            host.Do("tap ic_action_add_circle", "=== Nueva Mascota ===");

            // Add validates in this order: photo, name, pet type, gender. Breed, birth date and
            // comment are never required on the way.
            host.Do("tap Agregar", "Debes escoger una foto.");
            host.Send("answer Aceptar");
            host.Do("tap no_pet_primary", "De la Galería");
            host.Send("answer De la Galería");
            host.Do("tap Agregar", "Debes ingresar el nombre.");
            host.Send("answer Aceptar");
            host.Send("type 2 Rex");
            host.Do("tap Agregar", "Debes escoger el tipo de mascota.");
            host.Send("answer Aceptar");
            // Picking "Perro" and "Macho" stores type 1 and gender 1, as the final assertion
            // checks.
            host.Send("pick 3 Perro");
            host.Do("tap Agregar", "Debes escoger el sexo.");
            host.Send("answer Aceptar");
            host.Send("pick 4 Macho");
            host.Send("type 5 Pastor");
            // The date is typed day first, so "05/03/2021" must be stored as 5 March 2021.
            host.Send("type 6 05/03/2021");
            host.Send("type 7 Negro y fuego");
            var restore = _fixture.EndSessions(owner);
            host.Do("tap Agregar", MessagesConst.UserInvalid);
            host.Send("answer Aceptar");
            restore();
            host.Do("tap Agregar", "Mascota Creada.");
            host.Send("answer Aceptar");

            Assert.True(host.WaitFor("Rex"), host.Screen());
            var pet = _fixture.Store.Pets.Single(p => p.OwnerId == owner.Id);
            Assert.Equal(("Rex", 1, 1, new DateTime(2021, 3, 5)), (pet.Name, pet.PetTypeId, pet.PetGenderId, pet.Born));
        }

        [Fact]
        public void EditPetInTabsAndDeleteAfterConfirmation()
        {
            var host = StartWithPets("edit@mail.example", out var owner, ("Lola", PetStatus.Active));
            host.Do("tap Lola", "=== Lola ===");
            Assert.Contains("Perro", host.Screen());

            host.Send("type 6 Beagle");
            host.Do("tap Actualizar", "Mascota Actualizada.");
            host.Send("answer Aceptar");
            Assert.True(host.WaitFor("=== Mis Mascotas ==="), host.Screen());
            Assert.Equal("Beagle", _fixture.Store.Pets.Single(p => p.OwnerId == owner.Id).Breed);

            host.Do("tap Lola", "=== Lola ===");
            host.Do("tap ic_action_delete", "¿Estás seguro de borrar la mascota?");
            // Answering No must leave the pet in the store. Only the second confirmation, answered
            // Sí, deletes it.
            host.Send("answer No");
            Assert.Single(_fixture.Store.Pets, p => p.OwnerId == owner.Id);
            host.Do("tap ic_action_delete", "¿Estás seguro de borrar la mascota?");
            host.Do("answer Sí", "Mascota Borrada.");
            host.Send("answer Aceptar");
            // With no pets left, the list falls back to its first-steps prompt.
            Assert.True(host.WaitFor("1. Registra a TÚ Mascota"), host.Screen());
            Assert.DoesNotContain(_fixture.Store.Pets, p => p.OwnerId == owner.Id);
        }

        [Fact]
        public void AlbumAddsAndDeletesPhotos()
        {
            AppFixture.GalleryPhoto();
            var host = StartWithPets("album@mail.example", out var owner, ("Nala", PetStatus.Active));
            host.Do("tap Nala", "=== Nala ===");
            // The album tab states its limit of three photos, and tap 2 opens the upload page.
            host.Do("tab 2", "Máximo 3 fotos.");

            host.Do("tap 2", "Subir Imagen");
            host.Do("tap no_image", "De la Galería");
            host.Send("answer De la Galería");
            host.Do("tap Subir Imagen", MessagesConst.PetImageCreated);
            host.Send("answer Aceptar");
            Assert.True(host.WaitFor("=== Nala ==="), host.Screen());
            var pet = _fixture.Store.Pets.Single(p => p.OwnerId == owner.Id);
            Assert.Single(pet.Images);
            Assert.True(host.WaitFor("ic_delete_orange"), host.Screen());

            host.Do("tap ic_delete_orange", MessagesConst.PetImageDeleted);
            // Deletion is checked on the same pet object taken from the store before, because the
            // backend changes its Images in place.
            Assert.Empty(pet.Images);
        }

        [Fact]
        public void LostNeedsAFixThenFoundSolvesTheAlertAndHistoryShowsIt()
        {
            var host = StartWithPets("lost@mail.example", out var owner, ("Coco", PetStatus.Active));
            host.Do("tap Se Perdió", "Enviar Alerta");
            // No position is set yet, so sending the alert fails with LatLongNotFound and neither
            // an alert nor a status change is stored.
            host.Do("tap Enviar Alerta", MessagesConst.LatLongNotFound);
            host.Send("answer Aceptar");
            Assert.Empty(_fixture.Store.Alerts.Where(a => a.OwnerId == owner.Id));

            Environment.SetEnvironmentVariable("LORLALIA_POSITION", "-12.05,-77.04");
            try
            {
                host.Send("type 1 Collar rojo");
                host.Do("tap Enviar Alerta", MessagesConst.PetAlertCreated);
            }
            finally
            {
                Environment.SetEnvironmentVariable("LORLALIA_POSITION", null);
            }
            host.Send("answer Aceptar");
            // Once the alert is created, the pet becomes Lost and its button turns into "Lo
            // Encontré".
            Assert.True(host.WaitFor("Lo Encontré"), host.Screen());
            Assert.Equal((int)PetStatus.Lost, _fixture.Store.Pets.Single(p => p.OwnerId == owner.Id).StatusId);

            host.Do("tap Lo Encontré", "=== Mascota Encontrada ===");
            // On the found page, tap 2 confirms. That solves the pet's alert and brings the "Se
            // Perdió" button back.
            host.Do("tap 2", MessagesConst.Congratulations);
            host.Send("answer Aceptar");
            Assert.True(host.WaitFor("Se Perdió"), host.Screen());
            Assert.Equal((int)PetAlertStatus.Solved, _fixture.Store.Alerts.Single(a => a.OwnerId == owner.Id).StatusId);

            host.Do("tap Coco", "=== Coco ===");
            // The pet's third tab holds its alert history, where the solved alert shows as
            // "Resuelta".
            host.Do("tab 3", "Resuelta");
        }
    }
}
