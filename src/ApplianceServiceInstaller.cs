namespace TorvoTra.ApplianceServiceInstaller
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.ServiceProcess;
    using System.Diagnostics;

    /// <summary>
    /// Embeds our Windows service into .NET installer facilities.
    /// </summary>
    [RunInstaller(true)]
    public partial class ApplianceServiceInstaller : Installer
    {
        public ApplianceServiceInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This callback is performed before an "Uninstall" operation takes place.
        /// </summary>
        /// <param name="state"></param>
        protected override void OnBeforeUninstall(IDictionary state)
        {
            base.OnBeforeUninstall(state);
        }

        /// <summary>
        /// This callback is performed before an "Install" operation takes place.
        /// </summary>
        /// <param name="state"></param>
        protected override void OnBeforeInstall(IDictionary state)
        {
            base.OnBeforeInstall(state);

            //
            // Stop the service if necessary
            //
            if (this.StopService(this.ApplianceService.ServiceName))
            {
                // StopService only stops a running service, so this call also waits out a stop
                // that was already pending.
                CloseService(this.ApplianceService);
            }
        }

        /// <summary>
        /// Stops a given service by name.
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns>True if the service existed, false if it did not</returns>
        private bool StopService(string serviceName)
        {
            ServiceController[] systemServices = ServiceController.GetServices();
            foreach (ServiceController service in systemServices)
            {
                if (service.ServiceName == serviceName)
                {
                    if (service.Status.Equals(ServiceControllerStatus.Running))
                    {
                        service.Stop();
                        // No timeout is given, so this blocks until the service reports Stopped.
                        service.WaitForStatus(ServiceControllerStatus.Stopped);
                    }
                    return true;
                }
            }
            return false;
        }

        public override void Install(IDictionary state)
        {
            base.Install(state);
        }

        public override void Commit(IDictionary state)
        {
            base.Commit(state);
            // CreateEventSource throws if the source already exists, so a reinstall must skip it.
            if (!EventLog.SourceExists(Constants.SourceNameNetworkAPI))
            {
               EventLog.CreateEventSource(Constants.SourceNameNetworkAPI, Constants.LogNameNetworkAPI);
            }



            // Start the service if need be.
            StartService(ApplianceuPnPService);
            StartService(ApplianceService);
            StartService(ApplianceHookService);

        }

        /// <summary>
        /// Removes our event log if the source is registered to it, then
        /// stops the services.
        /// </summary>
        /// <param name="state"></param>
        public override void Uninstall(IDictionary state)
        {
            base.Uninstall(state);
            if (EventLog.SourceExists(Constants.SourceNameNetworkAPI))
            {
                // "." is the local machine.
                string logName = EventLog.LogNameFromSourceName(Constants.SourceNameNetworkAPI, ".");

                // Only delete the log if the source belongs to our own log
                if (logName.Equals(Constants.LogNameNetworkAPI))
                {
                    // Deleting the log removes every source registered to it, not only ours.
                    EventLog.Delete(logName);
                }
            }
            // These run after the log handling, so a stop failure is swallowed and never skips the
            // log cleanup.
            CloseService(ApplianceuPnPService);
            CloseService(ApplianceService);
            CloseService(ApplianceHookService);
        }

        protected void StartService(ServiceController oService)
        {
            try
            {
				// Start throws InvalidOperationException on a running service; a start already
				// under way is also left alone.
				if (!oService.Status.Equals(ServiceControllerStatus.Running) && !oService.Status.Equals(ServiceControllerStatus.StartPending))
				{
                    // Start returns without waiting, and any InvalidOperationException, including
                    // one for a missing service, is swallowed so the remaining services are still
                    // tried.
                    oService.Start();
				}
            }
            catch (System.InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Closes a running service and waits for it to stop. Handles exceptions gracefully.
        /// </summary>
        /// <param name="oService"></param>
        protected void CloseService(ServiceController oService)
        {
            try
            {
                // A service that reports CanStop false is left as it is.
                if (!oService.Status.Equals(ServiceControllerStatus.Stopped) && oService.CanStop)
                {
				    // Stop is not reissued while stopping; the wait below still applies.
				    if (!oService.Status.Equals(ServiceControllerStatus.StopPending))
				    {
                        oService.Stop();
				    }

					oService.WaitForStatus(ServiceControllerStatus.Stopped);
				}
            }
            catch (System.InvalidOperationException)
            {
            }
        }
    }
}
