using System;

namespace ApplicationManagement
{
    /// <summary>
    /// Information about the system the program runs on
    /// </summary>
    public static class SystemInformationEx
    {
        #region GetOSName
        /// <summary>
        /// The name of the operating system: Windows by the common name of its version, any other system by its platform name
        /// </summary>
        /// <param name="includeServicePack">Adds the service pack, where there is one</param>
        /// <param name="includeVersion">Adds the version number</param>
        public static string GetOSName(bool includeServicePack, bool includeVersion)
        {
            OperatingSystem os = Environment.OSVersion;
            // On systems other than Windows NT, this is the name of the platform value.
            string name = os.Platform.ToString();

            if (os.Platform == PlatformID.Win32NT)
            {
                // Major and minor combine into one number: version 6.1 gives 61. This holds while
                // the minor is below 10.
                switch (os.Version.Major * 10 + os.Version.Minor)
                {
                    case 50: name = "Windows 2000"; break;
                    case 51: name = "Windows XP"; break;
                    case 52: name = "Windows Server 2003"; break;
                    case 60: name = "Windows Vista"; break;
                    case 61: name = "Windows 7"; break;
                    case 62: name = "Windows 8"; break;
                    case 63: name = "Windows 8.1"; break;
                    // Windows 10 and 11 both report version 10.0; only the build number, 22000 and
                    // up, sets them apart.
                    case 100: name = os.Version.Build >= 22000 ? "Windows 11" : "Windows 10"; break;
                    // Any other NT version, such as 4.0 (40), gets only the family name.
                    default: name = "Windows NT"; break;
                }
            }

            // An empty service pack adds nothing, so no trailing space appears.
            if (includeServicePack && !string.IsNullOrEmpty(os.ServicePack))
                name += " " + os.ServicePack;

            if (includeVersion)
                name += " " + os.Version;

            return name;
        }
        #endregion

        #region GetProcessorCount
        /// <summary>
        /// The number of processors of this machine
        /// </summary>
        public static int GetProcessorCount()
        {
            return Environment.ProcessorCount;
        }
        #endregion
    }
}
