using System;
using System.Configuration;
using System.Configuration.Install;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Windows.Forms;

using Microsoft.Win32;


namespace ZendeRio.BHO
{
	/// <summary>
	/// Installation class.
	/// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class InstallerDLL : System.Configuration.Install.Installer
    {
        /// <summary>
        /// regasm.exe is taken from the directory of the runtime this installer process runs under,
        /// so registration uses that runtime's version and bitness.
        /// </summary>
        private string RegasmPath
        {
            get
            {
                // GetRuntimeDirectory already ends with a path separator, so the file name is
                // appended directly.
                return System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory() + @"regasm.exe";
            }
        }
        private string AssemblyPath
        {
            get
            {
                // This is the path /codebase writes into the registry, so the assembly has to stay
                // where it was installed.
                return typeof(IePager).Assembly.Location;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InstallerDLL()
        {
            // Registering after install and unregistering before uninstall means regasm always
            // finds the assembly file still on disk.
            this.AfterInstall += new InstallEventHandler(InstallerDLL_AfterInstall);
            this.BeforeUninstall += new InstallEventHandler(InstallerDLL_BeforeUninstall);
        }

        void InstallerDLL_AfterInstall(object sender, InstallEventArgs e)
        {
            //Needed to make sure IE runs the BHO in the context of the user when it's a member of a nonadmin group.
            try
            {
                Register(typeof(IePager));
                // The quotes keep a path with spaces as one argument. An exception is shown and
                // rethrown, so a band that is not registered fails the install.
                ExecuteCommand(RegasmPath, string.Format("/codebase \"{0}\"", AssemblyPath));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
        }
        void InstallerDLL_BeforeUninstall(object sender, InstallEventArgs e)
        {
            //Needed to make sure IE runs the BHO in the context of the user when it's a member of a nonadmin group.
            try
            {
                Unregister(typeof(IePager));
                // Unlike install, an exception here is only shown and does not stop the
                // uninstall.
                ExecuteCommand(RegasmPath, string.Format("/unregister \"{0}\"", AssemblyPath));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private System.Diagnostics.ProcessStartInfo CreateProcessInfo(string application, string arguments)
        {
            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
            info.FileName = application;
            info.Arguments = arguments;
            info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.CreateNoWindow = true;
            // UseShellExecute must be false for the redirects to be allowed. With CreateNoWindow
            // set, no console flashes up.
            info.UseShellExecute = false;
            return info;
        }
        private string ExecuteCommand(string application, string arguments)
        {
            return ExecuteCommand(CreateProcessInfo(application, arguments));
        }
        /// <summary>
        /// Returns regasm's standard output, or an empty string if the process did not start.
        /// Throws when regasm exits with an error code.
        /// </summary>
        private string ExecuteCommand(System.Diagnostics.ProcessStartInfo info)
        {
            string result = string.Empty;
            System.Threading.Tasks.Task<string> error = null;
            using (System.Diagnostics.Process p = new System.Diagnostics.Process())
            {
                p.EnableRaisingEvents = false;
                p.StartInfo = info;
                if (p.Start())
                {
                    if (info.RedirectStandardError)
                    {
                        // Standard error is read on another thread, so neither pipe can fill and
                        // block regasm.
                        error = p.StandardError.ReadToEndAsync();
                    }
                    if (info.RedirectStandardOutput)
                    {
                        // Output is read to the end before WaitForExit. Waiting first could block
                        // once the child fills the pipe buffer.
                        result = p.StandardOutput.ReadToEnd();
                    }
                }
                p.WaitForExit();
                if (p.ExitCode != 0)
                {
                    throw new InstallException(string.Format("{0} exited with code {1}: {2}{3}", info.FileName, p.ExitCode, result, error == null ? string.Empty : error.Result));
                }
            }
            return result;
        }

        //private method to register IE COM add-ins. 
        // This method creates the registry entries required for various extension capabilities.
        // Each extension type has different registry requirements.
        private void Register(Type t)
        {
            // This line creates the class id GUID and opens a key to the specified classroot. 
            string guidStr = t.GUID.ToString("B");

            // Register COM extensions both in HKCR\CLSID\{guidstr} and HKLM\SOFTWARE\Classes\CLSID\{guidstr}.
            RegistryKey HKCRKey = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + guidStr);
            // Every value is written twice, once under HKCR and once under HKLM\Software\Classes,
            // so both views hold the same entries.
            RegistryKey HKLMKey = Registry.LocalMachine.CreateSubKey(@"Software\Classes\CLSID\" + guidStr);
            RegistryKey keyCategories = HKCRKey.CreateSubKey("Implemented Categories");
            RegistryKey keyCategories32 = HKLMKey.CreateSubKey("Implemented Categories");
            RegistryKey inProcServer32 = HKCRKey.CreateSubKey("InprocServer32");
            RegistryKey inProcServer32Key32 = HKLMKey.CreateSubKey("InprocServer32");

            // With no attribute the array is empty. Name and help text then stay the type name,
            // and style stays 0, so no category keys are written.
            BandObjectLib.BandObjectAttribute[] attrib = t.GetCustomAttributes(typeof(BandObjectLib.BandObjectAttribute), false) as BandObjectLib.BandObjectAttribute[];
            string name = t.Name;
            string helpText = t.Name;
            BandObjectLib.BandObjectStyle style = (BandObjectLib.BandObjectStyle)0;
            // Only exactly one attribute is used; any other count keeps the defaults.
            if (attrib.Length == 1)
            {
                if (attrib[0].Name != null) name = attrib[0].Name;
                if (attrib[0].HelpText != null) helpText = attrib[0].HelpText;
                style = attrib[0].Style;
            }

            // Set the classid default value to the friendly name of the BHO.
            HKCRKey.SetValue(null, name);
            HKCRKey.SetValue("MenuText", name);
            HKCRKey.SetValue("HelpText", helpText);

            HKLMKey.SetValue(null, name);
            HKLMKey.SetValue("MenuText", name);
            HKLMKey.SetValue("HelpText", helpText);

            // This line sets the default value of the InProcServer32 key
            // (which indicates the DLL that hosts the extension), 
            // and creates the ThreadingModel registry entry. 
            // The threading model specifies when IE may call into the extension.
            inProcServer32.SetValue(null, "mscoree.dll");
            inProcServer32.SetValue("ThreadingModel", "Both");
            inProcServer32.SetValue("Class", t.FullName);
            inProcServer32.SetValue("Assembly", t.Assembly.ToString());
            inProcServer32.SetValue("RuntimeVersion", "v2.0.50727");

            inProcServer32Key32.SetValue(null, "mscoree.dll");
            inProcServer32Key32.SetValue("ThreadingModel", "Both");
            inProcServer32Key32.SetValue("Class", t.FullName);
            inProcServer32Key32.SetValue("Assembly", t.Assembly.ToString());
            inProcServer32Key32.SetValue("RuntimeVersion", "v2.0.50727");

            // Begin custom code for each supported extension type. (These are implemented categories)

            // BHO
            if ((style & BandObjectLib.BandObjectStyle.BrowserHelperObject) != 0)
            {
                // This key registers the BHO under the set of categories for which it should be activated.
                keyCategories.CreateSubKey("{00021493-0000-0000-C000-000000000046}");
                keyCategories32.CreateSubKey("{00021493-0000-0000-C000-000000000046}");
            }
            // IE Explorer Bar
            if ((style & BandObjectLib.BandObjectStyle.ExplorerBar) != 0)
            {
                keyCategories.CreateSubKey("{00021494-0000-0000-C000-000000000046}");
                keyCategories32.CreateSubKey("{00021494-0000-0000-C000-000000000046}");
            }
            // DeskBand
            if ((style & BandObjectLib.BandObjectStyle.DeskBand) != 0)
            {
                keyCategories.CreateSubKey("{00021492-0000-0000-C000-000000000046}");    //CATID_DeskBand
                keyCategories32.CreateSubKey("{00021492-0000-0000-C000-000000000046}");    //CATID_DeskBand
            }

            // Toolbar.
            // Toolbars are enumerated by looking at subkeys under 
            // HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Internet Explorer\Toolbar
            // The value should be the friendly name of the toolbar. (MenuText)
            if ((style & BandObjectLib.BandObjectStyle.Toolbar) != 0)
            {
                // CreateSubKey opens the key if it exists and creates it otherwise.
                RegistryKey keyToolbar = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Toolbar");
                // The value name is the CLSID string and the data is the friendly name.
                keyToolbar.SetValue(guidStr, name);
            }
            // This line registers the BHO with the NoExplorer flag set.
            RegistryKey noExplorer = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects\" + guidStr);
            // This key is written for every style, not only for browser helper objects.
            noExplorer.SetValue("NoExplorer", 1, RegistryValueKind.DWord);
        }

        //private method to remove the extension from the registry.
        //simply deletes the CLSID subkeys, regardless of what's under them.
        private void Unregister(Type t)
        {
            try
            {
                string guidStr = t.GUID.ToString("B");

                BandObjectLib.BandObjectAttribute[] attrib = t.GetCustomAttributes(typeof(BandObjectLib.BandObjectAttribute), false) as BandObjectLib.BandObjectAttribute[];
                BandObjectLib.BandObjectStyle style = (BandObjectLib.BandObjectStyle)0;
                // Without the attribute, style stays 0 and the toolbar value is not touched.
                if (attrib.Length == 1) style = attrib[0].Style;

                // Only do toolbars.
                if ((style & BandObjectLib.BandObjectStyle.Toolbar) != 0)
                {
                    RegistryKey keyToolbar = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Toolbar");
                    // Passing false means a missing value raises no exception.
                    keyToolbar.DeleteValue(guidStr, false);
                }
                // Remove the helper-object key that Register writes for every style.
                Registry.LocalMachine.DeleteSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects\" + guidStr, false);

                //Remove HKCR\CLSID\{guid}
                Microsoft.Win32.RegistryKey cls = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@"CLSID");
                // Passing false means an absent key raises no exception: HKCR is a merged view, so
                // deleting there may already have removed the HKLM key below.
                cls.DeleteSubKeyTree(guidStr, false);

                //Remove HKLM\Software\Classes\CLSID\{guid}
                cls = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Classes\CLSID");
                cls.DeleteSubKeyTree(guidStr, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, ex.Message);
            }
        }

    }
}
