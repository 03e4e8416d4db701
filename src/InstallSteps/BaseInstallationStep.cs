/*
 * Provides the shared page for installer wizard steps: a bold caption, a status line and a
 * progress bar, exposed through properties so derived steps can report progress without touching
 * the controls. The constructor builds the controls and turns on double-buffered painting, and
 * loading the control hands off to the virtual OnEnterStep hook where a step starts its work.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace BikeManager.Installer.InstallSteps
{
	public class BaseInstallationStep : UserControl
	{
		#region Constructors

		/// <summary>
		/// Builds the child controls first, so the properties below work as soon as construction
		/// ends; on this path Wizard stays null.
		/// </summary>
		protected BaseInstallationStep()
		{
			InitializeComponent();

			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.CacheText | ControlStyles.OptimizedDoubleBuffer, true);
		}

		//---------------Public constructors-----------------------

		public BaseInstallationStep(MainFormWizard wizard)
			: this()
		{
			Wizard = wizard;
		}

		#endregion

		#region Public instance properties

		public int Progress
		{
			get
			{
				return progressBar1.Value;
			}
			set
			{
				// A value outside the current Minimum to Maximum range throws
				// ArgumentOutOfRangeException, so set the range with SetProgressRange first.
				progressBar1.Value = value;
			}
		}

		public string CaptionText
		{
			get
			{
				return lblAssemblies.Text;
			}
			set
			{
				lblAssemblies.Text = value;
			}
		}

		public string ProgressText
		{
			get
			{
				return lbl_Status.Text;
			}
			set
			{
				lbl_Status.Text = value;
			}
		}

		#endregion

		#region Public instance methods

		public void SetProgressRange(int minimum, int maximum)
		{
			progressBar1.Minimum = minimum;
			progressBar1.Maximum = maximum;
		}

		public virtual bool CanClose()
		{
			return true;
		}

		#endregion

		#region Protected instance fields

		protected MainFormWizard Wizard;

		#endregion

		#region Protected instance methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Runs after base.OnLoad, so Load event handlers finish before the step begins.
			OnEnterStep(e);
		}

		protected virtual void OnEnterStep(EventArgs e)
		{
		}
		#endregion

		#region Windows Control Generated Code

		private IContainer components;
		private System.ComponentModel.BackgroundWorker backgroundWorker;
		private ProgressBar progressBar1;
		private Label lbl_Status;
		private Label lblAssemblies;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			backgroundWorker = new System.ComponentModel.BackgroundWorker();
			progressBar1 = new ProgressBar();
			lbl_Status = new Label();
			lblAssemblies = new Label();
			SuspendLayout();
			// 
			// progressBar1
			// 
			progressBar1.Location = new System.Drawing.Point(30, 311);
			progressBar1.Margin = new Padding(4);
			progressBar1.Name = "progressBar1";
			progressBar1.Size = new System.Drawing.Size(408, 28);
			progressBar1.Style = ProgressBarStyle.Marquee;
			progressBar1.TabIndex = 11;
			// 
			// lbl_Status
			// 
			lbl_Status.Location = new System.Drawing.Point(26, 271);
			lbl_Status.Margin = new Padding(4, 0, 4, 0);
			lbl_Status.Name = "lbl_Status";
			lbl_Status.Size = new System.Drawing.Size(412, 36);
			lbl_Status.TabIndex = 12;
			lbl_Status.Text = "Status";
			// 
			// lblAssemblies
			// 
			lblAssemblies.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			lblAssemblies.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			lblAssemblies.ImeMode = ImeMode.NoControl;
			lblAssemblies.Location = new System.Drawing.Point(26, 25);
			lblAssemblies.Margin = new Padding(13, 25, 13, 12);
			lblAssemblies.Name = "lblAssemblies";
			lblAssemblies.Size = new System.Drawing.Size(412, 207);
			lblAssemblies.TabIndex = 13;
			lblAssemblies.Text = "Caption";
			// 
			// BaseInstallationStep
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(lblAssemblies);
			Controls.Add(lbl_Status);
			Controls.Add(this.progressBar1);
			Name = "BaseInstallationStep";
			Size = new System.Drawing.Size(467, 375);
			ResumeLayout(false);
		}

		#endregion

		#endregion
	}
}
