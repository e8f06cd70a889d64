/*
 * Installs a USB driver from an INF file kept under the application's base directory and collects
 * a text log of the steps taken in strMsg. Install is the entry point: it only calls InstallUsb
 * when the INF exists. InstallUsb chooses a method by the Windows NT major version. Version 5 runs
 * rundll32 on a bundled libusb DLL. Version 6 first tries SetupCopyOEMInf through InstallOem and
 * falls back to pnputil. Install2 is a variant that tries the OEM copy on every NT version.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace InstallDriverLibUsb
{
    class csInstallDriverLibUsb
    {
        private csInstallDriverLibUsb()
        {
        }

        //***Function Declarations***
        [DllImport("setupapi.dll", SetLastError = true)]
        public static extern bool SetupCopyOEMInf(string SourceInfFileName,string OEMSourceMediaLocation,OemSourceMediaType OEMSourceMediaType,OemCopyStyle CopyStyle,string DestinationInfFileName,int DestinationInfFileNameSize,out int RequiredSize,string DestinationInfFileNameComponent);

        /// <summary>
        /// Flag values passed as CopyStyle to SetupCopyOEMInf; InstallOem uses SP_COPY_NEWER.
        /// </summary>
        internal enum OemCopyStyle
        {
            SP_COPY_NEWER = 0x00000004,
            SP_COPY_NEWER_ONLY = 0x00010000,
            SP_COPY_OEMINF_CATALOG_ONLY = 0x00040000,
        }

        /// <summary>
        /// Passing SPOST_NONE means no source media location is recorded with the copied INF.
        /// </summary>
        internal enum OemSourceMediaType
        {
            SPOST_NONE = 0x00000000,
            SPOST_PATH = 0x00000001,
            SPOST_URL = 0x00000002,
            SPOST_MAX = 0x00000003,
        }

        /// <summary>
        /// Log text that the install paths append to; Install clears it at the start of each call.
        /// </summary>
        private static string    strMsg;

        internal static bool Install()
        {
            // b starts true, so a missing INF counts as success and Main still writes its registry
            // flag.
            bool    b = true;

            strMsg = "";

            if (b)
            {
                string strINF = AppDomain.CurrentDomain.BaseDirectory + @"VigorUsb\VigorUsb.inf";

                if (System.IO.File.Exists(strINF))
                {
                    b = InstallUsb(strINF);
                }
            }

            return b;
        }

        /// <summary>
        /// Returns true only when an install step reports success; on a non-NT platform it returns
        /// false without doing anything.
        /// </summary>
        static bool InstallUsb(string strINF)
        {
            bool    b = false;

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                Process processExe = new Process();

                if (Environment.OSVersion.Version.Major == 5)
                {
                    //Windows XP
                    processExe.StartInfo.FileName = "RUNDLL32.EXE";

                    string strP = AppDomain.CurrentDomain.BaseDirectory + @"VigorUsb\x86\libusb0_x86.dll";

                    // rundll32 takes "dll,entrypoint arguments", so the INF path is handed to the
                    // DLL's entry point as its argument string.
                    processExe.StartInfo.Arguments = strP + ",usb_install_driver_np_rundll " + strINF;
                }
                else if (Environment.OSVersion.Version.Major == 6)
                {
                    //Windows 7
                    if (InstallOem(strINF))
                    {
                        strMsg += "Copy oem INF! (" + strINF + ")\r\n";

                        return true;
                    }

                    // Sysnative lets a 32-bit process on 64-bit Windows reach the 64-bit System32
                    // despite redirection; where it does not exist, the code falls back to
                    // SystemDirectory.
                    processExe.StartInfo.FileName = @"c:\windows\Sysnative\pnputil.exe";

                    if (!System.IO.File.Exists(processExe.StartInfo.FileName))
                    {
                        processExe.StartInfo.FileName = Environment.SystemDirectory + @"\pnputil.exe";

                        if (!System.IO.File.Exists(processExe.StartInfo.FileName))
                        {
                            MessageBox.Show("Not Found! (" + processExe.StartInfo.FileName + ")");

                            return false;
                        }
                    }

                    // The quotes keep an INF path that contains spaces as a single pnputil
                    // argument.
                    processExe.StartInfo.Arguments = " -a \"" + strINF + "\"";
                }

                // For version numbers other than 5 and 6, no file name has been set by this point.
                processExe.StartInfo.UseShellExecute = false;
                processExe.StartInfo.RedirectStandardOutput = true;
                processExe.StartInfo.Verb = "runas";

                try
                {
                    b = processExe.Start();

                    if (b)
                    {
                        // Reading the redirected output to the end before WaitForExit stops the
                        // child from blocking on a full pipe.
                        processExe.StandardOutput.ReadToEnd();
                        processExe.WaitForExit();

                        // Success is decided by exit code 0 and replaces the result returned by
                        // Start.
                        b = processExe.ExitCode == 0;

                        strMsg += processExe.StartInfo.FileName + " (" + strINF + ")\r\n";
                    }
                }
                catch (Exception ex)
                {
                    // If Start throws, b is never assigned and the method returns false.
                    MessageBox.Show(processExe.StartInfo.FileName + " " + ex.Message);
                }
            }

            return b;
        }
        
        /// <summary>
        /// Same process handling as InstallUsb, but the OEM copy is tried first on any NT version,
        /// version 5 uses SETUPAPI InstallHinfSection, and a missing pnputil returns false without
        /// a message.
        /// </summary>
        static bool Install2(string strINF)
        {
            bool    b = false;

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                if (InstallOem(strINF))
                {
                    strMsg += "Copy oem INF! (" + strINF + ")\r\n";

                    return true;
                }

                Process processExe = new Process();

                if (Environment.OSVersion.Version.Major == 5)
                {
                    //Windows XP
                    processExe.StartInfo.FileName = "RUNDLL32.EXE";
                    processExe.StartInfo.Arguments = "SETUPAPI.DLL,InstallHinfSection DriverInstall 132 " + strINF;
                }
                else if (Environment.OSVersion.Version.Major == 6)
                {
                    //Windows 7
                    processExe.StartInfo.FileName = @"c:\windows\Sysnative\pnputil.exe";

                    if (!System.IO.File.Exists(processExe.StartInfo.FileName))
                    {
                        processExe.StartInfo.FileName = Environment.SystemDirectory + @"\pnputil.exe";

                        if (!System.IO.File.Exists(processExe.StartInfo.FileName))
                        {
                            return false;
                        }
                    }

                    processExe.StartInfo.Arguments = " -a \"" + strINF + "\"";
                }

                processExe.StartInfo.UseShellExecute = false;
                processExe.StartInfo.RedirectStandardOutput = true;
                processExe.StartInfo.Verb = "runas";

                try
                {
                    b = processExe.Start();

                    if (b)
                    {
                        processExe.StandardOutput.ReadToEnd();
                        processExe.WaitForExit();

                        b = processExe.ExitCode == 0;

                        strMsg += processExe.StartInfo.FileName + " (" + strINF + ")\r\n";
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(processExe.StartInfo.FileName + " " + ex.Message);
                }
            }

            return b;
        }

        /// <summary>
        /// Passes a null destination buffer of size 0, so only the success flag is used; the
        /// initial 1024 in req is overwritten by the out parameter.
        /// </summary>
        static bool InstallOem(string strINF)
        {
            int     req = 1024;
            bool    b = false;

            b = SetupCopyOEMInf(
                strINF,
                "",
                OemSourceMediaType.SPOST_NONE,
                OemCopyStyle.SP_COPY_NEWER,
                null,
                0,
                out req,
                null);

            return b;
        }
    }
}
