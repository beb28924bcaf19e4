/*
 * Derives a host name from the shared SQL Server setting in QuaberexServerActions.sqlsett.Server
 * and checks whether it answers a ping. The instance part after the first comma is dropped, and a
 * local ".\" instance is treated as localhost. GetSqlServerIP and GetIPHost both return a host
 * from that setting, and the parameterless PingHost pings the result of GetIPHost. Local hosts,
 * and a false useRemote, count as reachable without any ping being sent.
 */
using System;
using System.Data.Sql;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

namespace GarlaNix
{
    public class CommonActions
    {
        public static string GetSqlServerIP()
        {
            string ipServer = QuaberexServerActions.sqlsett.Server;

            if (ipServer.IndexOf(",") == -1)
            {
                if (ipServer.IndexOf(@".\") != -1)
                {
                    ipServer = "localhost";
                }
            }
            else
            {
                ipServer = ipServer.Substring(0, ipServer.IndexOf(","));
            }

            return ipServer;
        }
        public static bool PingHost(string nameOrAddress)
        {
            if (string.IsNullOrWhiteSpace(nameOrAddress))
                return false;

            // Local names short-circuit to true, since no network check is needed for them.
            if (nameOrAddress.Contains(@".\") || nameOrAddress.ToLower().Contains("localhost")) return true;

            bool pingable = false;
            Ping pinger = null;

            // Spaces are removed first so that "host , 1433" still reduces to "host".
            nameOrAddress = nameOrAddress.Replace(" ", "");

            if (nameOrAddress.Contains(","))
            {
                nameOrAddress = nameOrAddress.Substring(0, nameOrAddress.IndexOf(","));
            }

            // Only PingException is caught and reported as unreachable. Any other exception thrown
            // by Send reaches the caller.
            try
            {
                pinger = new Ping();
                PingReply reply = pinger.Send(nameOrAddress);
                pingable = reply.Status == IPStatus.Success;
            }
            catch (PingException)
            {
                // Do nothing and let it through.
            }
            finally
            {
                if (pinger != null)
                {
                    pinger.Dispose();
                }
            }
            return pingable;
        }
        public static bool PingHost(bool useRemote = true)
        {
            // A false useRemote means the server is taken as local, so reachability is assumed.
            if (useRemote)
            {
                bool pingable = false;
                Ping pinger = null;

                try
                {
                    pinger = new Ping();
                    // Uses the default timeout. Unlike the string overload, spaces are not stripped.
                    PingReply reply = pinger.Send(GetIPHost());
                    pingable = reply.Status == IPStatus.Success;
                }
                catch (PingException)
                {
                    // Do nothing and let it through.
                }
                finally
                {
                    if (pinger != null)
                    {
                        pinger.Dispose();
                    }
                }
                return pingable;
            }
            else
                return true;
        }
        public static string GetIPHost()
        {
            string nameOrAddress = QuaberexServerActions.sqlsett.Server;
            if (nameOrAddress.Contains(","))
            {
                nameOrAddress = nameOrAddress.Substring(0, nameOrAddress.IndexOf(","));
            }
            // Unlike GetSqlServerIP, this runs after the comma is cut off. So ".\SQL,1433" becomes
            // ".\SQL" and then "localhost".
            if (nameOrAddress.Contains(@".\"))
            {
                nameOrAddress = "localhost";
            }
            return nameOrAddress;
        }
    }
}
