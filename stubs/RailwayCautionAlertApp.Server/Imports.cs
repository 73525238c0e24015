// Stand-in for the product's API server: the CSV imports of signals, OHE masts and speed alerts.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.Data.Sqlite;
using SnkNetShared.Models;

namespace RailwayCautionAlertApp.Server;

using Row = Dictionary<string, object?>;

/// <summary>One CSV line made into an entry of a row's list; lines with the same Key make one row.</summary>
record Entry(string Key, string Name, JsonObject RefIds, JsonObject Primary, JsonObject Item);

public static class Imports
{
    /// <summary>FromStation,ToStation,Direction,Icon,Latitude,Longitude,Position: one CHECKPOINT row per stations and direction.</summary>
    public static int CheckPoints(Store store, List<UploadResult> files)
    {
        using var c = store.Open();
        var stations = ByCode(c, "setup_param", "STATION");
        var icons = ByCode(c, "setup_param", "SIGNBOARD");
        var entries = Csv(store, files, 7).Select(x =>
        {
            var (n, f) = x;
            var icon = Find(icons, f[3], "icon", n);
            var overridden = f[6] != "";
            var position = overridden ? Int(f[6], n) : int.TryParse(Json(icon["PrimaryInfo"])["Position"]?.ToString(), out var p) ? p : 0;
            return StationEntry(stations, f, n, new JsonObject
            {
                ["IconId"] = (long)icon["Id"]!, ["Latitude"] = Num(f[4], n), ["Longitude"] = Num(f[5], n),
                ["SpeedLimit"] = null, ["IsPositionOverridden"] = overridden, ["Position"] = position,
            });
        }).ToList();
        return Create(c, "setup_param", "CHECKPOINT", "CheckPointCoordsInfo", entries);
    }

    /// <summary>FromStation,ToStation,Direction,MastNo,Latitude,Longitude: one MAST row per stations and direction.</summary>
    public static int Masts(Store store, List<UploadResult> files)
    {
        using var c = store.Open();
        var stations = ByCode(c, "setup_param", "STATION");
        var entries = Csv(store, files, 6).Select(x => StationEntry(stations, x.Fields, x.Line, new JsonObject
        {
            ["MastNo"] = x.Fields[3], ["Latitude"] = Num(x.Fields[4], x.Line), ["Longitude"] = Num(x.Fields[5], x.Line), ["Position"] = 0,
        })).ToList();
        return Create(c, "setup_param", "MAST", "MastCoordsInfo", entries);
    }

    /// <summary>Route,FromStation,ToStation,FromMast,ToMast,SpeedLimit,HasWc,Description: one SPEEDALERT row per route.</summary>
    public static int SpeedAlerts(Store store, List<UploadResult> files)
    {
        using var c = store.Open();
        var stations = ByCode(c, "setup_param", "STATION");
        var routes = ByCode(c, "setup_param", "ROUTE");
        var entries = Csv(store, files, 7).Select(x =>
        {
            var (n, f) = x;
            var route = Find(routes, f[0], "route", n);
            var ends = Json(route["RefIdInfo"]);
            return new Entry(route["Id"]!.ToString()!, (string)route["Name"]!,
                new JsonObject { ["RouteId"] = (long)route["Id"]!, ["FromStationId"] = ends["FromStationId"]?.DeepClone(), ["ToStationId"] = ends["ToStationId"]?.DeepClone() },
                new JsonObject { ["Direction"] = Json(route["PrimaryInfo"])["Direction"]?.DeepClone() },
                new JsonObject
                {
                    ["FromStationId"] = (long)Find(stations, f[1], "station", n)["Id"]!,
                    ["ToStationId"] = (long)Find(stations, f[2], "station", n)["Id"]!,
                    ["SpeedLimit"] = Num(f[5], n),
                    ["HasWc"] = bool.TryParse(f[6], out var wc) ? wc : throw new Exception($"Line {n}: HasWc must be true or false"),
                    ["FromMastNo"] = f[3], ["ToMastNo"] = f[4], ["Description"] = f.Length > 7 ? f[7] : "",
                });
        }).ToList();
        return Create(c, "transaction_param", "SPEEDALERT", "SpeedLimitInfo", entries);
    }

