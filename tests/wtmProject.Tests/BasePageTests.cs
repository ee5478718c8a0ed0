/*
 * Checks behaviour shared by the list and form pages. Searching must pass the table's current page
 * and sort to the backend. The workflow frame must carry the login token. A denied action URL must
 * hide its button. Edit and detail pages must still open when their id has no record.
 */
using BootstrapBlazor.Components;
using Bunit;
using wtmProject.Model;
using WtmBlazorUtils;
using Xunit;
using Area = wtmProject.Shared.Pages._Admin.WTM_AREA;
using Contract = wtmProject.Shared.Pages._Admin.WTM_CONTRACT;
using Admin = wtmProject.Shared.Pages._Admin;

namespace wtmProject.Tests
{
    public class SearchPagingTests : PageTest
    {
        [Fact]
        public async Task StartSearch_sends_the_page_and_the_sort_of_the_table()
        {
            // 25 contracts fill two pages at 20 rows each, so the second page holds 合同21 to 合同25.
            for (var i = 1; i <= 25; i++)
            {
                await Add("WTM_CONTRACT", new WTM_CONTRACT { ContractCode = $"HT-{i:00}", ContractName = $"合同{i:00}", ContractAmount = i });
            }
            Open<Contract.Index>();
            Act(() => Assert.Equal(20, Rows().Count()));
            Do(() => Cut.FindAll(".page-link").First(a => a.TextContent.Trim() == "2"), e => e.Click());
            // Cell 5 of each row is the contract name.
            Act(() => Assert.Equal(["合同21", "合同22", "合同23", "合同24", "合同25"], Rows().Select(r => r.QuerySelectorAll("td")[5].TextContent.Trim())));
            // Two clicks on the name header sort it descending while the table stays on page 2.
            // The order then runs 合同25 down to 合同01, so page 2 holds positions 21 to 25 with 合同05
            // first. Seeing that row proves both page and sort reached the search.
            Do(() => Cut.FindAll("th").First(th => th.TextContent.Contains("合同名称")), e => e.Click());
            Do(() => Cut.FindAll("th").First(th => th.TextContent.Contains("合同名称")), e => e.Click());
            Act(() => Assert.Equal("合同05", Rows().First().QuerySelectorAll("td")[5].TextContent.Trim()));
        }
    }

    public class WorkFlowTests : PageTest
    {
        [Fact]
        public async Task The_workflow_frame_opens_the_stand_in_with_the_users_token()
        {
            Open<Shared.Pages._Admin.WorkFlow.Index>();
            var src = Cut.Find("iframe").GetAttribute("src");
            // The token is read from the same login endpoint the app uses, so the frame must pass
            // exactly the user's RemoteToken.
            var token = (await Get<WalkingTec.Mvvm.Core.LoginUserInfo>(WtmBlazorUtils.ApiClient.LoginUrl)).RemoteToken;
            Assert.Equal("/_workflow/inner?access_token=" + token, src);
            // Fetching the frame URL proves the token arrives at the page it loads.
            Assert.Contains("收到的令牌：" + token, await Api.GetStringAsync(src));
        }
    }

    public class RefusedActionTests : PageTest
    {
        /// <summary>
        /// The key uses the configuration array form, making the Add URL the first entry of
        /// DeniedActions for this class.
        /// </summary>
        public RefusedActionTests() : base(new() { ["DeniedActions:0"] = "/api/WTM_AREA/Add" }) { }

        [Fact]
        public async Task A_refused_url_hides_its_button_and_a_granted_one_shows()
        {
            await Add("WTM_AREA", new WTM_AREA { AreaCode = "A1", AreaName = "华东" });
            Open<Area.Index>();
            Row("华东");
            // Only the create button is hidden, while export, which is not denied, still shows.
            Assert.DoesNotContain(Cut.FindAll("button"), b => b.TextContent.Trim() == "新建");
            Assert.Contains(Cut.FindAll("button"), b => b.TextContent.Trim() == "导出");
        }
    }

    public class MissingRecordTests : PageTest
    {
        /// <summary>记录已不在（如刚被别人删除）时，修改和详细页照样打开为空表单，不会整页出错</summary>
        [Theory]
        [InlineData(typeof(Admin.FrameworkOutRecord.Edit))]
        [InlineData(typeof(Admin.FrameworkOutRecord.Details))]
        [InlineData(typeof(Admin.WTM_CONTRACT_IMPORT_TEMP.Details))]
        [InlineData(typeof(Admin.WTM_CONTRACT_IMPORT_TEMP.Edit))]
        [InlineData(typeof(Admin.WTM_BILLING_LIST.EditReceived))]
        [InlineData(typeof(Admin.WTM_BILLING_LIST.Edit))]
        [InlineData(typeof(Admin.WTM_BILLING_LIST.Details))]
        [InlineData(typeof(Admin.WTM_BUSINESS.Details))]
        [InlineData(typeof(Admin.WTM_BUSINESS.Edit))]
        [InlineData(typeof(Admin.WTM_CUSTOM.BusinessDetails))]
        [InlineData(typeof(Admin.WTM_VISIT_PLAN.Edit))]
        [InlineData(typeof(Admin.WTM_VISIT_PLAN.Details))]
        [InlineData(typeof(Admin.WTM_AREA.Edit))]
        [InlineData(typeof(Admin.WTM_AREA.Details))]
        [InlineData(typeof(Admin.WTM_PROJECT.Edit))]
        [InlineData(typeof(Admin.WTM_PROJECT.Details))]
        [InlineData(typeof(Admin.WTM_CONTRACT.Edit))]
        [InlineData(typeof(Admin.WTM_CONTRACT.Details))]
        [InlineData(typeof(Admin.FrameworkCustom.Edit))]
        [InlineData(typeof(Admin.FrameworkCustom.Details))]
        [InlineData(typeof(Admin.WTM_BILLING_LIST_YEAR.Edit))]
        [InlineData(typeof(Admin.WTM_BILLING_LIST_YEAR.Details))]
        public void Edit_and_details_of_a_missing_record_open_empty(Type page)
        {
            // Each page is rendered alone inside BootstrapBlazorRoot with a fresh random id, so no
            // stored record can match it.
            Cut = Render<BootstrapBlazorRoot>(p => p.AddChildContent(b => { b.OpenComponent(0, page); b.AddAttribute(1, "id", Guid.NewGuid().ToString()); b.CloseComponent(); }));
            // FindComponent throws if no BasePage was rendered, so every listed page must derive
            // from it.
            var opened = Cut.FindComponent<BasePage>();
            // 取数完成后页面才再渲染；出错的页面不再渲染，表单随之消失
            Act(() => Assert.True(opened.RenderCount > 1));
            // The check runs on the renderer's dispatcher. The form must still be present after
            // loading has finished.
            Cut.InvokeAsync(() => Assert.NotEmpty(Cut.FindAll("form"))).GetAwaiter().GetResult();
        }
    }
}
