// Tests of the stand-in for the product's API server, each on a fresh data folder.
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using SnkNetShared.Models;

namespace RailwayCautionAlertApp.Tests;

public class ServerTests
{
    static async Task<JsonNode> Post(HttpClient client, string url, object body = null)
    {
        var response = await client.PostAsJsonAsync(url, body);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return JsonNode.Parse(await response.Content.ReadAsStringAsync())!;
    }

    static async Task<HttpClient> SignIn(ApiServer server)
    {
        var client = server.CreateClient();
        var answer = await Post(client, "api/Account/login", new { userName = "admin", password = "Admin@123" });
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", answer["Result"]!["Token"]!.ToString());
        return client;
    }

    static async Task<long> SaveStation(HttpClient client, string code) =>
        (long)(await Post(client, "api/setupparam/save", new { Id = 0, ParamTypeId = 4, Code = code, Name = code + " Junction", RefIdInfo = "{}" }))["Result"]!["Id"]!;

    [Fact]
    public async Task SignIn_AnswersTokenOnlyForRightPassword_AndCallsNeedIt()
    {
        using var server = new ApiServer();
        var client = server.CreateClient();

        var answer = await Post(client, "api/Account/login", new { userName = "admin", password = "Admin@123" });
        Assert.False((bool)answer["IsError"]!);
        Assert.NotEmpty(answer["Result"]!["Token"]!.ToString());
        Assert.Contains("RoleIds", answer["Result"]!["OtherInfo"]!.ToString());

        var wrong = await Post(client, "api/Account/login", new { userName = "admin", password = "nope" });
        Assert.True((bool)wrong["IsError"]!);
        Assert.Null(wrong["Result"]);

        var refused = await client.PostAsJsonAsync("api/setupparam/list", new BindDataParam());
        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
    }

    [Fact]
    public async Task Grid_JoinsIntoRefInfo_AndCountsFilteredRows()
    {
        using var server = new ApiServer();
        var client = await SignIn(server);
        var state = (long)(await Post(client, "api/setupparam/save", new { Id = 0, ParamTypeId = 2, Code = "KA", Name = "Karnataka" }))["Result"]!["Id"]!;
        await Post(client, "api/setupparam/save", new { Id = 0, ParamTypeId = 3, Code = "MYS", Name = "Mysuru", RefIdInfo = $"{{\"StateId\":{state}}}" });

        var grid = await Post(client, "api/setupparam/grid", new BindDataParam
        {
            Condition = "ParamTypeId = 3",
            PageSize = 10,
            JoinInfo = [new() { TableName = "setup_param s", JoinCondition = "s.Id = vt.RefIdInfo ->> '$.StateId'", RefInfoColumns = new() { ["StateName"] = "s.Name" } }],
        });

        Assert.Equal(1, (int)grid["TotalRecords"]!);
        var row = grid["Result"]![0]!;
        Assert.Equal("Mysuru", row["Name"]!.ToString());
        Assert.True((bool)row["IsActive"]!);
        Assert.Equal("Karnataka", JsonNode.Parse(row["RefInfo"]!.ToString())!["StateName"]!.ToString());
    }

    [Fact]
    public async Task Save_GeneratesTildeCodes_AndUpdateKeepsUnsentColumns()
    {
        using var server = new ApiServer();
        var client = await SignIn(server);
        var saved = (await Post(client, "api/setupparam/save", new { Id = 0, ParamTypeId = 11, Code = "~R~K~", Name = "Up line", PrimaryInfo = "{\"Direction\":\"U\"}" }))["Result"]!;
        var id = (long)saved["Id"]!;
        Assert.Equal($"RK{id:D4}", saved["Code"]!.ToString());

        var updated = (await Post(client, "api/setupparam/save", new { Id = id, Name = "Main line" }))["Result"]!;
        Assert.Equal("Main line", updated["Name"]!.ToString());
        Assert.Equal($"RK{id:D4}", updated["Code"]!.ToString());
        Assert.Equal("{\"Direction\":\"U\"}", updated["PrimaryInfo"]!.ToString());
        Assert.Equal(11, (int)updated["ParamTypeId"]!);
    }

    [Fact]
    public async Task Import_WithUnknownCode_NamesTheLine_AndCreatesNothing()
    {
        using var server = new ApiServer();
        var client = await SignIn(server);
        await SaveStation(client, "AAA");
        await SaveStation(client, "BBB");
        var form = new MultipartFormDataContent
        {
            { new StringContent("FromStation,ToStation,Direction,MastNo,Latitude,Longitude\nAAA,BBB,U,M1,12.1,77.1\nAAA,XYZ,U,M2,12.2,77.2\n"), "files", "masts.csv" },
        };
        var upload = JsonNode.Parse(await (await client.PostAsync("api/upload", form)).Content.ReadAsStringAsync())!["Result"]![0]!;
        Assert.StartsWith("FromStation", await client.GetStringAsync("/Uploads/" + upload["StoredFileName"]));

        var answer = await Post(client, "api/setupparam/uploadmast", new { Fileupload = new[] { upload } });

        Assert.True((bool)answer["IsError"]!);
        Assert.Equal("Line 3: unknown station code XYZ", answer["ErrorMessage"]!.ToString());
        var masts = await Post(client, "api/setupparam/list", new BindDataParam { Condition = "ParamTypeId = 10" });
        Assert.Empty(masts["Result"]!.AsArray());
    }

    [Fact]
    public async Task Otp_WrongCodeAnswersZero_AndFarmNeedsVerifiedPhone()
    {
        using var server = new ApiServer();
        var client = server.CreateClient();
        Assert.NotEqual("0", (await Post(client, "api/account/generateandsendotp/9876543210"))["Result"]!.ToString());

        Assert.Equal("0", (await Post(client, "api/account/verifyotp/9876543210/0000"))["Result"]!.ToString());
        var farm = await Post(client, "api/itemparam/registerfarm", new { Id = 0, Name = "Farm", PrimaryInfo = "{\"PhoneNo\":\"9876543210\"}" });
        Assert.True((bool)farm["IsError"]!);
    }
}
