/*
 * Tests ApplianceServiceInstaller against the stub service folder and an event log store kept
 * under a fresh temporary folder. The constructor sets process-wide environment variables that
 * point both stores there, which is why parallel tests are turned off. Each test writes the
 * service files, runs install, commit or uninstall, then reads the files and the event log back.
 * Dispose deletes the folder.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TorvoTra.ApplianceServiceInstaller.Tests
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.IO;
    using Xunit;

    public class ApplianceServiceInstallerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own empty random
        /// folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ApplianceServiceInstallerTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "services"));
            // The stub ServiceController reads this variable on every call, so it has to be set
            // before any installer runs.
            Environment.SetEnvironmentVariable("SERVICES_DIR", Path.Combine(root, "services"));
            // The "local:" value sends Mono's EventLog to a folder under root, so any event
            // sources the tests create are deleted along with it.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(root, "eventlog"));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private void SetService(string serviceName, string content)
        {
            // The content is a status word, optionally followed by NoStop, such as "Running
            // NoStop".
            File.WriteAllText(Path.Combine(root, "services", serviceName), content);
        }

        private string ServiceStatus(string serviceName)
        {
            // Trim removes the newline that the stub's SetStatus adds, so "Running\n" compares
            // equal to "Running".
            return File.ReadAllText(Path.Combine(root, "services", serviceName)).Trim();
        }

        /// <summary>
        /// Gives the tests an earlier install to build on, with one state shared between Install
        /// and Commit.
        /// </summary>
        private static void InstallAndCommit()
        {
            IDictionary state = new Hashtable();
            var installer = new ApplianceServiceInstaller();
            installer.Install(state);
            installer.Commit(state);
        }

        [Fact]
        public void InstallStopsTheServiceThenCommitRegistersTheSourceAndStartsTheServices()
        {
            SetService("ApplianceService", "Running");
            SetService("ApplianceHookService", "Stopped");
            IDictionary state = new Hashtable();
            var installer = new ApplianceServiceInstaller();

            installer.Install(state);
            // Install on its own already stops the running service, before Commit runs.
            Assert.Equal("Stopped", ServiceStatus("ApplianceService"));

            installer.Commit(state);
            Assert.Equal("Running", ServiceStatus("ApplianceService"));
            Assert.Equal("Running", ServiceStatus("ApplianceHookService"));
            Assert.Equal(Constants.LogNameNetworkAPI, EventLog.LogNameFromSourceName(Constants.SourceNameNetworkAPI, "."));
        }

        [Fact]
        public void UninstallDeletesTheLogAndStopsTheServices()
        {
            SetService("ApplianceService", "Running");
            SetService("ApplianceHookService", "Stopped");
            InstallAndCommit();

            // Passes null, the same way InstallHost calls Uninstall.
            new ApplianceServiceInstaller().Uninstall(null);

            Assert.False(EventLog.SourceExists(Constants.SourceNameNetworkAPI));
            Assert.Equal("Stopped", ServiceStatus("ApplianceService"));
            Assert.Equal("Stopped", ServiceStatus("ApplianceHookService"));
        }

        [Fact]
        public void CommitKeepsAnExistingSourceAndLeavesAPendingStartAlone()
        {
            SetService("ApplianceService", "Stopped");
            SetService("ApplianceHookService", "StartPending");
            InstallAndCommit();

            // Running the install a second time with the source already registered must not throw.
            InstallAndCommit();

            // The stub's Start would write Running, so a file still reading StartPending shows
            // that Start was not called.
            Assert.Equal("StartPending", ServiceStatus("ApplianceHookService"));
            Assert.Equal(Constants.LogNameNetworkAPI, EventLog.LogNameFromSourceName(Constants.SourceNameNetworkAPI, "."));
        }

        [Fact]
        public void UninstallLeavesAnotherLogAndAServiceThatDoesNotAcceptStop()
        {
            // ApplianceHookService is the only service file here, and NoStop makes the stub's
            // CanStop false.
            SetService("ApplianceHookService", "Running NoStop");
            // Registers the source under a different log, and the assert further down checks that
            // Uninstall leaves it there.
            EventLog.CreateEventSource(Constants.SourceNameNetworkAPI, "Other");

            new ApplianceServiceInstaller().Uninstall(null);

            Assert.Equal("Other", EventLog.LogNameFromSourceName(Constants.SourceNameNetworkAPI, "."));
            Assert.Equal("Running NoStop", ServiceStatus("ApplianceHookService"));
        }
    }
}
