/*
 * Hosts the interactive server Blazor front end and shares one HttpClient, aimed at the configured
 * backend, between the WTM services and a pass-through of /_workflow requests.
 */
using wtmProject.Web.Components;
using WtmBlazorUtils;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
// 后端地址取自 appsettings.json 的 ServerUrl
var server = new HttpClient { BaseAddress = new Uri(builder.Configuration["ServerUrl"]) };
builder.Services.AddWtmBlazor(server);

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
// 工作流设计器由后端提供，浏览器请求的 /_workflow/… 转给后端
app.Map("/_workflow/{**path}", async context =>
{
    // Only the path and query reach the backend, always as a GET.
    var res = await server.GetAsync(context.Request.Path + context.Request.QueryString);
    context.Response.StatusCode = (int)res.StatusCode;
    // Stays null when the backend sends no content type.
    context.Response.ContentType = res.Content.Headers.ContentType?.ToString();
    await res.Content.CopyToAsync(context.Response.Body);
});
// The router also finds pages in the assembly holding BasePage.
app.MapRazorComponents<App>().AddInteractiveServerRenderMode().AddAdditionalAssemblies(typeof(BasePage).Assembly);
app.Run();
