// 替身：页面所调用的后端服务器（不在本仓库）。数据放在内存里，按页面的接口约定做真实的增删改查、
// 导入导出和统计；登录与工作流设计器只是简单的替身。
using System.Text.Json.Serialization;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Support.FileHandlers;
using WalkingTec.Mvvm.Core.Support.Json;
using wtmProject.Api;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.Converters.Add(new JsonStringEnumConverter());
});
builder.Services.AddSingleton<Store>();
var app = builder.Build();
var store = app.Services.GetRequiredService<Store>();
Program.LoginUser = app.Configuration["LoginUser"];
// RemoteToken is one random value made at startup, not a token issued by a real sign-in.
var token = Guid.NewGuid().ToString("N");

// 登录替身：设置里的用户，授予各表的操作地址（DeniedActions 中的除外）
app.MapGet("/api/_account/LoginUser", () =>
{
    // Every request gets the user named by the LoginUser setting, with no credential or session
    // check, unlike a real login endpoint.
    var user = store.Users.First(u => u.ITCode == Program.LoginUser);
    var denied = app.Configuration.GetSection("DeniedActions").Get<string[]>() ?? [];
    return new LoginUserInfo
    {
        RemoteToken = token,
        Roles = { new SimpleRole { RoleName = user.Role } },
        Actions = Registry.Names.SelectMany(n => new[] { "Add", "Edit", "BatchDelete", "Import", "ExportExcel", "{id}" }.Select(a => $"/api/{n}/{a}"))
            .Except(denied, StringComparer.OrdinalIgnoreCase).ToList()
    };
});

// 工作流设计器替身
app.MapGet("/_workflow/inner", (string access_token) => Results.Content(
    $"<html><body><h3>工作流设计器（替身）</h3><p>收到的令牌：{System.Net.WebUtility.HtmlEncode(access_token)}</p></body></html>", "text/html; charset=utf-8"));

// 文件
app.MapPost("/api/_file/Upload", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var upload = form.Files[0];
    using var stream = new MemoryStream();
    await upload.CopyToAsync(stream);
    var file = new FileAttachment { ID = Guid.NewGuid(), FileName = upload.FileName, FileData = stream.ToArray() };
    return Store.Locked(() =>
    {
        store.Files[file.ID] = file;
        return Results.Ok(new { Id = file.ID.ToString(), Name = file.FileName });
    });
}).DisableAntiforgery();
app.MapMethods("/api/_file/DownloadFile/{id:guid}", ["GET", "POST"], (Guid id) =>
    store.Files.TryGetValue(id, out var file) ? Results.File(file.FileData, "application/octet-stream", file.FileName) : Results.NotFound());
app.MapGet("/api/_file/GetFileName/{id:guid}", (Guid id) => store.Files.TryGetValue(id, out var file) ? Results.Text(file.FileName) : Results.NotFound());

// 下拉数据（各表的同名接口共用）
app.MapGet("/api/{area}/GetWTM_CUSTOMs", () => store.Customers());
app.MapGet("/api/{area}/GetWTM_CUSTOM_PERSONs", () => store.Persons());
app.MapGet("/api/{area}/GetWTM_CUSTOM_PERSONs_Temp", (Guid? CustomId) => store.Persons(CustomId));
app.MapGet("/api/{area}/GetWTM_PROJECTs", () => store.Projects());
app.MapGet("/api/{area}/GetFrameworkProjects", () => store.Projects());
app.MapGet("/api/{area}/GetWTM_AREAs", () => store.Areas());
app.MapGet("/api/{area}/GetFrameworkUsers", () => store.UserItems());
app.MapGet("/api/{area}/GetFrameworkUsersTemp", () => store.UserItems());
app.MapGet("/api/{area}/GetFrameworkCustoms", () => store.FrameworkCustoms());
app.MapGet("/api/{area}/GetWTM_CONTRACTs", () => store.Contracts());
app.MapGet("/api/{area}/GetContractList", (Guid? CustomId) => store.Contracts(CustomId));
app.MapGet("/api/{area}/GetBilingYearList", () => store.Years());

Registry.Map(app, store);
app.Run();

public partial class Program
{
    /// <summary>当前登录用户的 ITCode（取自设置 LoginUser）</summary>
    public static string LoginUser { get; set; }
}
