// Stand-in for the ESL extension library, written from this program's calls: text constants, facts about
// the system taken from Environment, and restarting this program.
using System;
using System.Diagnostics;
using Microsoft.SmallBasic.Library;

namespace McSherry.SmallBasic.ESL.Wrapper
{
    public static class ESLText
    {
        public static Primitive CRLF { get { return "\r\n"; } }
    }

    public static class ESLSystem
    {
        public static Primitive NTVersionString { get { return Environment.OSVersion.VersionString; } }
        public static Primitive NTMajorVersion { get { return Environment.OSVersion.Version.Major; } }
        public static Primitive NTMinorVersion { get { return Environment.OSVersion.Version.Minor; } }
        public static Primitive NTBuildNumber { get { return Environment.OSVersion.Version.Build; } }
        public static Primitive Username { get { return Environment.UserName; } }
    }

    public static class ESLCurrentProcess
    {
        /// <summary>Starts this program again with the arguments, split at spaces as a command line is.</summary>
        public static void Restart(Primitive arguments)
        {
            string exe = System.Reflection.Assembly.GetEntryAssembly().Location;
            var info = Stubs.Engine.OnMono
                ? new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "\"" + exe + "\" " + arguments.ToString())
                : new ProcessStartInfo(exe, arguments.ToString());
            info.UseShellExecute = false;
            Process.Start(info);
        }
    }
}
