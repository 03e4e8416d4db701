using System;

namespace BikeManager.Installer.InstallSteps
{
    /// <summary>
    /// First step of the wizard. It has no work of its own and hands on to the next step.
    /// </summary>
    public sealed class InstallationStep : BaseInstallationStep
    {
        public enum InstallationMode
        {
            Install,
            Uninstall,
            Update,
            Repair
        }

        public InstallationStep(MainFormWizard wizard, InstallationMode mode, string assemblyPath)
            : base(wizard)
        {
        }

        protected override void OnEnterStep(EventArgs e)
        {
            base.OnEnterStep(e);

            // Posted, not called: this runs inside the wizard's NextStep, which brings this step
            // to the front once it returns and would hide a step added from here.
            BeginInvoke(new Action(Wizard.NextStep));
        }
    }
}
