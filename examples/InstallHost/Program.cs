namespace TorvoTra.ApplianceServiceInstaller.InstallHost
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.Reflection;

    /// <summary>
    /// Does InstallUtil's part: "InstallHost.exe [/u] assembly" runs Install then Commit, or Uninstall,
    /// on each public installer of the assembly that is marked [RunInstaller(true)].
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                // "/u" is checked only as the first argument, so "InstallHost.exe /u App.dll"
                // uninstalls while "InstallHost.exe App.dll" installs.
                bool uninstall = args[0] == "/u";
                foreach (Type type in Assembly.LoadFrom(args[args.Length - 1]).GetExportedTypes())
                {
                    var runInstaller = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                    // Types are skipped if they do not derive from Installer, have no RunInstaller
                    // attribute, or have RunInstaller(false).
                    if (!type.IsSubclassOf(typeof(Installer)) || runInstaller == null || !runInstaller.RunInstaller)
                        continue;

                    using (var installer = (Installer)Activator.CreateInstance(type))
                    {
                        if (uninstall)
                        {
                            installer.Uninstall(null);
                            Console.WriteLine(type.FullName + ": uninstalled");
                        }
                        else
                        {
                            // Install and Commit share one Hashtable, so whatever Install stores
                            // in it reaches Commit.
                            IDictionary state = new Hashtable();
                            installer.Install(state);
                            Console.WriteLine(type.FullName + ": installed");
                            installer.Commit(state);
                            Console.WriteLine(type.FullName + ": committed");
                        }
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                // The first failure ends the run with exit code 1, and later installers are not
                // run.
                Console.Error.WriteLine(e);
                return 1;
            }
        }
    }
}
