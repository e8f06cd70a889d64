/*
 * Runs ClosePreLoadPDF in the test's own app domain, closes any forms it shows while collecting
 * their captions, and then checks the PreLoadPDF registry value and the console text it leaves
 * behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class ClosePreLoadPDFTests
    {
        const string conSettings = @"HKEY_CURRENT_USER\Software\Vigor\Ladder Master S\Settings";

        static string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ClosePreLoadPDF.exe");

        // Runs the program as it starts and closes each message box it opens; returns their captions.
        static string Run(params string[] args)
        {
            string captions = "";
            // A Forms timer ticks through the thread's message loop, so it keeps firing while
            // ExecuteAssembly is blocked inside a modal loop.
            Timer timer = new Timer { Interval = 100 };

            timer.Tick += (s, e) =>
            {
                // ToArray copies the list first, since closing a form removes it from OpenForms
                // during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Captions join with no separator, so two forms "A" and "B" give "AB".
                    captions += form.Text;
                    form.Close();
                }
            };
            timer.Start();
            AppDomain.CurrentDomain.ExecuteAssembly(exe, args);
            timer.Stop();

            return captions;
        }

        [Fact]
        public void NoArgumentTurnsPreLoadOffAndZeroTurnsItOn()
        {
            Assert.Equal("LadderMasterS", Run());
            Assert.Equal("False", Registry.GetValue(conSettings, "PreLoadPDF", null));

            Assert.Equal("LadderMasterS", Run("0"));
            Assert.Equal("True", Registry.GetValue(conSettings, "PreLoadPDF", null));
        }

        [Fact]
        public void OtherArgumentPrintsUsageAndLeavesSetting()
        {
            // A sentinel value shows whether the program wrote anything.
            Registry.SetValue(conSettings, "PreLoadPDF", "Unchanged");
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;

            Console.SetOut(output);
            try
            {
                Assert.Equal("", Run("1"));
            }
            finally
            {
                // Restored in finally so a failed assertion cannot leave later tests writing into
                // the capture.
                Console.SetOut(console);
            }

            Assert.Equal("ClosePreLoadPDF 0\r\nSet PreLoadPDF Flag true!", output.ToString().TrimEnd('\n', '\r'));
            Assert.Equal("Unchanged", Registry.GetValue(conSettings, "PreLoadPDF", null));
        }
    }
}
