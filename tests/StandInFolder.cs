using System;
using System.IO;
using System.Runtime.CompilerServices;

static class StandInFolder
{
    /// <summary>Every test run keeps its SQL Server stand-in databases in a folder of its own.</summary>
    [ModuleInitializer]
    internal static void Init() =>
        Environment.SetEnvironmentVariable("SQLSERVER_STANDIN_FOLDER", Path.Combine(Path.GetTempPath(), "rf-tests-" + Guid.NewGuid().ToString("N")));
}
