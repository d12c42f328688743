// Stand-in for Syncfusion.Licensing: RegisterLicense takes the key it is given and does nothing with
// it. Nothing here checks it and no key is made.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}
