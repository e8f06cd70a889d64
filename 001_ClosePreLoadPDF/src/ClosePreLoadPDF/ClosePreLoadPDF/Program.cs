/*
 * Stores a true/false flag under the current user's registry and reports the result. With no
 * arguments it writes false and shows an "OFF" message box. With first argument "0" it writes true
 * and shows "ON". Any other argument leaves the registry untouched, prints usage to the console
 * and waits for a key.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;

namespace ClosePreLoadPDF
{
    class Program
    {
        private const string conApp = @"Software\Vigor\Ladder Master S";
        private const string conSettings = "Settings";
        private const string conKeyPreLoadPDF = "PreLoadPDF";

        static void Main(string[] args)
        {
            bool boFlag = false;

            if (args.Length == 0)
            {
                SaveSetting(conSettings, conKeyPreLoadPDF, boFlag);
                MessageBox.Show("PreLoad PDF is OFF.", "LadderMasterS");
                return;
            }

            switch (args[0])
            {
                case "0":
                    boFlag = true;
                    SaveSetting(conSettings, conKeyPreLoadPDF, boFlag);
                    MessageBox.Show("PreLoad PDF is ON.", "LadderMasterS");
                    break;
                default:
                    Console.WriteLine("ClosePreLoadPDF 0\r\nSet PreLoadPDF Flag true!");
                    Console.ReadKey();
                    break;
            }
        }

        /// <summary>
        /// Save Setting
        /// </summary>
        static private void SaveSetting(string strSection, string strKey, object objVal)
        {
            // Opens the key or creates it, giving Software\Vigor\Ladder Master S\Settings, so
            // repeated runs overwrite the same value.
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(conApp + "\\" + strSection);

            if (regKey == null)
            {
                return;
            }

            // A boxed bool is not a native registry type, so SetValue stores its ToString text,
            // "True" or "False", as a string value.
            regKey.SetValue(strKey, objVal);
            regKey.Close();
        }
    }
}
