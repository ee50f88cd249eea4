namespace TorvoTra.ApplianceServiceInstaller
{
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.ServiceProcess;

    public partial class ApplianceServiceInstaller : Installer
    {
        private IContainer components;
        private ServiceController ApplianceService;
        private ServiceController ApplianceHookService;
        private ServiceController ApplianceuPnPService;

        protected override void Dispose(bool disposing)
        {
            if(disposing && (this.components != null))
                this.components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ApplianceService = new System.ServiceProcess.ServiceController();
            this.ApplianceHookService = new System.ServiceProcess.ServiceController();
            this.ApplianceuPnPService = new System.ServiceProcess.ServiceController();

            this.ApplianceService.ServiceName = "ApplianceService";
            this.ApplianceHookService.ServiceName = "ApplianceHookService";
            this.ApplianceuPnPService.ServiceName = "ApplianceUPnPService";
        }
    }
}
