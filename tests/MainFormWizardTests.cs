using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BikeManager.Installer.InstallSteps;
using Xunit;

namespace BikeManager.Installer.Tests
{
    // One class: its runs share the ngen stand-in's cache, and xunit runs classes in parallel.
    public class MainFormWizardTests
    {
        private sealed class Shown
        {
            public string Caption;
            public readonly List<string> StatusLines = new List<string>();
            public bool HiddenWhileRunning;
        }

        // Mono's Windows Forms serves only the first thread that runs a message loop, so every
        // run goes through this one thread.
        private static readonly BlockingCollection<Action> UiThreadWork = StartUiThread();

        private static BlockingCollection<Action> StartUiThread()
        {
            var work = new BlockingCollection<Action>();
            var thread = new Thread(() =>
            {
                foreach (var action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return work;
        }

        // Starts the wizard as Program does and records what its NGenStep shows.
        private static Shown Run(params string[] args)
        {
            var shown = new Shown();
            var closed = new ManualResetEventSlim();
            UiThreadWork.Add(() =>
            {
                var wizard = new MainFormWizard(args);
                wizard.ControlAdded += (sender, e) =>
                {
                    var step = e.Control as NGenStep;
                    if (step == null)
                        return;
                    var status = step.Controls.OfType<Label>().Single(label => label.Name == "lbl_Status");
                    status.TextChanged += delegate
                    {
                        shown.Caption = step.CaptionText;
                        shown.StatusLines.Add(status.Text);
                        shown.HiddenWhileRunning |= status.Text.Length > 0 && wizard.Controls[0] != step;
                    };
                };
                Application.Run(wizard);
                closed.Set();
            });
            Assert.True(closed.Wait(TimeSpan.FromMinutes(1)), "The wizard did not close by itself.");
            return shown;
        }

        [Fact]
        public void InstallCompilesTheTargetAssembly()
        {
            // The first run opens what all runs share, such as the display connection.
            Run();
            var openHandles = Directory.GetFileSystemEntries("/proc/self/fd").Length;
            var shown = Run();
            Assert.Equal("Optimizing .NET assemblies...", shown.Caption);
            Assert.Contains(shown.StatusLines, line => line.StartsWith("Compiling assembly BikeManager.Installer, "));
            // ngen's process handle and output pipe are closed once the step is done.
            Assert.True(Directory.GetFileSystemEntries("/proc/self/fd").Length <= openHandles);
        }

        [Fact]
        public void UninstallDeletesTheTargetsImages()
        {
            Run();
            var shown = Run("--uninstall");
            Assert.Equal("Deleting .NET assemblies...", shown.Caption);
            Assert.Contains(shown.StatusLines, line => line.StartsWith("Deleting native image BikeManager.Installer, "));
        }

        [Fact]
        public void AnyOtherArgumentUpdatesAllImages()
        {
            Run();
            var shown = Run("--Uninstall");
            Assert.Equal("Optimizing .NET assemblies...", shown.Caption);
            Assert.Contains(shown.StatusLines, line => line.StartsWith("Compiling assembly "));
        }

        [Fact]
        public void NGenStepStaysInFrontAndLinesWithoutKeywordLeaveStatusBlank()
        {
            Assert.False(Run().HiddenWhileRunning);
            Run("--uninstall");
            // Nothing is installed now: ngen answers only lines without "Compiling" or "Deleting".
            Assert.All(Run("--uninstall").StatusLines, line => Assert.Equal(string.Empty, line));
        }
    }
}
