using Bunit;
using wtmProject.Model;
using Xunit;
using Area = wtmProject.Shared.Pages._Admin.WTM_AREA;
using Contract = wtmProject.Shared.Pages._Admin.WTM_CONTRACT;

namespace wtmProject.Tests
{
    public class SearchPagingTests : PageTest
    {
        [Fact]
        public async Task StartSearch_sends_the_page_and_the_sort_of_the_table()
        {
            for (var i = 1; i <= 25; i++)
            {
                await Add("WTM_CONTRACT", new WTM_CONTRACT { ContractCode = $"HT-{i:00}", ContractName = $"合同{i:00}", ContractAmount = i });
            }
            Open<Contract.Index>();
            Act(() => Assert.Equal(20, Rows().Count()));
            Do(() => Cut.FindAll(".page-link").First(a => a.TextContent.Trim() == "2"), e => e.Click());
            Act(() => Assert.Equal(["合同21", "合同22", "合同23", "合同24", "合同25"], Rows().Select(r => r.QuerySelectorAll("td")[5].TextContent.Trim())));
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
            var token = (await Get<WalkingTec.Mvvm.Core.LoginUserInfo>(WtmBlazorUtils.ApiClient.LoginUrl)).RemoteToken;
            Assert.Equal("/_workflow/inner?access_token=" + token, src);
            Assert.Contains("收到的令牌：" + token, await Api.GetStringAsync(src));
        }
    }

    public class RefusedActionTests : PageTest
    {
        public RefusedActionTests() : base(new() { ["DeniedActions:0"] = "/api/WTM_AREA/Add" }) { }

        [Fact]
        public async Task A_refused_url_hides_its_button_and_a_granted_one_shows()
        {
            await Add("WTM_AREA", new WTM_AREA { AreaCode = "A1", AreaName = "华东" });
            Open<Area.Index>();
            Row("华东");
            Assert.DoesNotContain(Cut.FindAll("button"), b => b.TextContent.Trim() == "新建");
            Assert.Contains(Cut.FindAll("button"), b => b.TextContent.Trim() == "导出");
        }
    }
}
