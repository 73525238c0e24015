// The API server stand-in hosted in-process on a fresh data folder.
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;

namespace RailwayCautionAlertApp.Tests;

/// <summary>
/// Each instance hosts the API server in-process, with its own temporary data folder passed in as
/// the DataFolder setting.
/// </summary>
public sealed class ApiServer : WebApplicationFactory<Program>
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public string Uploads => Path.Combine(folder, "Uploads");

    protected override void ConfigureWebHost(IWebHostBuilder builder) => builder.UseSetting("DataFolder", folder);

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // Pooled SQLite connections are cleared before the folder is deleted, since open pooled
        // handles can keep the database file in use.
        SqliteConnection.ClearAllPools();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }
}
