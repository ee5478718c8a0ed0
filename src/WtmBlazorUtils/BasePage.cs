/*
 * Base class for the Blazor pages, covering API calls, table searches, dialogs, downloads and
 * permission checks. Each call goes through the injected WtmBlazorContext: Api sends the request,
 * and Toast, ShowError and Localizer report the outcome. OpenDialog and CloseDialog share one
 * handshake. When a page is opened as a dialog, OpenDialog passes it an OnCloseDialog callback.
 * The page later calls CloseDialog, directly or through a successful PostsForm, and that completes
 * the task OpenDialog is waiting on. A page that was not opened as a dialog has no callback, so
 * its CloseDialog calls do nothing.
 */
using System.Linq.Expressions;
using System.Text.Json;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WalkingTec.Mvvm.Core;

namespace WtmBlazorUtils
{
    /// <summary>所有页面的基类：接口调用、查询、弹窗、下载与权限</summary>
    public abstract class BasePage : ComponentBase
    {
        [Inject]
        public WtmBlazorContext WtmBlazor { get; set; }

        [Inject]
        private DialogService DialogService { get; set; }

        [CascadingParameter]
        public LoginUserInfo UserInfo { get; set; }

        /// <summary>作为弹窗打开时，关闭弹窗的回调</summary>
        [Parameter]
        public Action<DialogResult> OnCloseDialog { get; set; }

        public IStringLocalizer Localizer => WtmBlazor.Localizer;

        /// <summary>提交表单的模型，成功后提示并以 Yes 关闭弹窗；400 时把字段错误显示在表单上或交给 errorAct</summary>
        public async Task<bool> PostsForm(ValidateForm form, string url, Func<string, string> succeedAlert = null, Action<ErrorObj> errorAct = null, HttpMethodEnum method = HttpMethodEnum.POST)
        {
            var res = await WtmBlazor.Api.Send(url, method, form.Model);
            if (res.IsSuccessStatusCode)
            {
                var body = await res.Content.ReadAsStringAsync();
                if (succeedAlert != null)
                {
                    await WtmBlazor.Toast.Success(Localizer["Sys.Info"], Localizer[succeedAlert(body)]);
                }
                // If this page is not a dialog, OnCloseDialog is null and this line does nothing.
                // Inside a dialog it hands Yes back to the OpenDialog call that is waiting.
                CloseDialog(DialogResult.Yes);
                return true;
            }
            var err = await ApiClient.ReadError(res);
            if (errorAct != null)
            {
                errorAct(err);
            }
            else
            {
                foreach (var item in err.Form)
                {
                    await form.SetError(item.Key, item.Value);
                }
                if (err.Message.Count > 0 || err.Form.Count == 0)
                {
                    await WtmBlazor.ShowError(err);
                }
            }
            return false;
        }

        /// <summary>提交数据（如要删除的 id 列表），成功后提示</summary>
        public async Task<bool> PostsData(object data, string url, Func<string, string> msg = null, Action<ErrorObj> errorHandler = null, HttpMethodEnum method = HttpMethodEnum.POST)
        {
            // Unlike PostsForm, a success here never closes a dialog, and errors always go to
            // ShowError unless errorHandler is given.
            var res = await WtmBlazor.Api.Send(url, method, data);
            if (res.IsSuccessStatusCode)
            {
                if (msg != null)
                {
                    await WtmBlazor.Toast.Success(Localizer["Sys.Info"], Localizer[msg(await res.Content.ReadAsStringAsync())]);
                }
                return true;
            }
            var err = await ApiClient.ReadError(res);
            if (errorHandler != null)
            {
                errorHandler(err);
            }
            else
            {
                await WtmBlazor.ShowError(err);
            }
            return false;
        }

        /// <summary>
        /// Casting to object picks the general overload. Passing the List&lt;string&gt; unchanged
        /// would bind back to this method and recurse forever.
        /// </summary>
        public Task<bool> PostsData(List<string> data, string url, Func<string, string> msg = null, Action<ErrorObj> errorHandler = null, HttpMethodEnum method = HttpMethodEnum.POST)
            => PostsData((object)data, url, msg, errorHandler, method);

