// Stand-in for the product's API server: hosts the WebAssembly app and /Uploads/, and answers the
// pages' api/... calls. Every answer is a ServerResponse JSON; a missing or unknown token gets 401.
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.FileProviders;
using RailwayCautionAlertApp.Server;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.Shared.OtherModels;
using SnkNetShared.Models;
using static RailwayCautionAlertApp.Server.Store;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
builder.Services.AddSingleton<Store>();

var app = builder.Build();
var store = app.Services.GetRequiredService<Store>();

// Any failure in a call answers IsError with its message.
app.Use(async (context, next) =>
{
    try { await next(); }
    catch (Exception e) when (!context.Response.HasStarted)
    {
        context.Response.StatusCode = 200;
        await context.Response.WriteAsJsonAsync(new ServerResponse<object> { IsError = true, ErrorMessage = e.Message });
    }
});

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(store.Uploads), RequestPath = "/Uploads" });

// Calls other than the open ones need "Authorization: Bearer <token>" of a token the login gave.
app.Use(async (context, next) =>
{
    var path = context.Request.Path.Value!.ToLowerInvariant();
    var open = path is "/api/account/login" or "/api/itemparam/registerfarm" or "/api/paramtype/openlist" or "/api/setupparam/openlist"
        || path.StartsWith("/api/account/generateandsendotp/") || path.StartsWith("/api/account/verifyotp/");
    if (path.StartsWith("/api/") && !open)
    {
        var header = context.Request.Headers.Authorization.ToString();
        using var c = store.Open();
        if (!header.StartsWith("Bearer ") || Scalar(c, "select 1 from token where Token = @p0", header[7..].Trim()) == null)
        {
            context.Response.StatusCode = 401;
            return;
        }
    }
    await next();
});

app.MapPost("api/Account/login", (LoginBody body) =>
{
    using var c = store.Open();
    var user = Rows(Cmd(c, "select * from app_user where UserName = @p0", body.UserName ?? "")).FirstOrDefault();
    if (user == null || !Verify(body.Password ?? "", (string)user["PasswordHash"]!))
        throw new Exception("Invalid user name or password");
    var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
    Cmd(c, "insert into token (Token, UserId) values (@p0, @p1)", token, user["Id"]).ExecuteNonQuery();
    return Ok(new ViewUser { Id = Convert.ToInt32(user["Id"]), UserName = (string)user["UserName"]!, Token = token, OtherInfo = (string)user["OtherInfo"]! });
});

app.MapPost("api/paramtype/openlist", (BindDataParam p) => ListRows("param_type", p));
app.MapPost("api/setupparam/openlist", (BindDataParam p) => ListRows("setup_param", p));

foreach (var (name, table) in new[] { ("basicparam", "basic_param"), ("setupparam", "setup_param"),
             ("personparam", "person_param"), ("itemparam", "item_param"), ("transactionparam", "transaction_param") })
{
    app.MapPost($"api/{name}/list", (BindDataParam p) => ListRows(table, p));
    app.MapPost($"api/{name}/grid", (BindDataParam p) =>
    {
        using var c = store.Open();
        var (rows, total) = Query(c, table, p);
        return new GridResponse<Dictionary<string, object?>> { Result = rows, TotalRecords = total };
    });
    app.MapPost($"api/{name}/save", (JsonObject body) =>
    {
        using var c = store.Open();
        return Ok(RowById(c, table, Save(c, table, ToBody(body))));
    });
}

// Saves an employee and the login named by its UserName, with its Password (kept only as a hash) and RoleIds.
app.MapPost("api/personparam/customsave", (JsonObject json) =>
{
    var body = ToBody(json);
    var info = JsonNode.Parse(body.GetValueOrDefault("PrimaryInfo")?.ToString() is { Length: > 0 } s ? s : "{}")!.AsObject();
    var userName = info["UserName"]?.ToString().Trim() ?? "";
    var password = info["Password"]?.ToString() ?? "";
    if (userName == "") throw new Exception("User name is required");
    info.Remove("Password");
    body["PrimaryInfo"] = info.ToJsonString();
    var otherInfo = new JsonObject { ["RoleIds"] = info["RoleIds"]?.DeepClone() ?? new JsonArray() }.ToJsonString();
    using var c = store.Open();
    return Ok(Tx(c, () =>
    {
        var id = Convert.ToInt64(body.GetValueOrDefault("Id")?.ToString() ?? "0");
        var userId = id > 0 ? (long?)Scalar(c, "select UserId from person_param where Id = @p0", id) : null;
        var taken = (long?)Scalar(c, "select Id from app_user where UserName = @p0", userName);
        if (taken != null && taken != userId) throw new Exception($"User name {userName} is taken");
        if (userId == null)
        {
            if (password == "") throw new Exception("Password is required");
            Cmd(c, "insert into app_user (UserName, PasswordHash, OtherInfo) values (@p0, @p1, @p2)", userName, Hash(password), otherInfo).ExecuteNonQuery();
            userId = (long)Scalar(c, "select last_insert_rowid()")!;
        }
        else
        {
            Cmd(c, "update app_user set UserName = @p0, OtherInfo = @p1 where Id = @p2", userName, otherInfo, userId).ExecuteNonQuery();
            if (password != "") Cmd(c, "update app_user set PasswordHash = @p0 where Id = @p1", Hash(password), userId).ExecuteNonQuery();
        }
        body["UserId"] = userId;
        return RowById(c, "person_param", Save(c, "person_param", body));
    }));
});

