/*
 * Body carrying a pet's data: the owner, the pet type and gender by id, photo bytes, name, breed,
 * birth date and comment.
 */
using System;

namespace LorlaLia.Dto.Request
{
    public class PetRequest
    {
        public int Id { get; set; }

        public int OwnerId { get; set; }

        public byte[] ImageArray { get; set; }

        public string Name { get; set; }

        public int PetTypeId { get; set; }

        public int PetGenderId { get; set; }

        public string Breed { get; set; }

        public DateTime Born { get; set; }

        public string Comment { get; set; }
    }
}
