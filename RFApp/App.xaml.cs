/*
 * Starts the program by reading appsettings.json from the program's folder and turning it into SQL
 * connection settings, which GM.DBSettings and QuaberexServerActions.sqlsett share. It then builds
 * a GM model for the configured staff ID, fills it through LoadData and shows MainWindow bound to
 * it. LoadData and Load<T> query one table per collection and can run again later to replace the
 * model's collections.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows;
using GarlaNix;
using RFCommon;

namespace RFApp
{
    /// <summary>The program's database settings and staff ID, read from appsettings.json beside the program.</summary>
    public class AppSettings
    {
        public string Server { get; set; }
        public string Database { get; set; }
        public bool UseRemoteDB { get; set; }
        public bool UseWindowsIntegratedSecurity { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public int StaffID { get; set; }
    }

    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // A missing file throws and stops startup; System.Text.Json matches JSON keys to
            // property names case-sensitively by default, so a differently cased key leaves its
            // property at its default.
            var settings = JsonSerializer.Deserialize<AppSettings>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "appsettings.json")));
            var sql = new SqlConnectionSettings(settings.UseRemoteDB)
            {
                Server = settings.Server,
                DB = settings.Database,
                UseWindowsIntegratedSecurity = settings.UseWindowsIntegratedSecurity,
                User = settings.User,
                Password = settings.Password
            };
            // Both static settings are set before LoadData, because Load<T> reads GM.DBSettings.DB
            // to name the database in its query.
            GM.DBSettings = sql;
            QuaberexServerActions.sqlsett = sql;

            var gm = new GM { __CURRENT_USER = new TetrStaff { ID = settings.StaffID } };
            LoadData(gm);

            MainWindow = new MainWindow { DataContext = gm };
            MainWindow.Show();
        }

        /// <summary>Cells, pallets and forklifts from the database, at the start and on a grid's Reload.</summary>
        public static void LoadData(GM gm)
        {
            gm.__ZONES = Load<Zone>("Zones");
            gm.__OBJECTS_INDIVIDUAL = Load<IndividualObject>("ObjectList");
            gm.__MOBILE_EQUIPMENT = Load<MobileEquipment>("MobileEquipment");
        }

        /// <summary>The rows of a table that are not deleted, with their tags.</summary>
        private static ObservableCollection<T> Load<T>(string table) where T : TaggedThing, new()
        {
            var rows = QuaberexServerActions.TSQL_SELECT($"SELECT [ID], [Name], [Tags] FROM [{GM.DBSettings.DB}].[dbo].[{table}] WHERE [Deleted] = 0;");
            // A null result from TSQL_SELECT gives an empty collection; a NULL Name or Tags
            // becomes null through the as cast, while a NULL ID makes Convert.ToInt32 throw.
            return new ObservableCollection<T>((rows?.Rows.Cast<DataRow>() ?? Enumerable.Empty<DataRow>()).Select(r => new T
            {
                ID = Convert.ToInt32(r["ID"]),
                Name = r["Name"] as string,
                Tags = r["Tags"] as string
            }));
        }
    }
}
