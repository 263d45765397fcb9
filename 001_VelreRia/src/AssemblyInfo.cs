// ReSharper disable InconsistentNaming

namespace VelreRia
{
    /// <summary>
    /// Static class containing version info about the wrapper.
    /// </summary>
    internal abstract class AssemblyInfo
    {
        internal const string Major = "1";
        internal const string Minor = "0";
        internal const string Build = "5";
        internal const string Revision = "0";
        internal const string BuildDate = "04-05-2023 17:40:00";

        internal const string Version = Major + "." +
                                        Minor + "." +
                                        Build + "." +
                                        Revision;

        internal const string FileVersion = Major + "." +
                                            Minor + "." +
                                            Build + "." +
                                            Revision;

        internal const string AssemblyVersion = Major + "." +
                                                Minor + "." +
                                                Build + "." +
                                                Revision;

        internal const string CompanyName = "Obbevo Security";
        internal const string Copyright = "© Obbevo Security. All rights reserved";
        internal const string Trademark = "";
        internal const string ProductName = "VelreRia Plug-in";
        internal const string ProductNameShort = "VelreRia";
        internal const string Description = "VelreRia is a .NET wrapper for GarnoTro";
        internal const string Configuration = "Release"; // "Release" and "Debug"

        internal const string FullDescription = Description;
    }
}
