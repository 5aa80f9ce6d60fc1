using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DorsaTra
{
    static class Program
    {
        /// <summary>
        /// DorsaTra.exe OUTPUT_FOLDER FILE.nsf [FILE.nsf ...]: activation first, then the options,
        /// the count and the conversion of the given databases into the output folder.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();

            if (!Activated())
            {
                FormActivate frmActivate = new FormActivate();
                frmActivate.ShowDialog();
                // Ends here unless the form stored the activation.
                if (!Activated())
                    return;
            }

            global_var.destPath = Path.GetFullPath(args[0]);
            global_var.nsfPaths = args.Skip(1).ToArray();

            // OK on the options form clears wait; closing it any other way ends the program.
            global_var.wait = true;
            FormFolder frmFolder = new FormFolder();
            frmFolder.ShowDialog();
            if (global_var.wait)
                return;

            Conversion.MailCount();
            Conversion.PstConversion();
        }

        // True when Data1 under the key that FormActivate writes holds the text it stores there.
        static bool Activated()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"MelbeVex\" + "NsfPst"))
            {
                return key != null && (key.GetValue("Data1") as string) == "YWN0aXZhdGVk";
            }
        }
    }
}
