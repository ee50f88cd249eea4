/*
 * Names the event log and source that the installer creates on commit and removes on uninstall.
 */
namespace TorvoTra.ApplianceServiceInstaller
{
    /// <summary>
    /// Holds some constants.
    /// </summary>
    static class Constants
    {
        /// <summary>
        /// Uninstall deletes a log only when the source maps to this name.
        /// </summary>
        public const string LogNameNetworkAPI = "Matrox NetworkAPI";
        public const string SourceNameNetworkAPI = "NetworkAPI";
    }

}
