using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;
using System.Windows;

namespace GarlaNix.Classes.AppHelpers
{
    public class SqlLocalDBClass
    {
        public static event EventHandler<String> MessageEventHandler;

        /// <summary>
        /// Installation starts only when no SQL Server instance is found through WMI; the steps
        /// that follow run in order through Exited handlers.
        /// </summary>
        public static void CheckSqlInstallations()
        {
            // check SQL veze
           
            bool sqlInstalled = EnumerateSQLInstances();

            if (!sqlInstalled)
            {
                Console.WriteLine("There are no instances of SQL Server 2005 or SQL Server 2008 installed");

                // INSTALL SQL 2019 localDB


                // download SQL2019-SSEI-Expr.exe
                var tempPath = Path.GetTempPath();
                // The downloaded media is put in the user's Downloads folder;
                // LocalDBDownload_Exited expects the MSI under en-US there.
                var downloadPath = Environment.GetEnvironmentVariable("USERPROFILE") + "\\Downloads";
                // The bootstrapper must sit next to the assembly; the assembly file name is
                // removed from Location in either casing.
                var sqlExePath = "\"" + Assembly.GetExecutingAssembly().Location
                    .Replace("GarlaNix.dll", "")
                    .Replace("Garlanix.dll", "")
                    + "SQL2019-SSEI-Expr.exe\"";
                var downloadOptions = "/ACTION=Download /MEDIAPATH='" + downloadPath + "' /MEDIATYPE=LocalDB /QUIET";
                
                Process sqlExeprocess = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                sqlExeprocess.StartInfo = startInfo;
                startInfo.UseShellExecute = true;
                startInfo.FileName = sqlExePath;
                startInfo.Arguments = downloadOptions;
 
                sqlExeprocess.Exited += LocalDBDownload_Exited;
                sqlExeprocess.EnableRaisingEvents = true;
                // Runs asynchronously; when the download finishes, LocalDBDownload_Exited starts the
                // MSI install.
                sqlExeprocess.Start();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread after the download exits, whatever its exit code.
        /// </summary>
        private static void LocalDBDownload_Exited(object sender, EventArgs e)
        {
            var downloadPath = Environment.GetEnvironmentVariable("USERPROFILE") + "\\Downloads";
            Process msiFileExeprocess = new Process();
            ProcessStartInfo msiFileStartInfo = new ProcessStartInfo();
            msiFileExeprocess.StartInfo = msiFileStartInfo;
            msiFileStartInfo.UseShellExecute = true;
            var siFilePath = downloadPath + "\\en-US\\SqlLocalDB.msi";
            msiFileStartInfo.FileName = siFilePath;
            // /qb gives a basic UI; the property accepts the LocalDB license so the install can
            // finish unattended.
            msiFileStartInfo.Arguments = "/qb IACCEPTSQLLOCALDBLICENSETERMS=YES";

            msiFileExeprocess.Exited += LocalDBInstall_Exited;
            msiFileExeprocess.EnableRaisingEvents = true;
            // Without the downloaded MSI the install cannot start; this thread has no other handler.
            try
            {
                msiFileExeprocess.Start();
            }
            catch (Exception ex)
            {
                MessageEventHandler?.Invoke(null, "Error: localDB SQL 2019 not installed. " + ex.Message);
                return;
            }

            Console.WriteLine("Installation started");
        }

        /// <summary>
        /// Start the LocalDB SQL 2019 server
        /// </summary>
        public static void StartLocalDBServer()
        {
            Process localDbServerExeprocess = new Process();
            ProcessStartInfo localDbServerStartInfo = new ProcessStartInfo();
            localDbServerExeprocess.StartInfo = localDbServerStartInfo;
            localDbServerStartInfo.UseShellExecute = true;
            localDbServerStartInfo.FileName = "sqllocaldb.exe";
            localDbServerStartInfo.Arguments = "start";
            localDbServerExeprocess.Exited += LocalDBServer_Exited;
            localDbServerExeprocess.EnableRaisingEvents = true;
            try
            {
                // A failure to start, such as sqllocaldb.exe not being on PATH, is reported.
                localDbServerExeprocess.Start();
            }
            catch (Exception ex)
            {
                MessageEventHandler?.Invoke(null, "Error: localDB SQL 2019 not started. " + ex.Message);
            }
        }

        private static void LocalDBServer_Exited(object sender, EventArgs e)
        {
            if (((Process)sender).ExitCode == 0)
            {
                MessageEventHandler?.Invoke(null, "localDB SQL 2019 started");
            }
            else
                MessageEventHandler?.Invoke(null, "Error: localDB SQL 2019 not started. Exit code: (" + ((Process)sender).ExitCode + ")");
        }

        /// <summary>
        /// Install Sync Framework
        /// </summary>
        public static void InstallSyncFramework()
        {
            Process msiFileExeprocess = new Process();
            ProcessStartInfo msiFileStartInfo = new ProcessStartInfo();
            msiFileExeprocess.StartInfo = msiFileStartInfo;
            msiFileStartInfo.UseShellExecute = true;
            // The x64 package runs first; its Exited handler then starts the x86 package.
            var siFilePath = Assembly.GetExecutingAssembly().Location.Replace("GarlaNix.dll", "").Replace("Garlanix.dll", "") + "Synchronization-v2.1-x64-ENU.msi";

            msiFileStartInfo.FileName = siFilePath;

            msiFileExeprocess.Exited += SyncFrameworkX64Install_Exited;
            msiFileExeprocess.EnableRaisingEvents = true;
            msiFileExeprocess.Start();
        }

        private static void SyncFrameworkX64Install_Exited(object sender, EventArgs e)
        {
            // x86
            Process msiFileExeprocess = new Process();
            ProcessStartInfo msiFileStartInfo = new ProcessStartInfo();
            msiFileExeprocess.StartInfo = msiFileStartInfo;
            msiFileStartInfo.UseShellExecute = true;
            var siFilePath = Assembly.GetExecutingAssembly().Location.Replace("GarlaNix.dll", "").Replace("Garlanix.dll", "") + "Synchronization-v2.1-x86-ENU.msi";

            msiFileStartInfo.FileName = siFilePath;

            msiFileExeprocess.Exited += SyncFrameworkX86Install_Exited;
            msiFileExeprocess.EnableRaisingEvents = true;
            msiFileExeprocess.Start();
        }

        private static void SyncFrameworkX86Install_Exited(object sender, EventArgs e)
        {
            // Only the x86 exit code is reported; the x64 result is not checked.
            if (((Process)sender).ExitCode == 0)
            {
                // Shown from a thread-pool thread without the dispatcher, unlike LocalDBInstall_Exited.
                MessageBox.Show("Sync is installed");
            }
            else
            {
                MessageBox.Show("Sync installation exited with code " + ((Process)sender).ExitCode);
            }
        }
        private static void LocalDBInstall_Exited(object sender, EventArgs e)
        {
            System.Diagnostics.Process process = (System.Diagnostics.Process)sender;
            if (process.ExitCode == 0)
            {                
                // Exited fires off the UI thread, so the message box is marshalled to the WPF
                // dispatcher.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MessageBox.Show("localDB SQL 2019 installed"); }));

                // The flag is saved only when the install succeeds.
                GarlaNix.Properties.Settings.Default.localDBinstalled = true;
                GarlaNix.Properties.Settings.Default.Save();
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => { MessageBox.Show("localDB SQL 2019 not installed. Exit code: ("+ process.ExitCode+")"); }));
            }
        }


