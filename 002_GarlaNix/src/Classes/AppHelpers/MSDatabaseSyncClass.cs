/*
 * Copies a fixed set of SQL Server tables one way, from a provider database to a receiver
 * database, with the Microsoft Sync Framework, and reports progress, conflicts and errors as
 * strings through two static events. StartSync stores the database name and timeout, completes
 * both connection strings, stamps the start time and calls DataSynchronizer.Synchronize. That
 * method provisions the shared scope on both sides and then runs a download-only sync, while
 * CleanUp removes the sync objects from both databases. All state is static and shared by every
 * call. Both events are invoked without a null check, so handlers must be attached first, and sync
 * failures become messages rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using Microsoft.Synchronization;
using Microsoft.Synchronization.Data;
using Microsoft.Synchronization.Data.SqlServer;

namespace GarlaNix.Classes.AppHelpers
{
    public class MSDatabaseSyncClass
    {
        /// <summary>
        /// Database name inserted by AddDatabaseToConnectionString; StartSync and CleanUp each set
        /// it first, so the last caller's value holds for every later call.
        /// </summary>
        private static String _DB_;

        /// <summary>
        /// Only stores the timeout in the shared static field, which changes the command timeout of
        /// every later provisioning and sync; the message is raised directly, so a
        /// MessageCallBackEvent handler must already be attached.
        /// </summary>
        public MSDatabaseSyncClass(String providerConnectionString, String receiverConnectionString, Int32 _timeout)
        {
            timeout = _timeout;
            Console.WriteLine("Databases synchronized...");
            MessageCallBackEvent(this, "\"Databases synchronized...\"");
        }

        /// <summary>
        /// Receives status lines such as start, finish, provisioning results and cleanup outcomes;
        /// the sender is null from every static caller and is the instance only from the
        /// constructor.
        /// </summary>
        public static event EventHandler<String> MessageCallBackEvent;
        /// <summary>
        /// Receives per-table progress lines, per-conflict lines and copies of the error lines, so
        /// a listener can count or list them apart from the status messages.
        /// </summary>
        public static event EventHandler<String> CountCallBackEvent;
        /// <summary>
        /// Scope name used for provisioning, for the existence check and by both sync providers; if
        /// it is changed, the next run finds no existing scope and applies provisioning again.
        /// </summary>
        public static string WholeScope = "wholescope6";
        /// <summary>
        /// Prefix for the sync objects the framework creates; provisioning, both providers and
        /// deprovisioning must all use the same value to find them.
        /// </summary>
        public static string Prefix = "ZZ_";
        /// <summary>
        /// Command timeout in seconds for provisioning and both providers; 3600 is one hour, until
        /// StartSync or the constructor overwrites it.
        /// </summary>
        public static int timeout = 3600;
        /// <summary>
        /// Captured once when the type is first used.
        /// </summary>
        private static DateTime Started = System.DateTime.Now;
        /// <summary>
        /// Set as each sync starts; elapsed times in the messages count from it.
        /// </summary>
        private static DateTime syncstarted;

        /// <summary>
        /// The provider argument may be a complete connection string or a bare server name, while
        /// the receiver argument should be a connection string without a database; db names the
        /// database used on both sides.
        /// </summary>
        public static void StartSync(string providerConnectionString, string receiverConnectionString, int _timeout, string db)
        {
            // Must be set before the connection strings are completed, because
            // AddDatabaseToConnectionString reads it.
            _DB_ = db;
            timeout = _timeout;
            (providerConnectionString, receiverConnectionString) = AddDatabaseToConnectionString(providerConnectionString, receiverConnectionString);
            // Resets the clock behind GetTimeElapsed and the handlers' m:ss stamps, so every
            // elapsed time reported in this run counts from here.
            syncstarted = System.DateTime.Now;
            MessageCallBackEvent(null, $"A Start Sync Databases ... {System.DateTime.Now}");
            // Tables the scope is built from, in bracketed schema.table form, read from the
            // provider. Provisioning is skipped when the scope already exists, so editing this
            // list has no effect on databases that are already provisioned until CleanUp removes
            // the scope or WholeScope changes.
            string[] tables = {
                                "[dbo].[Campaigns]",
                                "[dbo].[Constants]",
                                "[dbo].[CurrentPositions]",
                                "[dbo].[MobileEquipment]",
                                "[dbo].[ObjectFamilies]",
                                "[dbo].[ObjectList]",
                                "[dbo].[ObjectValues]",
                                "[dbo].[Phrases]",
                                "[dbo].[Readers]",
                                "[dbo].[Responsibles]",
                                "[dbo].[StatusLog]",
                                "[dbo].[Statuses]",
                                "[dbo].[TaggedProducts]",
                                "[dbo].[TagsLog]",
                                "[dbo].[Units]",
                                "[dbo].[Zones]",
                                "[dbo].[LifeCycleLogs]",
                             };
            // Every failure inside is caught and reported, so the closing message below is raised
            // even when provisioning or the sync failed.
            DataSynchronizer.Synchronize(tables, providerConnectionString, receiverConnectionString);
            MessageCallBackEvent(null, $"Start Sync Databases synchronized...{System.DateTime.Now}");
        }
        /// <summary>
        /// Completes connection strings that name no database and returns both in the same order; a
        /// null argument throws at ToLower.
        /// </summary>
        public static (string, string) AddDatabaseToConnectionString(string providerConnectionString, string receiverConnectionString)
        {
            // The test is a case-insensitive substring match, so a string containing 'initial cat'
            // or 'database' anywhere, even inside a server name, is left unchanged.
            if (!providerConnectionString.ToLower().Contains("initial cat") && !providerConnectionString.ToLower().Contains("database"))
            {
                // A provider value with no database is treated as a bare server name and given
                // Windows authentication: with server SRV1 and _DB_ Shop the result is
                // 'server=SRV1; Database = Shop; Integrated security=true; '.
                providerConnectionString = "server=" + providerConnectionString
                        + "; Database = "
                        + _DB_ + "; "
                        + @"Integrated security=true;"
                        + " ";
            }
            // The receiver value must already carry its server and credentials, because only the
            // database key is added to it.
            if (!receiverConnectionString.ToLower().Contains("initial cat") && !receiverConnectionString.ToLower().Contains("database"))
            {
                // For the receiver " Database = X;" is appended, after a ';' separator where its
                // string has none.
                receiverConnectionString = receiverConnectionString + (receiverConnectionString.TrimEnd().EndsWith(";") ? "" : ";") + " Database = " + _DB_ + ";";
            }
            return (providerConnectionString, receiverConnectionString);
        }
        /// <summary>
        /// Does the Sync Framework work. Initialize provisions the scope, the private Synchronize
        /// overload runs the orchestrator, CleanUp deprovisions, and the handlers turn framework
        /// events into CountCallBackEvent lines.
        /// </summary>
        public static class DataSynchronizer
        {
            #region Methods

            /// <summary>
            /// Holds the conflict lines already reported; entries are only ever added, so each
            /// distinct remote-to-local pair is reported once per process, across all runs.
            /// </summary>
            private static HashSet<string> solvingMessagesHashset = new HashSet<string>();

            /// <summary>
            /// Prepare database for synchronization by creating the sync kitchen area.
            /// </summary>
            private static void Initialize(string[] tables, string providerConnectionString, string receiverConnectionString)
            {
                MessageCallBackEvent(null, $"Initialize started ...{System.DateTime.Now}");

                using (SqlConnection serverConn = new SqlConnection(providerConnectionString))
                using (SqlConnection clientConn = new SqlConnection(receiverConnectionString))
                {
                    // A receiver that cannot be opened is only reported; the table descriptions
                    // and server provisioning still run, and the client step is attempted
                    // regardless.
                    try
                    {
                        clientConn.Open();
                    }
                    catch (Exception receiverConnError)
                    {
                        MessageCallBackEvent(null, $"SQL:CLIENT:000:...{System.DateTime.Now} " + receiverConnError.Message);
                    }

                    // A non-null list builds the scope from those tables, and an empty array takes
                    // this path too, giving a description with no tables. A null list takes the
                    // second path below.
                    if (tables != null)
                    {
                        DbSyncScopeDescription scopeDescription = new DbSyncScopeDescription(WholeScope);
                        foreach (var item in tables)
                        {
                            // Reads each table's schema from the provider. An error here, such as
                            // a misspelt table, is not caught inside Initialize and leaves through
                            // Synchronize's ERR:INIT catches, so neither side is provisioned.
                            DbSyncTableDescription tableDescription = SqlSyncDescriptionBuilder.GetDescriptionForTable(item, serverConn);
                            scopeDescription.Tables.Add(tableDescription);
                        }

                        // Create a server scope provisioning object
                        try
                        {
                            // Server and client are provisioned in separate try blocks, so a
                            // server failure is reported and the client is still attempted.
                            SqlSyncScopeProvisioning serverProvision = new SqlSyncScopeProvisioning(serverConn, scopeDescription);
                            serverProvision.CommandTimeout = timeout;
                            serverProvision.ObjectPrefix = Prefix;

                            // Turns off the bulk procedures, which take table-valued parameters,
                            // so changes are applied through the per-row procedures.
                            serverProvision.SetUseBulkProceduresDefault(false);
                            
                            // Because Apply is skipped when the scope exists, repeated runs skip
                            // provisioning, and table-list or schema changes never reach an
                            // existing scope.
                            if (!serverProvision.ScopeExists(WholeScope))
                            {
                                serverProvision.Apply();
                            }
                        }
                        catch (Exception errServerSide)
                        {
                            MessageCallBackEvent(null, $"Server side: ERR_SYNC_PROV1...{System.DateTime.Now} {errServerSide.Message}");
                        }

                        try
                        {

                            // The client is provisioned from the description read from the server,
                            // so both sides share one table and column layout for the scope.
                            SqlSyncScopeProvisioning clientProvision = new SqlSyncScopeProvisioning(clientConn, scopeDescription);
                            clientProvision.CommandTimeout = timeout;
                            clientProvision.ObjectPrefix = Prefix;
                            clientProvision.SetUseBulkProceduresDefault(false);


                            if (!clientProvision.ScopeExists(WholeScope))
                            {
                                clientProvision.Apply();
                            }

                            // Raised only when client provisioning succeeds; the server side has
                            // no matching success message.
                            MessageCallBackEvent(null, $"Initialize Provisions With tables...{System.DateTime.Now}");
                        }
                        catch (Exception errClientSide)
                        {
                            MessageCallBackEvent(null, $"Client side: ERR_SYNC_PROV2...{System.DateTime.Now} {errClientSide.Message}");
                        }

                        // Leaves here so that the no-table path below does not also run.
                        return;
                    }

                    //If no tables are needed, then make new provisions by databases irrespective of tables assigned
                    try
                    {

                        //Create a provisioning object from the server database
                        DbSyncScopeDescription serverScopeDescription = new DbSyncScopeDescription(WholeScope);
                        // On this path both Apply calls share one try and neither checks
                        // ScopeExists first, so a server failure skips the client entirely and any
                        // error is reported as ERR:SYNC:077.
                        SqlSyncScopeProvisioning serverProvision = new SqlSyncScopeProvisioning(serverConn, serverScopeDescription)
                        { ObjectPrefix = Prefix, CommandTimeout = timeout };
                        serverProvision.SetUseBulkProceduresDefault(false);
                        serverProvision.Apply();

                        //Create a provisioning object for the local database
                        SqlSyncScopeProvisioning clientProvision = new SqlSyncScopeProvisioning(clientConn, serverScopeDescription) { CommandTimeout = timeout, ObjectPrefix = Prefix };
                        clientProvision.SetUseBulkProceduresDefault(false);

                        //Apply the description on the client database
                        clientProvision.Apply();

                        MessageCallBackEvent(null, $"Initialize Provisions (no tables)...{System.DateTime.Now}");
                    }
                    catch (Exception ex)
                    {
                        MessageCallBackEvent(null, $"ERR:SYNC:077:...{System.DateTime.Now} " + ex.Message);
                    }
                }
            }


            /// <summary>
            /// Synchronize tables between server (SQL Server) and client (SQL Server Express).
            /// </summary>
            public static void Synchronize(string[] tables, string providerConnectionString, string receiverConnectionString)
            {
                //Initialize kitchen area
                try
                {
                    // Each initialization failure is mapped by exception type to its own code and
                    // sent to both events; the download below is still attempted after a
                    // provisioning failure.
                    Initialize(tables, providerConnectionString, receiverConnectionString);
                }
                catch (DbNotProvisionedException dbex)
                {
                    // Lines take the form 'ERR:INIT:011:...2:05 ' followed by the exception text,
                    // with the time taken from GetTimeElapsed.
                    MessageCallBackEvent(null, "ERR:INIT:011:..." + GetTimeElapsed() + " " + dbex.Message);
                    CountCallBackEvent(null, "ERR:INIT:011:..." + GetTimeElapsed() + " " + dbex.Message);
                }
                catch (DbSyncException dbsyncex)
                {
                    MessageCallBackEvent(null, "ERR:INIT:012:..." + GetTimeElapsed() + " " + dbsyncex.Message);
                    CountCallBackEvent(null, "ERR:INIT:012:..." + GetTimeElapsed() + " " + dbsyncex.Message);
                }
                catch (SyncException syncex)
                {
                    MessageCallBackEvent(null, "ERR:INIT:812:..." + GetTimeElapsed() + " " + syncex.Message);
                    CountCallBackEvent(null, "ERR:INIT:812:..." + GetTimeElapsed() + " " + syncex.Message);
                }
                catch (SqlException sqlex)
                {
                    MessageCallBackEvent(null, "ERR:INIT:910:..." + GetTimeElapsed() + " " + sqlex.Message);
                    CountCallBackEvent(null, "ERR:INIT:910:..." + GetTimeElapsed() + " " + sqlex.Message);
                }
                catch (Exception ex)
                {
                    MessageCallBackEvent(null, "ERR:INIT:919:..." + GetTimeElapsed() + " " + ex.Message);
                    CountCallBackEvent(null, "ERR:INIT:919:..." + GetTimeElapsed() + " " + ex.Message);
                }

                //Pull Sync
                try
                {
                    // Download moves changes from the remote provider, which is the provider
                    // database, to the local one, which is the receiver; changes made on the
                    // receiver are not sent back.
                    Synchronize(WholeScope, providerConnectionString, receiverConnectionString, SyncDirectionOrder.Download);
                }
                catch (DbNotProvisionedException dbex)
                {
                    MessageCallBackEvent(null, "ERR:SYNC:001:..." + GetTimeElapsed() + " " + dbex.Message);
                    CountCallBackEvent(null, "ERR:SYNC:001:..." + GetTimeElapsed() + " " + dbex.Message);
                }
                catch (DbSyncException dbsyncex)
                {
                    MessageCallBackEvent(null, "ERR:SYNC:002:..." + GetTimeElapsed() + " " + dbsyncex.Message);
                    CountCallBackEvent(null, "ERR:SYNC:002:..." + GetTimeElapsed() + " " + dbsyncex.Message);
                }
                catch (SyncException syncex)
                {
                    MessageCallBackEvent(null, "ERR:SYNC:888:..." + GetTimeElapsed() + " " + syncex.Message);
                    CountCallBackEvent(null, "ERR:SYNC:888:..." + GetTimeElapsed() + " " + syncex.Message);
                }
                catch (SqlException sqlex)
                {
                    MessageCallBackEvent(null, "ERR:SYNC:900:..." + GetTimeElapsed() + " " + sqlex.Message);
                    CountCallBackEvent(null, "ERR:SYNC:900:..." + GetTimeElapsed() + " " + sqlex.Message);
                }
                catch (Exception ex)
                {
                    MessageCallBackEvent(null, "ERR:SYNC:999:..." + GetTimeElapsed() + " " + ex.Message);
                    CountCallBackEvent(null, "ERR:SYNC:999:..." + GetTimeElapsed() + " " + ex.Message);
                }

                // Raised whatever happened above, so on its own it does not mean the sync
                // succeeded.
                MessageCallBackEvent(null, "Finished within  ... " + GetTimeElapsed());
            }





            /// <summary>
            /// Perform an upload only, download only, or synchronization (both upload and download) of typical reference data.
            /// </summary>
            private static void Synchronize(string scopeName, string providerConnectionString, string receiverConnectionString, SyncDirectionOrder syncDirectionOrder)
            {
                // The receiver is the local provider and the provider database is the remote one;
                // both use WholeScope, Prefix and the dbo schema, which must match what Initialize
                // provisioned.
                using (SqlConnection serverConn = new SqlConnection(providerConnectionString))
                using (SqlConnection clientConn = new SqlConnection(receiverConnectionString))
                {
                    //Create a sync agent with server/client and tables
                    SyncOrchestrator syncAgent = new SyncOrchestrator
                    {
                        LocalProvider = new SqlSyncProvider(scopeName, clientConn, Prefix, "dbo") { CommandTimeout = timeout },
                        RemoteProvider = new SqlSyncProvider(scopeName, serverConn, Prefix, "dbo") { CommandTimeout = timeout },
                        Direction = syncDirectionOrder
                    };

                    // The handler names in the wiring below are crossed: progress from the remote
                    // provider side is reported as 'Finalizing Provider', and progress from the
                    // local receiver side as 'Finalizing Remote'.
                    MessageCallBackEvent(null, "Main started..." + GetTimeElapsed());

                    //Starts when the SEND CHANGES stage when table by table
                    ((SqlSyncProvider)syncAgent.RemoteProvider).SyncProgress += dbProvider_SyncProgress;

                    ((SqlSyncProvider)syncAgent.RemoteProvider).ApplyChangeFailed += DataSynchronizer_ApplyChangeFailed;


                    ((SqlSyncProvider)syncAgent.LocalProvider).ApplyChangeFailed += locdbProvider_SyncProcessFailed;
                    ((SqlSyncProvider)syncAgent.LocalProvider).SyncProgress += dbRemote_SyncProgress;


                    // Blocks until the sync completes. Any exception propagates to the public
                    // Synchronize, which reports it under an ERR:SYNC code, and the 'Main ended'
                    // message is then skipped.
                    syncAgent.Synchronize(); //Do the actual synchronization, outside exception handlers

                    MessageCallBackEvent(null, "Main ended..." + GetTimeElapsed());
                }
            }
            /// <summary>
            /// Formats the time since syncstarted as total minutes and two-digit seconds: 125 s
            /// gives '2:05', and 3725 s gives '62:05' because hours are folded into minutes. Before
            /// any StartSync, syncstarted is DateTime.MinValue and the minutes are enormous.
            /// </summary>
            private static string GetTimeElapsed()
            {
                TimeSpan timeElapsed = DateTime.Now - syncstarted;
                return string.Format("{0}:{1:00}", (int)timeElapsed.TotalMinutes, timeElapsed.Seconds);
            }
            private static void Agent_StateChanged(object sender, SyncOrchestratorStateChangedEventArgs e)
            {
            }
            /// <summary>
            /// Handles apply failures on the remote provider by joining the error, context and
            /// conflict text with '|'. A null part shows as empty, as in '|ctx|'. e.Action is not
            /// set, so the framework's default action applies.
            /// </summary>
            private static void DataSynchronizer_ApplyChangeFailed(object sender, DbApplyChangeFailedEventArgs e)
            {
                CountCallBackEvent(null, e.Error?.Message + "|" + e.Context?.ToString() + "|" + e.Conflict?.ErrorMessage?.ToString());
            }

            /// <summary>
            /// Deprovisions the store on both databases, removing the sync objects made with
            /// Prefix, and completes the connection strings the same way StartSync does. Running it
            /// is the way to get a changed table list or schema provisioned, because Initialize
            /// skips an existing scope.
            /// </summary>
            public static void CleanUp(string providerConnectionString, String receiverConnectionString, string db)
            {
                // Set first, because AddDatabaseToConnectionString reads it; syncstarted is not
                // reset here.
                _DB_ = db;
                (providerConnectionString, receiverConnectionString) = AddDatabaseToConnectionString(providerConnectionString, receiverConnectionString);
                using (SqlConnection serverConn = new SqlConnection(providerConnectionString))
                using (SqlConnection clientConn = new SqlConnection(receiverConnectionString))
                {
                    // Server and client are cleaned in separate try blocks, so a failure on one
                    // side is reported and the other side is still cleaned.
                    try
                    {
                        //	Do the actual Cleanup on the Server
                        SqlSyncScopeDeprovisioning deprovisioning = new SqlSyncScopeDeprovisioning(serverConn);
                        deprovisioning.ObjectPrefix = Prefix;
                        deprovisioning.DeprovisionStore();
                        MessageCallBackEvent(null, $"PROVIDER CLEANED OK...{System.DateTime.Now}");
                    }
                    catch (SqlException sqlex)
                    {
                        MessageCallBackEvent(null, $"ERR_PROVIDER_CLNSQL: CLEAN FAILED...{System.DateTime.Now} " + sqlex.Message);
                    }
                    catch (DbMetadataSyncException dbsyncclnex)
                    {
                        MessageCallBackEvent(null, $"ERR_PROVIDER_DBSYNMTDCLN: CLEAN FAILED...{System.DateTime.Now} " + dbsyncclnex.Message);
                    }
                    catch (DbOutdatedSyncException dbsyncclnex)
                    {
                        MessageCallBackEvent(null, $"ERR_PROVIDER_DBSYNOUTDCLN: CLEAN FAILED...{System.DateTime.Now} " + dbsyncclnex.Message);
                    }
                    catch (DbSyncException dbsyncclnex)
                    {
                        MessageCallBackEvent(null, $"ERR_PROVIDER_DBSYNCCLN: CLEAN FAILED...{System.DateTime.Now} " + dbsyncclnex.Message);
                    }
                    catch (Exception ex)
                    {
                        MessageCallBackEvent(null, $"ERR_PROVIDER: CLEAN FAILED...{System.DateTime.Now} " + ex.Message);
                    }

                    try
                    {
                        //Do the actual Cleanup on the Client
                        SqlSyncScopeDeprovisioning deprovisioning = new SqlSyncScopeDeprovisioning(clientConn);
                        deprovisioning.ObjectPrefix = Prefix;
                        deprovisioning.DeprovisionStore();
                        MessageCallBackEvent(null, $"CLIENT CLEANED OK...{System.DateTime.Now}");
                    }
                    catch (SqlException sqlexclic)
                    {
                        MessageCallBackEvent(null, $"ERR_CLIENT_CLNSQL: CLEAN FAILED...{System.DateTime.Now} " + sqlexclic.Message);
                    }
                    catch (DbMetadataSyncException dbsyncclncli)
                    {
                        MessageCallBackEvent(null, $"ERR_CLIENT_DBSYNMTDCLN: CLEAN FAILED...{System.DateTime.Now} " + dbsyncclncli.Message);
                    }
                    catch (DbOutdatedSyncException dbsyncclncli)
                    {
                        MessageCallBackEvent(null, $"ERR_CLIENT_DBSYNOUTDCLN: CLEAN FAILED...{System.DateTime.Now} " + dbsyncclncli.Message);
                    }
                    catch (DbSyncException dbsyncclncli)
                    {
                        MessageCallBackEvent(null, $"ERR_CLIENT_DBSYNCCLN: CLEAN FAILED...{System.DateTime.Now} " + dbsyncclncli.Message);
                    }
                    catch (Exception ex)
                    {
                        MessageCallBackEvent(null, $"ERR_CLIENT: CLEAN FAILED...{System.DateTime.Now} " + ex.Message);
                    }

                    // Raised after both attempts whatever their outcome; only the per-side
                    // messages above show which side actually succeeded.
                    MessageCallBackEvent(null, $"CLEANED OK...{System.DateTime.Now} ");
                }
            }





            /// <summary>
            /// Handles apply failures on the local receiver provider, such as conflicts while
            /// writing downloaded rows, and reports each distinct conflict once.
            /// </summary>
            private static void locdbProvider_SyncProcessFailed(object sender, DbApplyChangeFailedEventArgs e)
            {
                TimeSpan timeElapsed = DateTime.Now - syncstarted;

                // Uses the same m:ss formatting as GetTimeElapsed.
                string str = string.Format("{0}:{1:00}", (int)timeElapsed.TotalMinutes, timeElapsed.Seconds);
                // The key leaves out the time, so a remote and local change pair seen at 0:10 and
                // again at 0:40 is reported only at 0:10; the reported line is the key with the
                // time appended.
                string solvingMessages = $"Solving {e.Conflict.RemoteChange.ToString()} -> {e.Conflict.LocalChange}";

                if (solvingMessagesHashset.Add(solvingMessages))
                {
                    CountCallBackEvent(null, $"Solving {e.Conflict.RemoteChange.ToString()} -> {e.Conflict.LocalChange}..{str} ");
                };
            }

            /// <summary>
            /// Progress from the remote provider side, one line per table progress event, labelled
            /// 'Provider'.
            /// </summary>
            private static void dbProvider_SyncProgress(object sender, DbSyncProgressEventArgs e)
            {
                TimeSpan timeElapsed = DateTime.Now - syncstarted;
                string str = string.Format("{0}:{1:00}", (int)timeElapsed.TotalMinutes, timeElapsed.Seconds);

                CountCallBackEvent(null, $"Finalizing Provider {e.TableProgress.TableName}...{str} ");
            }
            /// <summary>
            /// Progress from the local receiver provider, labelled 'Remote' although it is the
            /// local side.
            /// </summary>
            private static void dbRemote_SyncProgress(object sender, DbSyncProgressEventArgs e)
            {
                TimeSpan timeElapsed = DateTime.Now - syncstarted;
                string str = string.Format("{0}:{1:00}", (int)timeElapsed.TotalMinutes, timeElapsed.Seconds);

                CountCallBackEvent(null, $"Finalizing Remote {e.TableProgress.TableName}...{str} ");
            }
            #endregion
        }
    }
}
