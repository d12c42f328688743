/*
 * One public comment stored for an owner, with its status as text.
 */
using System;

namespace LorlaLia.Dto.Response
{
    public class PublicCommentResponse
    {
        public int Id { get; set; }

        public string Comment { get; set; }

        public string Status { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
