// A stand-in for the framework's System.Configuration.Install, whose Installer under Mono calls none of its
// callbacks. It holds only what this project calls: Install and Uninstall run their "before" callback.
namespace System.Configuration.Install
{
    using System.Collections;
    using System.ComponentModel;

    public class Installer : Component
    {
        public virtual void Install(IDictionary stateSaver)
        {
            this.OnBeforeInstall(stateSaver);
        }

        public virtual void Commit(IDictionary savedState)
        {
        }

        public virtual void Uninstall(IDictionary savedState)
        {
            this.OnBeforeUninstall(savedState);
        }

        protected virtual void OnBeforeInstall(IDictionary savedState)
        {
        }

        protected virtual void OnBeforeUninstall(IDictionary savedState)
        {
        }
    }
}