// A farm registers itself once its phone number has a verified OTP.
app.MapPost("api/itemparam/registerfarm", (JsonObject json) =>
{
    var body = ToBody(json);
    var phone = JsonNode.Parse(body.GetValueOrDefault("PrimaryInfo")?.ToString() is { Length: > 0 } s ? s : "{}")?["PhoneNo"]?.ToString();
    using var c = store.Open();
    if (phone == null || Scalar(c, "select 1 from otp where PhoneNo = @p0 and Verified = 1", phone) == null)
        throw new Exception("The phone number is not verified");
    body["Id"] = 0;
    body["ParamTypeId"] = TypeId(c, "FARM");
    var id = Save(c, "item_param", body);
    Cmd(c, "delete from otp where PhoneNo = @p0", phone).ExecuteNonQuery();
    return Ok(RowById(c, "item_param", id));
});

app.MapPost("api/account/generateandsendotp/{phone}", (string phone) =>
{
    var otp = RandomNumberGenerator.GetInt32(1000, 10000).ToString();
    using var c = store.Open();
    Cmd(c, "insert into otp (PhoneNo, Otp) values (@p0, @p1)", phone, otp).ExecuteNonQuery();
    SmsGateway.Send(phone, $"{otp} is your Railway Caution Alert OTP.");
    return Ok(Scalar(c, "select last_insert_rowid()")!.ToString());
});

// Only the phone's latest OTP counts; the answer is its id, or "0" when the OTP does not match.
app.MapPost("api/account/verifyotp/{phone}/{otp}", (string phone, string otp) =>
{
    using var c = store.Open();
    var id = Scalar(c, "select Id from otp where Id = (select max(Id) from otp where PhoneNo = @p0) and Otp = @p1", phone, otp);
    if (id != null) Cmd(c, "update otp set Verified = 1 where Id = @p0", id).ExecuteNonQuery();
    return Ok(id?.ToString() ?? "0");
});

app.MapPost("api/setupparam/uploadcheckpoint", (CheckPointImportModel m) => Ok(Imports.CheckPoints(store, m.Fileupload)));
app.MapPost("api/setupparam/uploadmast", (MastImportModel m) => Ok(Imports.Masts(store, m.Fileupload)));
app.MapPost("api/setupparam/uploadspeedalert", (SpeedLimitImportModel m) => Ok(Imports.SpeedAlerts(store, m.Fileupload)));

app.MapPost("api/transactionparam/updateresendemail", ([FromBody] long id) =>
{
    using var c = store.Open();
    var row = RowById(c, "transaction_param", id);
    MailQueue.Enqueue($"Transaction {row["Id"]} ({row["Name"]}) of {row["TransactionDate"]}");
    return Ok(true);
});

// Files posted as a multipart form are kept under Uploads/ with a new unique name.
app.MapPost("api/upload", async (HttpRequest request) =>
{
    var list = new List<UploadResult>();
    foreach (var file in (await request.ReadFormAsync()).Files)
    {
        var stored = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName);
        await using var target = File.Create(Path.Combine(store.Uploads, stored));
        await file.CopyToAsync(target);
        list.Add(new UploadResult { FileName = file.FileName, StoredFileName = stored });
    }
    return Ok(list);
});

app.MapFallbackToFile("index.html");
app.Run();

ServerResponse<List<Dictionary<string, object?>>> ListRows(string table, BindDataParam p)
{
    using var c = store.Open();
    return Ok(Query(c, table, p).Rows);
}

static ServerResponse<T> Ok<T>(T result) => new() { Result = result };

record LoginBody(string UserName, string Password);

/// <summary>Stand-in for the SMS gateway: writes the message to the console.</summary>
static class SmsGateway
{
    public static void Send(string phone, string text) => Console.WriteLine($"SMS to {phone}: {text}");
}

/// <summary>Stand-in for the e-mail queue: writes the queued e-mail to the console.</summary>
static class MailQueue
{
    public static void Enqueue(string subject) => Console.WriteLine($"E-mail queued: {subject}");
}

public partial class Program { }
