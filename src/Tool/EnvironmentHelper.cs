/*
 * Treats any OS whose major version number is above 6 as a UWP-capable environment.
 */
using System;

namespace EasyPay.Tool
{
    public static class EnvironmentHelper
    {
        public static bool IsUWPEnvironment
        {
            get
            {
                return Environment.OSVersion.Version.Major > 6;
            }
        }
    }
}
