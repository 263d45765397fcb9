// Stand-in for the maker's licence library. It ALWAYS refuses: no licence is ever installed, whatever phrase,
// product, setting, file or date. The plug-in's licence checks stay in force.
namespace LicenseManagerLib
{
    public static class LicenseManagerLib
    {
        /// <summary>
        /// Always null: no licence is installed.
        /// </summary>
        public static LicenseInfo ReadLicenseInstalled(string phrase, string productId)
        {
            return null;
        }
    }

    public static class ProductList
    {
        public static Product GetProductInfo(string productId)
        {
            return new Product();
        }
    }

    public class Product
    {
    }

    /// <summary>
    /// Never handed out by this stand-in; only its members are named by the plug-in.
    /// </summary>
    public class LicenseInfo
    {
        private LicenseInfo()
        {
        }

        public enum LicenseState
        {
            NOT_INSTALLED,
            LICENSED,
            DEMO,
            EXPIRED,
            NoLicenseFound,
            Missing,
            LicenseMissingPlug,
            Expired,
            UnLicensed,
            Time,
            Licensed,
        }

        public string License_Id { get; }

        public string GetDemoExpirationStr()
        {
            return null;
        }

        public LicenseState GetLicenseState()
        {
            return LicenseState.NOT_INSTALLED;
        }
    }
}
