/*
 * Runs the running runtime's ngen.exe on a background worker to install, uninstall or update
 * native images, showing ngen's output as the wizard step's progress text. Entering the step sets
 * a caption for the mode, clears the progress text and starts the worker. The worker's DoWork
 * calls UpdateNativeImage, which blocks until ngen exits. Output lines arrive off the UI thread
 * and are marshalled back before they are shown. When the worker completes, the wizard moves to
 * its next step.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using BikeManager.Installer.Properties;

namespace BikeManager.Installer.InstallSteps
{
    public sealed class NGenStep : BaseInstallationStep
    {
        private readonly InstallationStep.InstallationMode m_Mode;
        private readonly string m_AssemblyPath;

        /// <summary>
        /// Only builds the designer components; mode and path keep their default values.
        /// </summary>
        private NGenStep()
        {
            InitializeComponent();
        }

        public NGenStep(MainFormWizard wizard, InstallationStep.InstallationMode mode, string assemblyPath)
            : base(wizard)
        {
            m_Mode = mode;
            m_AssemblyPath = assemblyPath;
            InitializeComponent();
        }

        public void UpdateNativeImage(string assemblyPath, InstallationStep.InstallationMode mode)
        {
            // ngen.exe is looked up in the directory of the runtime this installer is running on.
            var ngen = Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), "ngen.exe");

            // Shell execute has to be off for standard output to be redirected, and CreateNoWindow
            // hides ngen's console.
            var process = new Process {StartInfo = {UseShellExecute = false, FileName = ngen, RedirectStandardOutput = true, CreateNoWindow = true}};

            switch (mode)
            {
                case InstallationStep.InstallationMode.Install:
                    // The path is quoted so that paths with spaces survive, and /verbose makes
                    // ngen print the per-assembly lines the output handler parses.
                    process.StartInfo.Arguments = string.Format("install \"{0}\" /verbose", assemblyPath);
                    break;
                case InstallationStep.InstallationMode.Uninstall:
                    process.StartInfo.Arguments = string.Format("uninstall \"{0}\" /verbose", assemblyPath);
                    break;
                case InstallationStep.InstallationMode.Update:
                    // Update takes no assembly path and regenerates native images that have become
                    // invalid.
                    process.StartInfo.Arguments = "update";
                    break;
            }

            // The handler is attached before Start, and BeginOutputReadLine is only valid after
            // Start.
            process.OutputDataReceived += ProcessOnOutputDataReceived;

            process.Start();
            process.BeginOutputReadLine();
            // This blocks the worker thread, not the UI, until ngen exits.
            process.WaitForExit();
            process.Dispose();
        }

        private void ProcessOnOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Output events are raised on a thread-pool thread, so the call is re-run
            // synchronously on the UI thread before ProgressText is touched.
            if (InvokeRequired)
            {
                Invoke(new Action<object, DataReceivedEventArgs>(ProcessOnOutputDataReceived), new[] { sender, e });
                return;
            }

            // Null data marks the end of the output stream.
            if (string.IsNullOrEmpty(e.Data))
            {
                ProgressText = string.Empty;
                return;
            }

            // For "  Compiling assembly Foo", the text shown is the line from "Compiling" onward,
            // with that word swapped for the localized resource. IndexOf ignores case, but Replace
            // only matches the exact casing.
            var index = e.Data.IndexOf("Compiling", StringComparison.OrdinalIgnoreCase);
            if (index != -1)
            {
                ProgressText = e.Data.Substring(index).Replace("Compiling", Resources.Compiling);
            }
            else
            {
                index = e.Data.IndexOf("Deleting", StringComparison.OrdinalIgnoreCase);
                // Lines containing neither keyword clear the progress text.
                ProgressText = index != -1 ? e.Data.Substring(index).Replace("Deleting", Resources.Deleting) : string.Empty;
            }
        }

        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            UpdateNativeImage(m_AssemblyPath, m_Mode);
        }

        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after DoWork returns or throws, and e.Error is not examined.
            Wizard.NextStep();
        }

        protected override void OnEnterStep(EventArgs e)
        {
            base.OnEnterStep(e);

            // Repair and Update show the same caption as Install.
            switch (m_Mode)
            {
                case InstallationStep.InstallationMode.Install:
                    CaptionText = Resources.OptimizingNetAssemblies;
                    break;
                case InstallationStep.InstallationMode.Uninstall:
                    CaptionText = Resources.DeletingNetAssemblies;
                    break;
                case InstallationStep.InstallationMode.Update:
                case InstallationStep.InstallationMode.Repair:
                    CaptionText = Resources.OptimizingNetAssemblies;
                    break;
            }

            ProgressText = string.Empty;
            // RunWorkerAsync throws if the worker is already busy.
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            backgroundWorker = new BackgroundWorker();
            SuspendLayout();
            //
            // backgroundWorker
            //
            backgroundWorker.DoWork += BackgroundWorkerDoWork;
            backgroundWorker.RunWorkerCompleted += BackgroundWorkerRunWorkerCompleted;
            //
            // NGenStep
            //
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "NGenStep";
            Size = new System.Drawing.Size(439, 362);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components;

        private BackgroundWorker backgroundWorker;
    }
}
