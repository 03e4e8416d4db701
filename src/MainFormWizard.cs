/*
 * Hosts the installer as a fixed dialog that shows one step page at a time. Showing the form calls
 * NextStep, which adds an InstallationStep; the next call adds an NGenStep, and any call after
 * that closes the form. Steps may call NextStep or Finish from any thread, because both hand the
 * work to the UI thread. The first command-line argument picks the mode given to each step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BikeManager.Installer.InstallSteps;

namespace BikeManager.Installer
{
    public sealed class MainFormWizard : Form
    {
		//---------------Constructors-------------------------------

		#region Constructors

		public MainFormWizard(params string[] args)
		{
			InitializeComponent();

			m_CommandLineArguments = args;
		}

		#endregion

	    //---------------Public instance methods-------------------

		#region Public instance methods

		public void NextStep()
		{
			if (InvokeRequired)
			{
				// Invoke blocks the caller until the UI thread has run NextStep, so the new step
				// is added before the caller continues.
				Invoke(new Action(NextStep));

				return;
			}

			BaseInstallationStep nextStep = null;

			if (m_InstallationSteps.Count == 0)
			{
				nextStep = new InstallationStep(this, InstallationMode, GetTargetAssemblyPath());
				m_InstallationSteps.Add(nextStep);
			}
			else
			{
				var lastStep = m_InstallationSteps.Last();

				if (lastStep is InstallationStep)
				{
					// Only an InstallationStep is followed by another step; when the last step is
					// an NGenStep, nextStep stays null and the wizard finishes.
					nextStep = new NGenStep(this, InstallationMode, GetTargetAssemblyPath());
					m_InstallationSteps.Add(nextStep);
				}
			}

			if (nextStep != null)
			{
				// Earlier steps stay in Controls, so the new step fills the form and is brought to
				// the front to cover them.
				nextStep.Dock = DockStyle.Fill;
				Controls.Add(nextStep);
				nextStep.BringToFront();
			}
			else
			{
				Finish();
			}
		}

		public void Finish()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(Finish));

				return;
			}

			Close();
		}
		#endregion

	    //---------------Protected instance methods----------------

		#region Protected instance methods

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			NextStep();
		}

		#endregion

		//---------------Installation mode and target path---------

		#region Installation mode and target path

		private InstallationStep.InstallationMode InstallationMode
		{
			get
			{
				if (m_CommandLineArguments.Length < 1)
				{
					return InstallationStep.InstallationMode.Install;
				}

				// Matching is exact and case-sensitive: "--uninstall" gives Uninstall, while
				// "--Install" or "/update" fall to the default, Update.
				switch (m_CommandLineArguments[0])
				{
					case "--install":
						return InstallationStep.InstallationMode.Install;

					case "--uninstall":
						return InstallationStep.InstallationMode.Uninstall;

					default:
						return InstallationStep.InstallationMode.Update;
				}
			}
		}

		// Gets the full path for the assembly we are going to install.
		public static string GetTargetAssemblyPath()
		{
			return System.Reflection.Assembly.GetExecutingAssembly().Location;
		}
		#endregion

		//---------------Private instance fields-------------------

		#region Private instance fields

		private readonly string[] m_CommandLineArguments;

		private readonly List<BaseInstallationStep> m_InstallationSteps =
			new List<BaseInstallationStep>(0);

		#endregion

		#region Windows Forms Designer generated code

		private IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// MainFormWizard
			// 
			AutoScaleDimensions = new SizeF(8F, 16F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(630, 403);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			Name = "MainFormWizard";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Setup - BikeManager";
			ResumeLayout(false);
		}
		#endregion
    }
}