        /// <summary>
        /// Enumerate installed SQL Server instances on this machine and display summary attributes about each instance
        /// </summary>
        public static Boolean EnumerateSQLInstances()
        {


            // Call a helper function to identify the correct WMI namespace on this machine.

            string wmiNamepaceRoot = GetCorrectWmiNameSpace();

            // Check if we were able to figure out the WMI namespace.

            if (string.Equals(wmiNamepaceRoot, string.Empty))

            {

                // No SQL Server WMI namespace is treated as no installation.
                return false;

            }



            // Now that we know the WMI namespace, let's query WMI for all instances of the SQLServiceAdvancedProperty WMI class.

            /* These instances can easily be identified as they have their 'SQLServiceType' property set to 1 (aka SQL Server service).

             * However, it would be prudent to note that we should not filter on 'ServiceName' property [like 'MSSQL$%'] as this is not guaranteed

             * to be always 'unique' per installation. The good news is that SQL Server 2005 or SQL Server 2008 installations will allow only

             * unique instance name and will also have a dependency on a single 'engine' service.

             */



            string wmiClassPath = "SqlServiceAdvancedProperty";

            // Only engine services are matched (SQLServiceType 1), with one row for each instance
            // through its instanceID property.
            string wmiFilterPredicate = string.Format("select * from {0} where SQLServiceType = 1 and PropertyName = 'instanceID'", wmiClassPath);



            ManagementObjectSearcher wmiInstanceEnumerator = new ManagementObjectSearcher(wmiNamepaceRoot, wmiFilterPredicate);

            

            if (wmiInstanceEnumerator.Get().Count == 0)

            {

                return false;

            }



            Console.WriteLine("SQL Server database instances discovered :");

            string instanceName = string.Empty;

            string serviceName = string.Empty;

            string instanceVersion = string.Empty;

            string instanceEdition = string.Empty;



            Console.WriteLine("Instance Name \t ServiceName \t Edition \t Version \t");



            // Get() runs the query a second time, so the rows listed may differ from those counted
            // above.
            foreach (var managementObject in wmiInstanceEnumerator.Get())

            {

                serviceName = managementObject["ServiceName"].ToString();

                instanceName = GetInstanceNameFromServiceName(serviceName);



                instanceVersion = GetWmiPropertyValueForEngineService(serviceName, wmiNamepaceRoot, "Version");

                instanceEdition = GetWmiPropertyValueForEngineService(serviceName, wmiNamepaceRoot, "SKUNAME");



                Console.Write("{0} \t", instanceName);

                Console.Write("{0} \t", serviceName);

                Console.Write("{0} \t", instanceEdition);

                Console.WriteLine("{0} \t", instanceVersion);

            }

            return true;

        }



