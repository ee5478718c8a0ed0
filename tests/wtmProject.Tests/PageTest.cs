using System.Net.Http.Json;
using BootstrapBlazor.Components;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using WtmBlazorUtils;

namespace wtmProject.Tests
{
    /// <summary>在进程内启动的替身后端</summary>
    public class Backend : WebApplicationFactory<Program>
    {
        private readonly Dictionary<string, string> settings;

        public Backend(Dictionary<string, string> settings = null) => this.settings = settings ?? new();

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            foreach (var item in settings)
            {
                builder.UseSetting(item.Key, item.Value);
            }
        }
    }

    /// <summary>用真实的页面、BasePage 和接口客户端对着进程内的替身后端渲染页面</summary>
    public abstract class PageTest : BunitContext
    {
        protected readonly Backend Backend;
        protected readonly HttpClient Api;

        protected PageTest(Dictionary<string, string> settings = null)
        {
            Backend = new Backend(settings);
            Api = Backend.CreateClient();
            Services.AddWtmBlazor(Api);
            JSInterop.Mode = JSRuntimeMode.Loose;
        }

        /// <summary>在 BootstrapBlazorRoot 里渲染页面，弹窗和提示才能显示</summary>
        protected IRenderedComponent<BootstrapBlazorRoot> RenderPage<T>(Action<ComponentParameterCollectionBuilder<T>> parameters = null) where T : IComponent
        {
            return Render<BootstrapBlazorRoot>(p => p.AddChildContent<T>(parameters ?? (_ => { })));
        }

        /// <summary>直接调用后端，准备数据</summary>
        protected async Task<T> Post<T>(string url, object body)
        {
            var res = await Api.PostAsJsonAsync(url, body, ApiClient.JsonOptions);
            res.EnsureSuccessStatusCode();
            return await res.Content.ReadFromJsonAsync<T>(ApiClient.JsonOptions);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Backend.Dispose();
        }
    }
}
