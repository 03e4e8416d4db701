/*
 * Runs the installer wizard with the command-line arguments on a single-threaded apartment UI
 * thread.
 */
using System;
using System.Windows.Forms;

namespace BikeManager.Installer
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new MainFormWizard(args));
        }
    }
}
