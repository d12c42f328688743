/*
 * Body with the AppRequestCode sent when a registration code is asked for.
 */
namespace LorlaLia.Dto.Request
{
    public class RegistrationCodeRequest
    {
        public string AppRequestCode { get; set; }
    }
}
