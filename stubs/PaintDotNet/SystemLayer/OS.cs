// Stand-in for the host's operating-system facts: the version checks read the running system.
using System;

namespace PaintDotNet.SystemLayer
{
    public static class OS
    {
        /// <summary>Windows 10 or later (never under Mono on Linux).</summary>
        public static bool IsWin10OrLater =>
            Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 10;
    }
}
