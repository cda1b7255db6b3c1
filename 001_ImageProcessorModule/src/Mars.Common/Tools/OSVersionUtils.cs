/*
 * Detects Windows XP from an NT platform with version 5.1 or 5.2; version 5.2 also matches Windows
 * Server 2003.
 */
using System;

namespace Mars.Common.Tools
{
    public static class OSVersionUtils
    {
        public static bool IsWinXp
        {
            get
            {
                var os = Environment.OSVersion;
                return os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && (os.Version.Minor == 1 || os.Version.Minor == 2);
            }
        }
    }
}