        /// <summary>

        /// Return the appropriate SQL Server WMI namespace on this machine

        /// </summary>

        /// <returns>returns a valid wmi namespace, otherwise string.Empty</returns>

        public static string GetCorrectWmiNameSpace()

        {

            string wmiNamespaceRoot = @"root\Microsoft\sqlserver";

            List<string> availableNamespaces = new List<string>();



            try

            {

                ManagementScope scope = new ManagementScope(wmiNamespaceRoot);

                ManagementPath path = new ManagementPath("__namespace");

                ManagementClass clsNamespace = new ManagementClass(scope, path, null);



                var wmiObjectCollection = clsNamespace.GetInstances();



                foreach (ManagementObject ns in wmiObjectCollection)

                {

                    availableNamespaces.Add(ns["Name"].ToString());

                }

            }

            catch (ManagementException ex)

            {

                Console.WriteLine("Exception = " + ex.Message);

            }



            if (availableNamespaces.Count > 0)

            {

                // ComputerManagement10 is preferred over ComputerManagement when both exist; SQL
                // Server 2012 and later have only a numbered one, such as ComputerManagement15.
                if (availableNamespaces.Contains("ComputerManagement10"))

                {

                    wmiNamespaceRoot += @"\ComputerManagement10";

                }

                else if (availableNamespaces.Contains("ComputerManagement"))

                {

                    wmiNamespaceRoot += @"\ComputerManagement";

                }

                else if (availableNamespaces.Exists(n => n.StartsWith("ComputerManagement")))
                {
                    wmiNamespaceRoot += @"\" + availableNamespaces.Find(n => n.StartsWith("ComputerManagement"));
                }

                else

                {

                    wmiNamespaceRoot = String.Empty;

                }

            }

            else

            {

                wmiNamespaceRoot = string.Empty;

            }



            return wmiNamespaceRoot;

        }



        /// <summary>

        /// Transform a ServiceName to InstanceName, simple SubstringIndexOf operation :).

        /// <remarks>

        /// Instance service names follow mssqlserver for default instance and mssql$instancename for a named instance.

        /// </remarks>

        /// </summary>

        /// <param name="serviceName"></param>

        /// <returns></returns>

        public static string GetInstanceNameFromServiceName(string serviceName)

        {

            if (!string.IsNullOrEmpty(serviceName))

            {

                if (string.Equals(serviceName, "MSSQLSERVER", StringComparison.OrdinalIgnoreCase))

                {

                    return serviceName; // default instance is special case.

                }

                else

                {

                    // For a name without '$', IndexOf gives -1, so the whole name is returned.
                    // "MSSQL$SQLEXPRESS" gives "SQLEXPRESS".
                    return serviceName.Substring(serviceName.IndexOf('$') + 1, serviceName.Length - serviceName.IndexOf('$') - 1);

                }

            }

            return string.Empty;



        }



        /// <summary>

        /// This helper function returns the value for a property of a given Windows service that represents an 'engine' service like SQL Server database engine service.

        /// </summary>

        /// <param name="serviceName"></param>

        /// <param name="wmiNamespace"></param>

        /// <param name="propertyName"></param>

        /// <returns></returns>

        public static string GetWmiPropertyValueForEngineService(string serviceName, string wmiNamespace, string propertyName)

        {

            string propertyValue = string.Empty;

            string wmiClassPath = "SqlServiceAdvancedProperty";

            // The values are put straight into the WQL text, so a quote in either of them breaks
            // the query.
            string wmiFilterPredicate = string.Format("select * from {0} where SQLServiceType = 1 and PropertyName = '{1}' and ServiceName = '{2}'",

                                                        wmiClassPath, propertyName, serviceName);



            ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(wmiNamespace, wmiFilterPredicate);

            foreach (var managementObject in wmiSearcher.Get())

            {

                // If several rows match, the value from the last one wins; with none, the result
                // is empty.
                propertyValue = managementObject["PropertyStrValue"].ToString();

            }

            return propertyValue;

        }



    }
}