        /// <summary>按表格的页码、每页条数和排序查询</summary>
        public async Task<QueryData<T>> StartSearch<T>(string url, BaseSearcher searcher, QueryPageOptions options) where T : class, new()
        {
            searcher.Page = options.PageIndex;
            searcher.Limit = options.PageItems;
            // Sorting is sent only when the table has both a column and a direction. For example,
            // SortName "AreaName" with Desc gives Property AreaName with Descending true. A
            // missing name or Unset sends null.
            searcher.SortInfo = string.IsNullOrEmpty(options.SortName) || options.SortOrder == SortOrder.Unset ? null
                : new SortInfo { Property = options.SortName, Descending = options.SortOrder == SortOrder.Desc };
            var res = await WtmBlazor.Api.Send(url, HttpMethodEnum.POST, searcher);
            if (!res.IsSuccessStatusCode)
            {
                await WtmBlazor.ShowError(await ApiClient.ReadError(res));
                // On failure the table gets an empty item list, and TotalCount keeps its default
                // of 0.
                return new QueryData<T> { Items = new List<T>() };
            }
            var rv = await JsonSerializer.DeserializeAsync<SearchResult<T>>(await res.Content.ReadAsStreamAsync(), ApiClient.JsonOptions);
            return new QueryData<T> { Items = rv.Data, TotalCount = rv.Count };
        }

        /// <summary>
        /// Shape of the search response: one page of rows plus the total row count that the table
        /// pages by.
        /// </summary>
        private class SearchResult<T>
        {
            public List<T> Data { get; set; }
            public int Count { get; set; }
        }

        /// <summary>把页面 T 作为弹窗打开，Values 形如 x => x.id == "…"，返回弹窗关闭时的结果</summary>
        public async Task<DialogResult> OpenDialog<T>(string Title, Expression<Func<T, object>> Values = null, Size size = Size.ExtraExtraLarge, LoginUserInfo userinfo = null)
        {
            var done = new TaskCompletionSource<DialogResult>();
            var parameters = new Dictionary<string, object>();
            // The lambda returns object, so a bool comparison is wrapped in a Convert node.
            // Unwrapping it exposes the equality inside.
            var body = Values?.Body is UnaryExpression u ? u.Operand : Values?.Body;
            // Only a comparison with a member on the left is used. x => x.id == key becomes
            // parameter "id" set to the evaluated key. An && chain or any other shape adds no
            // parameter.
            if (body is BinaryExpression { Left: MemberExpression member } equal)
            {
                parameters[member.Member.Name] = Expression.Lambda(equal.Right).Compile().DynamicInvoke();
            }
            // The opened page reports its result through this callback. TrySetResult makes the
            // first report win, whether it comes from this callback or from the dialog's own
            // close, and ignores any later one.
            parameters[nameof(OnCloseDialog)] = new Action<DialogResult>(r => done.TrySetResult(r));
            var option = new DialogOption
            {
                Title = Title,
                Size = size,
                ShowFooter = false,
                Component = BootstrapDynamicComponent.CreateComponent(typeof(T), parameters),
                OnCloseAsync = () => { done.TrySetResult(DialogResult.Close); return Task.CompletedTask; }
            };
            await DialogService.Show(option);
            var result = await done.Task;
            // The dialog has to be closed here, because a result from the page's callback only
            // completes the task and leaves the dialog open.
            await option.CloseDialogAsync();
            return result;
        }

        public void CloseDialog(DialogResult result = DialogResult.Close)
        {
            OnCloseDialog?.Invoke(result);
        }

        public Task Download(string url, object data, HttpMethodEnum method = HttpMethodEnum.POST) => WtmBlazor.Download(url, data, method);

        /// <summary>登录用户是否被授予该地址</summary>
        public bool IsAccessable(string url)
        {
            // Exact, case-insensitive match against the granted actions, so "/api/WTM_AREA/Add"
            // matches "/API/wtm_area/add". A null user or action list yields false.
            return UserInfo?.Actions?.Any(x => string.Equals(x, url, StringComparison.OrdinalIgnoreCase)) == true;
        }
    }
}
