/*
 * Runs the USB driver install and, when it succeeds, stores a DWORD flag of 1 in a current-user
 * registry key; the process exit code reports the result.
 */
using Microsoft.Win32;

namespace InstallDriverLibUsb
{
    class Program
    {
        const string conSec = @"Software\Vigor\Ladder Master S";
        const string conKeyInstallDriver = "InstallDriver3";

        static int Main()
        {
            // 1:Success, 0:Error
            bool b = csInstallDriverLibUsb.Install();

            if (b)
            {
                RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(conSec);

                key.SetValue(conKeyInstallDriver, 1, RegistryValueKind.DWord);
            }

            return b ? 1 : 0;
        }
    }
}