    static Entry StationEntry(Dictionary<string, Row> stations, string[] f, int n, JsonObject item)
    {
        var from = (long)Find(stations, f[0], "station", n)["Id"]!;
        var to = (long)Find(stations, f[1], "station", n)["Id"]!;
        var direction = f[2].ToUpperInvariant() is "U" or "D" ? f[2].ToUpperInvariant() : throw new Exception($"Line {n}: direction must be U or D");
        return new Entry($"{from}|{to}|{direction}", $"{f[0]} - {f[1]} ({direction})",
            new JsonObject { ["FromStationId"] = from, ["ToStationId"] = to }, new JsonObject { ["Direction"] = direction }, item);
    }

    /// <summary>Creates one active row per key, all in one transaction.</summary>
    static int Create(SqliteConnection c, string table, string type, string listName, List<Entry> entries)
    {
        var typeId = Store.TypeId(c, type);
        var groups = entries.GroupBy(x => x.Key).ToList();
        return Store.Tx(c, () =>
        {
            foreach (var g in groups)
            {
                var first = g.First();
                first.Primary[listName] = new JsonArray(g.Select(x => (JsonNode)x.Item).ToArray());
                Store.Save(c, table, new(StringComparer.OrdinalIgnoreCase)
                {
                    ["Id"] = 0, ["ParamTypeId"] = typeId, ["Code"] = "~R~K~", ["Name"] = first.Name, ["IsActive"] = true,
                    ["RefIdInfo"] = first.RefIds.ToJsonString(), ["PrimaryInfo"] = first.Primary.ToJsonString(),
                });
            }
            return groups.Count;
        });
    }

    /// <summary>The data lines of the first uploaded file (line 1 is the header), with their line numbers.</summary>
    static List<(int Line, string[] Fields)> Csv(Store store, List<UploadResult> files, int width)
    {
        var file = files?.FirstOrDefault() ?? throw new Exception("No file was uploaded");
        var lines = File.ReadAllLines(Path.Combine(store.Uploads, Path.GetFileName(file.StoredFileName)));
        var rows = new List<(int, string[])>();
        for (var i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim() == "") continue;
            var fields = Split(lines[i]);
            if (fields.Length < width) throw new Exception($"Line {i + 1}: {width} columns expected");
            rows.Add((i + 1, fields));
        }
        return rows.Count > 0 ? rows : throw new Exception("The file has no data lines");
    }

    /// <summary>Splits a CSV line; a field may be quoted ("" inside quotes is one quote).</summary>
    static string[] Split(string line)
    {
        var fields = new List<string>();
        var field = new StringBuilder();
        var quoted = false;
        for (var i = 0; i < line.Length; i++)
        {
            var ch = line[i];
            if (quoted && ch == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
            else if (ch == '"') quoted = !quoted;
            else if (ch == ',' && !quoted) { fields.Add(field.ToString().Trim()); field.Clear(); }
            else field.Append(ch);
        }
        fields.Add(field.ToString().Trim());
        return [.. fields];
    }

    static Dictionary<string, Row> ByCode(SqliteConnection c, string table, string type) =>
        Store.Rows(Store.Cmd(c, $"select * from {table} where ParamTypeId = @p0 order by Id", Store.TypeId(c, type)))
            .GroupBy(r => (string)r["Code"]!, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

    static Row Find(Dictionary<string, Row> rows, string code, string what, int line) =>
        rows.TryGetValue(code, out var row) ? row : throw new Exception($"Line {line}: unknown {what} code {code}");

    static JsonObject Json(object? text) => JsonNode.Parse(text as string ?? "{}") as JsonObject ?? [];

    static double Num(string s, int line) =>
        double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : throw new Exception($"Line {line}: {s} is not a number");

    static int Int(string s, int line) => int.TryParse(s, out var i) ? i : throw new Exception($"Line {line}: {s} is not a whole number");
}
