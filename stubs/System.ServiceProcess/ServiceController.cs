// A stand-in for the Windows Service Control Manager. Each installed service is a file named after the
// service in the folder that SERVICES_DIR names, holding its status word, followed by NoStop for a service
// that does not accept stop (for instance "Running NoStop"). Every call reads the file anew.
namespace System.ServiceProcess
{
    using System.IO;
    using System.Linq;
    using System.Threading;

    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4
    }

    public class ServiceController
    {
        public string ServiceName { get; set; }

        public ServiceControllerStatus Status
        {
            get { return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), this.ReadWords()[0]); }
        }

        public bool CanStop
        {
            get { return this.Status != ServiceControllerStatus.Stopped && !this.ReadWords().Contains("NoStop"); }
        }

        public static ServiceController[] GetServices()
        {
            return Directory.GetFiles(Environment.GetEnvironmentVariable("SERVICES_DIR"))
                .Select(file => new ServiceController { ServiceName = Path.GetFileName(file) })
                .ToArray();
        }

        public void Start()
        {
            this.SetStatus(ServiceControllerStatus.Running);
        }

        public void Stop()
        {
            this.SetStatus(ServiceControllerStatus.Stopped);
        }

        /// <summary>
        /// Waits, with no timeout, until the service's file shows the given status.
        /// </summary>
        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            while (this.Status != desiredStatus)
                Thread.Sleep(100);
        }

        private string FilePath
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("SERVICES_DIR"), this.ServiceName); }
        }

        private string[] ReadWords()
        {
            if (!File.Exists(this.FilePath))
                throw new InvalidOperationException("Service " + this.ServiceName + " was not found on computer '.'.");

            return File.ReadAllText(this.FilePath).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }

        private void SetStatus(ServiceControllerStatus status)
        {
            string[] words = this.ReadWords();
            words[0] = status.ToString();
            File.WriteAllText(this.FilePath, string.Join(" ", words) + "\n");
        }
    }
}
