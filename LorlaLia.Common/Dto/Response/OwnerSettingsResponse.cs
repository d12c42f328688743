/*
 * An owner's alert preferences: which contact details alerts show, and whether alerts arrive
 * always or only within ReceiveAlertsRangeKm kilometres.
 */
namespace LorlaLia.Dto.Response
{
    public class OwnerSettingsResponse
    {
        public bool ShowEmailInAlerts { get; set; }

        public bool ShowPhoneNumberInAlerts { get; set; }

        public bool ReceiveAllAlerts { get; set; }

        public bool ReceiveAlertsInRange { get; set; }

        public int ReceiveAlertsRangeKm { get; set; }
    }
}
