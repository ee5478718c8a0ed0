/*
 * Gives Blazor pages one scoped context for localized text, backend calls, toasts and file
 * downloads. ApiClient wraps one shared HttpClient. Send turns an HttpMethodEnum and data into a
 * JSON request, and CallAPI and CallItemsApi decode its replies. ReadError turns failed replies
 * into an ErrorObj: Download shows it as a toast, and Upload hands it to its error callback.
 * WtmLocalizer reads its texts once from an embedded JSON resource. AddWtmBlazor registers all of
 * this, sets the zh-CN culture and cascades the logged-in user fetched from the backend.
 */
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using WalkingTec.Mvvm.Core;

namespace WtmBlazorUtils
{
    /// <summary>页面通过 WtmBlazor 使用的文本、接口与提示</summary>
    public class WtmBlazorContext
    {
        public IStringLocalizer Localizer => WtmLocalizer.Instance;
        public ApiClient Api { get; }
        public ToastService Toast { get; }
        private readonly DownloadService downloadService;

        public WtmBlazorContext(ApiClient api, ToastService toast, DownloadService download)
        {
            Api = api;
            Toast = toast;
            downloadService = download;
        }

        /// <summary>提示后端答复的第一条错误</summary>
        public Task ShowError(ErrorObj err) => Toast.Error(Localizer["Sys.Error"], err.GetFirstError());

        /// <summary>从后端取文件，交给浏览器下载</summary>
        public async Task Download(string url, object data, HttpMethodEnum method = HttpMethodEnum.POST)
        {
            // Send attaches data as a JSON body unless the method is GET.
            var res = await Api.Send(url, method, data);
            if (!res.IsSuccessStatusCode)
            {
                // On a failed status the first backend error is toasted and no file is saved.
                await ShowError(await ApiClient.ReadError(res));
                return;
            }
            // The name comes from filename*, then from filename with its quotes trimmed, then
            // falls back to "download"; e.g. a header with only filename="a.xlsx" gives a.xlsx.
            var name = res.Content.Headers.ContentDisposition?.FileNameStar ?? res.Content.Headers.ContentDisposition?.FileName?.Trim('"') ?? "download";
            await downloadService.DownloadFromByteArrayAsync(name, await res.Content.ReadAsByteArrayAsync());
        }
    }

    /// <summary>调用后端接口</summary>
    public class ApiClient
    {
        public const string LoginUrl = "/api/_account/LoginUser";
        /// <summary>
        /// Web defaults make reading case-insensitive, the null naming policy keeps C# property
        /// names such as Entity unchanged, and enums are written and read as their names.
        /// </summary>
        public static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web)
        {
            PropertyNamingPolicy = null,
            Converters = { new JsonStringEnumConverter() }
        };
        private readonly HttpClient client;

        public ApiClient(HttpClient client) => this.client = client;

        public async Task<HttpResponseMessage> Send(string url, HttpMethodEnum method, object data, int? timeout = null)
        {
            // The timeout is in seconds and is 100 when null; because SendAsync buffers the body
            // by default, the limit also covers downloading the reply.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout ?? 100));
            // GET and PUT keep their verb; any other value is sent as POST.
            var req = new HttpRequestMessage(method == HttpMethodEnum.GET ? HttpMethod.Get : method == HttpMethodEnum.PUT ? HttpMethod.Put : HttpMethod.Post, url);
            if (method != HttpMethodEnum.GET && data != null)
            {
                // Serializing by the runtime type writes every member of the actual object, even
                // when it is passed in as object.
                req.Content = JsonContent.Create(data, data.GetType(), options: JsonOptions);
            }
            return await client.SendAsync(req, cts.Token);
        }

        /// <summary>
        /// A non-success status leaves Data null instead of throwing, so callers see no error
        /// details.
        /// </summary>
        public async Task<ApiResult<T>> CallAPI<T>(string url, int? timeout = null, string proxy = null) where T : class
        {
            var res = await Send(url, HttpMethodEnum.GET, null, timeout);
            var rv = new ApiResult<T>();
            if (res.IsSuccessStatusCode)
            {
                rv.Data = typeof(T) == typeof(string) ? (T)(object)await res.Content.ReadAsStringAsync() : await res.Content.ReadFromJsonAsync<T>(JsonOptions);
            }
            return rv;
        }

        /// <summary>
        /// E.g. placeholder "请选择" and two returned items give three options with the placeholder
        /// first; a failed call still gives the placeholder alone.
        /// </summary>
        public async Task<List<SelectedItem>> CallItemsApi(string url, HttpMethodEnum method = HttpMethodEnum.GET, object postdata = null, int? timeout = null, string proxy = null,
            string placeholder = null, List<string> values = null)
        {
            var rv = new List<SelectedItem>();
            var res = await Send(url, method, postdata, timeout);
            if (res.IsSuccessStatusCode)
            {
                var items = await res.Content.ReadFromJsonAsync<List<ComboSelectListItem>>(JsonOptions);
                // An item is Active when values contains its Value; a null values list leaves
                // every item inactive.
                rv.AddRange(items.Select(x => new SelectedItem(x.Value, x.Text) { Active = values?.Contains(x.Value) == true }));
            }
            if (!string.IsNullOrEmpty(placeholder))
            {
                rv.Insert(0, new SelectedItem("", placeholder));
            }
            return rv;
        }

