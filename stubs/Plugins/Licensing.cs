// Stand-in for Syncfusion.Licensing: RegisterLicense keeps the key it is given. Nothing here checks
// it and no key is made.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static string LicenseKey { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            LicenseKey = licenseKey;
        }
    }
}
