/*
 * Runs InstallDriverLibUsb in the test domain after clearing its InstallDriver3 value, then checks
 * the exit code and whether the value was recorded, with and without an INF file beside it.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class InstallDriverLibUsbTests
    {
        const string conSec = @"Software\Vigor\Ladder Master S";

        static int Run()
        {
            // CreateSubKey keeps the key present for the later OpenSubKey, and passing false lets
            // DeleteValue skip a missing value.
            Registry.CurrentUser.CreateSubKey(conSec).DeleteValue("InstallDriver3", false);

            return AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallDriverLibUsb.exe"));
        }

        [Fact]
        public void NoInfBesideItSucceedsAndRecordsIt()
        {
            Assert.Equal(1, Run());
            Assert.Equal(1, Registry.CurrentUser.OpenSubKey(conSec).GetValue("InstallDriver3"));
        }

        [Fact]
        public void InfBesideItOffWindowsFailsAndRecordsNothing()
        {
            // The path the program looks for the INF at, in this domain.
            string inf = AppDomain.CurrentDomain.BaseDirectory + @"VigorUsb\VigorUsb.inf";

            // Empty content suffices; the VigorUsb folder must already exist, as WriteAllText does
            // not create it.
            File.WriteAllText(inf, "");
            try
            {
                Assert.Equal(0, Run());
            }
            finally
            {
                File.Delete(inf);
            }

            Assert.Null(Registry.CurrentUser.OpenSubKey(conSec).GetValue("InstallDriver3"));
        }
    }
}