        /// <summary>上传文件，返回文件 id；后端拒绝时把错误交给 error，返回 null</summary>
        public async Task<string> Upload(IBrowserFile file, Func<ErrorObj, Task> error)
        {
            using var content = new MultipartFormDataContent();
            // Reading more than 50 × 1024 × 1024 bytes from this stream throws; the form field is
            // named File.
            content.Add(new StreamContent(file.OpenReadStream(50 * 1024 * 1024)), "File", file.Name);
            // This posts with the HttpClient directly, so Send's 100-second token does not apply.
            var res = await client.PostAsync("/api/_file/Upload", content);
            if (!res.IsSuccessStatusCode)
            {
                await error(await ReadError(res));
                return null;
            }
            var rv = await res.Content.ReadFromJsonAsync<JsonElement>();
            // GetProperty is case-sensitive: the reply needs a member named exactly Id, otherwise
            // it throws KeyNotFoundException.
            return rv.GetProperty("Id").GetString();
        }

        /// <summary>
        /// A JSON null gives an empty ErrorObj; any body that is not ErrorObj JSON becomes a single
        /// Message, and an empty body gives the response's reason phrase.
        /// </summary>
        public static async Task<ErrorObj> ReadError(HttpResponseMessage res)
        {
            var body = await res.Content.ReadAsStringAsync();
            try
            {
                return JsonSerializer.Deserialize<ErrorObj>(body, JsonOptions) ?? new ErrorObj();
            }
            catch (JsonException)
            {
                return new ErrorObj { Message = { string.IsNullOrEmpty(body) ? res.ReasonPhrase : body } };
            }
        }
    }

    /// <summary>页面文本，取自 Localizer.json</summary>
    public class WtmLocalizer : IStringLocalizer
    {
        public static readonly WtmLocalizer Instance = new();
        private readonly Dictionary<string, string> texts;

        private WtmLocalizer()
        {
            // The resource must be embedded under exactly this name, otherwise the type
            // initializer fails and every use of Instance throws.
            using var stream = typeof(WtmLocalizer).Assembly.GetManifestResourceStream("wtmProject.Shared.WtmBlazorUtils.Localizer.json");
            texts = JsonSerializer.Deserialize<Dictionary<string, string>>(stream);
        }

        /// <summary>
        /// A missing key is its own text with ResourceNotFound set, e.g. an absent "Sys.Error"
        /// shows as Sys.Error.
        /// </summary>
        public LocalizedString this[string name] => new(name, texts.TryGetValue(name, out var v) ? v : name, !texts.ContainsKey(name));

        /// <summary>
        /// E.g. a text "{0} rows" with argument 3 gives "3 rows"; a missing key formats the key
        /// itself.
        /// </summary>
        public LocalizedString this[string name, params object[] arguments] => new(name, string.Format(this[name].Value, arguments), !texts.ContainsKey(name));

        public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) => texts.Keys.Select(k => this[k]);
    }

    public static class WtmBlazorServiceExtensions
    {
        /// <summary>注册页面所用的服务，client 指向后端；登录用户作为 LoginUserInfo 级联给每个页面</summary>
        public static IServiceCollection AddWtmBlazor(this IServiceCollection services, HttpClient client)
        {
            // 页面是中文的，BootstrapBlazor 的文字和日期也用中文
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new("zh-CN");
            services.AddBootstrapBlazor(o => o.IgnoreLocalizerMissing = true);
            services.AddSingleton(new ApiClient(client));
            services.AddScoped<WtmBlazorContext>();
            // This blocks on the login call, which Task.Run moves off the caller's synchronization
            // context; a non-success reply gives an empty LoginUserInfo with no roles or actions.
            services.AddCascadingValue(sp => Task.Run(() => sp.GetRequiredService<ApiClient>().CallAPI<LoginUserInfo>(ApiClient.LoginUrl)).GetAwaiter().GetResult().Data ?? new LoginUserInfo());
            return services;
        }

        /// <summary>属性上 Display 的名字</summary>
        public static string GetDisplayName(this System.Linq.Expressions.LambdaExpression expression)
        {
            // Only a plain member-access body works; e.g. x => (object)x.ID with a Guid ID has a
            // conversion as its body and gives null.
            var member = (expression?.Body as System.Linq.Expressions.MemberExpression)?.Member;
            return member?.GetCustomAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>()?.Name ?? member?.Name;
        }
    }
}
