/*
 * Provides the harness every page test derives from. It starts the app's backend in process with
 * `WebApplicationFactory`, hands the real API client to the Blazor pages, captures downloads, and
 * can make chosen endpoints answer 500. `Open` must be called before any finder, because all of
 * them search `Cut`, the currently rendered root. `Act` and `Do` form the waiting core: `Act`
 * retries a read-only check until a deadline, and `Do` finds and acts on an element in one
 * renderer call. The label-, row- and button-based helpers are built on top of them.
 */
using System.Net.Http.Json;
using System.Text.Json;
using AngleSharp.Dom;
using BootstrapBlazor.Components;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using MiniExcelLibs;
using WtmBlazorUtils;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace wtmProject.Tests
{
    /// <summary>在进程内启动的替身后端</summary>
    public class Backend : WebApplicationFactory<Program>
    {
        /// <summary>
        /// Configuration overrides; each key/value pair is applied to the host as a setting.
        /// </summary>
        private readonly Dictionary<string, string> settings;

        /// <summary>
        /// A null argument is turned into an empty dictionary, so `ConfigureWebHost` can always
        /// loop over it.
        /// </summary>
        public Backend(Dictionary<string, string> settings) => this.settings = settings ?? new();

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            foreach (var item in settings)
            {
                builder.UseSetting(item.Key, item.Value);
            }
        }
    }

    /// <summary>记下交给浏览器下载的文件</summary>
    public class Downloads : DownloadService
    {
        /// <summary>
        /// Every download in order, each with its file name and full content, so tests can index
        /// `Files[0]` and parse the xlsx data.
        /// </summary>
        public List<(string Name, byte[] Data)> Files { get; } = new();

        public override Task DownloadFromStreamAsync(DownloadOption option)
        {
            // The stream is copied into memory, so the bytes stay available after the page has
            // disposed its stream.
            var data = new MemoryStream();
            option.FileStream.CopyTo(data);
            Files.Add((option.FileName, data.ToArray()));
            return Task.CompletedTask;
        }
    }

    /// <summary>以 urls() 中某个地址开头的请求答复 500，如同后端出错</summary>
    public class Failer(Func<string[]> urls) : DelegatingHandler
    {
        /// <summary>
        /// `urls()` is called on every request, so changes a test makes to `Failing` apply to the
        /// next call at once. Matching is a prefix test on path plus query; a failed request never
        /// reaches the backend.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token) =>
            urls().Any(request.RequestUri.PathAndQuery.StartsWith) ? Task.FromResult(new HttpResponseMessage(System.Net.HttpStatusCode.InternalServerError)) : base.SendAsync(request, token);
    }

    /// <summary>用真实的页面、BasePage 和接口客户端对着进程内的替身后端渲染并操作页面</summary>
    public abstract class PageTest : BunitContext
    {
        /// <summary>
        /// Disposed together with the test context in `Dispose`.
        /// </summary>
        protected readonly Backend Backend;
        protected readonly HttpClient Api;
        protected readonly Downloads Downloads = new();
        /// <summary>
        /// The page opened last by `Open`; every finder searches inside it.
        /// </summary>
        protected IRenderedComponent<BootstrapBlazorRoot> Cut;
        /// <summary>这些地址开头的请求失败</summary>
        protected string[] Failing = [];

        protected PageTest(Dictionary<string, string> settings = null)
        {
            Backend = new Backend(settings);
            // The client's pipeline runs through `Failer`, which reads the current `Failing` array
            // on every request.
            Api = Backend.CreateDefaultClient(new Failer(() => Failing));
            // The pages get the same client, so seeding, page calls and simulated failures all go
            // through one backend.
            Services.AddWtmBlazor(Api);
            Services.AddSingleton<DownloadService>(Downloads);
            // Forces rendering as a plain table, which the `table.table > tbody > tr` selector in
            // `Rows` depends on.
            Services.Configure<BootstrapBlazorOptions>(o => o.TableSettings.TableRenderMode = TableRenderMode.Table);
            // Loose mode answers unplanned JS calls with defaults instead of failing the render.
            JSInterop.Mode = JSRuntimeMode.Loose;
            DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        }

        /// <summary>在 BootstrapBlazorRoot 里渲染页面，弹窗和提示才能显示</summary>
        protected IRenderedComponent<BootstrapBlazorRoot> Open<T>(Action<ComponentParameterCollectionBuilder<T>> parameters = null) where T : IComponent
        {
            // Stores the new render in `Cut`, so a second `Open` in the same test switches every
            // helper to the new page.
            return Cut = Render<BootstrapBlazorRoot>(p => p.AddChildContent<T>(parameters ?? (_ => { })));
        }

        /// <summary>直接调用后端准备数据，返回保存后的实体</summary>
        protected async Task<T> Add<T>(string area, T entity)
        {
            // Posts only the entity, then throws on any non-success status before reading the
            // response back as `T`.
            var res = await Api.PostAsJsonAsync($"/api/{area}/add", new { Entity = entity }, ApiClient.JsonOptions);
            res.EnsureSuccessStatusCode();
            return await res.Content.ReadFromJsonAsync<T>(ApiClient.JsonOptions);
        }

        /// <summary>片区“华中”里的客户“长江建设集团”（企业，武汉），联系人王经理和李工</summary>
        protected async Task<wtmProject.Model.WTM_CUSTOM> AddCustom()
        {
            var area = await Add("WTM_AREA", new wtmProject.Model.WTM_AREA { AreaCode = "A1", AreaName = "华中" });
            // The customer is linked to the area just created through its returned ID; the first
            // contact has a phone, the second has none.
            return await Add("WTM_CUSTOM", new wtmProject.Model.WTM_CUSTOM
            {
                CustomAllName = "长江建设集团",
                CustomClass = wtmProject.Model.CustomClassEnum.Enterprise,
                CustomCity = "武汉",
                AreaId = area.ID,
                CustomPerson = [new() { PersonName = "王经理", PersonPhone = "13800000001" }, new() { PersonName = "李工" }]
            });
        }

        /// <summary>查询一张表的全部行</summary>
        protected async Task<List<T>> Search<T>(string area, object searcher = null)
        {
            // With no searcher given it posts `Limit = 0`, and the rows are read from the
            // response's `Data` property.
            var res = await Api.PostAsJsonAsync($"/api/{area}/Search", searcher ?? new { Limit = 0 }, ApiClient.JsonOptions);
            return (await res.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("Data").Deserialize<List<T>>(ApiClient.JsonOptions);
        }

        protected Task<T> Get<T>(string url) => Api.GetFromJsonAsync<T>(url, ApiClient.JsonOptions);

        /// <summary>
        /// Retries through `Act` until the text appears anywhere in the rendered markup.
        /// </summary>
        protected void WaitFor(string text) => Act(() => Assert.Contains(text, Cut.Markup));

        /// <summary>等列表里不再有含该文字的行</summary>
        protected void WaitForNo(string text) => Act(() => Assert.DoesNotContain(Rows(), r => r.TextContent.Contains(text)));

        /// <summary>最后打开的弹窗</summary>
        protected IElement Dialog => Cut.FindAll(".modal.show .modal-dialog").LastOrDefault();

        /// <summary>等标题为 title 的弹窗打开</summary>
        protected void WaitForDialog(string title) => Act(() => Assert.Equal(title, Dialog.QuerySelector(".modal-title").TextContent.Trim()));

        /// <summary>列表中含有该文字（以及 with）的一行，等它出现</summary>
        protected IElement Row(string text, string with = "")
        {
            // Assigned inside the check, so after `Act` returns it holds the row found on the
            // passing attempt.
            IElement row = null;
            Act(() => row = FindRow(text, with));
            return row;
        }

        /// <summary>
        /// Takes the last matching row. The default `with` of "" matches every row, and `Last`
        /// throws when nothing matches, which `Act` treats as not yet passing.
        /// </summary>
        private IElement FindRow(string text, string with = "") => Rows().Last(r => r.TextContent.Contains(text) && r.TextContent.Contains(with));

        /// <summary>
        /// Direct body rows of Bootstrap tables only.
        /// </summary>
        protected IEnumerable<IElement> Rows() => Cut.FindAll("table.table > tbody > tr");

        /// <summary>等检查通过：每次渲染后、至少每半秒查一次，最多十秒或到 until（检查不可改动页面）</summary>
        protected void Act(Action check, DateTime? until = null)
        {
            // The deadline is fixed once; `until` lets `Do` pass in its own deadline so both share
            // one ten-second budget.
            for (var end = until ?? DateTime.Now.AddSeconds(10); ; )
            {
                try
                {
                    // Each try waits at most 500 ms for the check to pass. A timeout before the
                    // deadline only loops, and after the deadline it propagates as the test
                    // failure.
                    Cut.WaitForAssertion(check, TimeSpan.FromMilliseconds(500));
                    return;
                }
                catch (Bunit.Extensions.WaitForHelpers.WaitForFailedException) when (DateTime.Now < end)
                {
                }
            }
        }

        /// <summary>在渲染线程上找到元素并随即操作，其间页面不会变；还找不到时等下一次渲染再试，最多十秒</summary>
        protected void Do(Func<IElement> find, Action<IElement> action)
        {
            // Ten seconds in total, across every retry.
            for (var end = DateTime.Now.AddSeconds(10); ; )
            {
                IElement found = null;
                try
                {
                    // Finding and acting run in one renderer call, so no render can change the
                    // element between them; a null result counts as not found.
                    Cut.InvokeAsync(() => action(found = find() ?? throw new InvalidOperationException("找不到元素"))).GetAwaiter().GetResult();
                    return;
                }
                catch (Exception) when (found == null && DateTime.Now < end)
                {
                    // Retries only when the element was not found yet. It then waits, within the
                    // same deadline, until `find` returns something before trying again.
                    // Exceptions thrown by the action itself are not caught.
                    Act(() => Assert.NotNull(find()), end);
                }
            }
        }

        /// <summary>点文字为 text 的最后一个按钮</summary>
        protected void Click(string text) => Do(() => Buttons(text, null).Last(), e => e.Click());

        /// <summary>点列表中含有 row 的那一行里的按钮</summary>
        protected void ClickRow(string row, string text) => Do(() => Buttons(text, FindRow(row)).Last(), e => e.Click());

        /// <summary>点最后打开的弹窗里的按钮</summary>
        protected void ClickDialog(string text) => Do(() => Buttons(text, Dialog).Last(), e => e.Click());

        /// <summary>
        /// Matches buttons, dropdown items and tab items by exact trimmed text. With a scope it
        /// searches only that element; with a null scope it searches the whole page.
        /// </summary>
        private IEnumerable<IElement> Buttons(string text, IElement scope) =>
            (scope?.QuerySelectorAll("button, .dropdown-item, .tabs-item") ?? Cut.FindAll("button, .dropdown-item, .tabs-item")).Where(b => b.TextContent.Trim() == text);

        /// <summary>等导入出错后“下载错误文件”的按钮显示出来</summary>
        protected void WaitForErrorFile() => Act(() =>
        {
            // Walks from the last 下载 button in the dialog up through each ancestor until there is
            // no parent; an inline `display:none` on any of them fails the check.
            for (var e = Buttons("下载", Dialog).Last(); e != null; e = e.ParentElement)
            {
                Assert.DoesNotContain("display:none", e.GetAttribute("style") ?? "");
            }
        });

        /// <summary>按标签填写输入框（弹窗打开时在弹窗里找）；给了 was 时先等输入框显示出原值</summary>
        protected void Fill(string label, string value, string was = null)
        {
            // When `was` is null both sides read the same field, so the wait only lasts until the
            // label and field exist. When `was` is given, it waits until the field shows that
            // value.
            Act(() => Assert.Equal(was ?? Value(label) ?? "", Value(label) ?? ""));
            Do(() => Input(label), e => e.Change(value));
        }

        /// <summary>像用户一样逐字输入（触发 oninput 和 onchange）</summary>
        protected void Type(string label, string value)
        {
            // `Input` and `Change` run as separate `Do` calls, and each one looks up the field
            // again, which lets a re-render between them happen safely.
            Do(() => Input(label), e => e.Input(value));
            Do(() => Input(label), e => e.Change(value));
        }

        /// <summary>按标签找到的输入框的值</summary>
        protected string Value(string label) => Input(label).GetAttribute("value");

        private IElement Input(string label)
        {
            // Uses the last label with exactly this text, searching the open dialog when there is
            // one and the whole page otherwise.
            var id = (Dialog?.QuerySelectorAll("label") ?? Cut.FindAll("label")).Last(l => l.TextContent.Trim() == label).GetAttribute("for");
            // The attribute selector matches the id even when it is not a valid CSS identifier,
            // which the `#id` form would reject.
            return Cut.Find($"[id='{id}']");
        }

        /// <summary>在下拉框（按标签找）里选一项</summary>
        protected void Choose(string label, string item) => Do(() => Input(label).Closest(".dropdown").QuerySelectorAll(".dropdown-item").First(i => i.TextContent.Trim() == item), e => e.Click());

        /// <summary>
        /// Submits the form in the open dialog if there is one, otherwise the first form on the
        /// page.
        /// </summary>
        protected void Submit() => Do(() => Dialog?.QuerySelector("form") ?? Cut.Find("form"), e => e.Submit());

        /// <summary>勾选列表中含有该文字的行</summary>
        protected void Check(string text) => Do(() => FindRow(text).QuerySelector("input[type=checkbox]"), e => e.Click());

        /// <summary>在最后一个上传框上传文件</summary>
        protected void Upload(string name, byte[] data)
        {
            // Waits until at least one file input has rendered; the upload then goes to the last
            // one.
            Act(() => Assert.NotEmpty(Cut.FindComponents<InputFile>()));
            Cut.FindComponents<InputFile>().Last().UploadFiles(InputFileContent.CreateFromBinary(data, name));
        }

        /// <summary>生成 xlsx：首行为表头</summary>
        protected static byte[] Xlsx(params string[][] rows)
        {
            // Each data row is zipped with the header row into a dictionary. `Zip` stops at the
            // shorter of the two, so missing trailing cells are dropped.
            var data = rows.Skip(1).Select(r => rows[0].Zip(r).ToDictionary(x => x.First, x => (object)x.Second)).ToList();
            var stream = new MemoryStream();
            // MiniExcel writes the dictionary keys as the header row.
            stream.SaveAs(data);
            return stream.ToArray();
        }

        /// <summary>xlsx 的表头</summary>
        protected static IEnumerable<object> Header(byte[] xlsx) => ((IDictionary<string, object>)new MemoryStream(xlsx).Query().First()).Values;

        /// <summary>读 xlsx 为行（每行为“表头=值”的字典）</summary>
        protected static List<IDictionary<string, object>> Rows(byte[] xlsx) => new MemoryStream(xlsx).Query(useHeaderRow: true).Cast<IDictionary<string, object>>().ToList();

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The backend host is disposed after the bUnit context, which releases its server once
            // all rendering is done.
            Backend.Dispose();
        }
    }
}
