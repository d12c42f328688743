using System;
using System.Net.Mail;

namespace LorlaLia.Common.Helpers
{
    public static class RegexHelper
    {
        public static bool IsValidEmail(string emailaddress)
        {
            try
            {
                var mail = new MailAddress(emailaddress);
                // "Juan <juan@mail.example>" parses too, so only a bare address counts.
                return mail.Address == emailaddress;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
