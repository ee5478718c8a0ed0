/*
 * Drives the lead (business opportunity) pages through the shared page harness against an
 * in-process backend. Each test seeds customers and leads through the API with `AddCustom` and
 * `Add`, renders a page with `Open`, then acts with label- and text-based helpers. Results are
 * read back either from the rendered markup, from files captured by `Downloads`, or by querying
 * the backend with `Search`. The area-lookup test sets `Failing` before opening the page, so the
 * failing endpoint already answers 500 on the first call the page makes.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;
using Xunit;
using Business = wtmProject.Shared.Pages._Admin.WTM_BUSINESS;
using Custom = wtmProject.Shared.Pages._Admin.WTM_CUSTOM;
using Pages = wtmProject.Shared.Pages;

namespace wtmProject.Tests
{
    public class BusinessTests : PageTest
    {
        [Fact]
        public async Task Index_searches_by_stage_and_exports()
        {
            var custom = await AddCustom();
            // The two leads differ only in name and status, so the stage search further down
            // decides which one survives.
            await Add("WTM_BUSINESS", new WTM_BUSINESS { CustomId = custom.ID, BusinessName = "质检一期", BusinessStatus = BusinessStatusEnum.新立项 });
            await Add("WTM_BUSINESS", new WTM_BUSINESS { CustomId = custom.ID, BusinessName = "质检二期", BusinessStatus = BusinessStatusEnum.常规商机 });
            Open<Business.Index>();
            // Waits until the unfiltered list has loaded both leads before searching, so the later
            // `WaitForNo` cannot pass just because the table was still empty.
            Row("质检二期");
            Choose("商机阶段", "线索获取");
            Click("搜索");
            // After filtering on the chosen stage the test expects only the lead seeded with
            // status 新立项 to remain.
            WaitForNo("质检二期");
            Click("导出");
            Act(() => Assert.Single(Downloads.Files));
            // One exported row, and its customer-name column holds the name that `AddCustom`
            // seeded.
            Assert.Equal("长江建设集团", Rows(Downloads.Files[0].Data).Single()["客户名称"]);
        }

        /// <summary>取不到客户的片区时，商机照样录入，片区空着（列表的新建和首页的新增）</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task Leads_are_created_without_an_area_while_the_area_lookup_fails(bool home)
        {
            await AddCustom();
            // `Failer` checks `Failing` on every request, so any request whose path starts with
            // this prefix gets a 500 from here on.
            Failing = ["/api/WTM_VISIT_PLAN/GetCustomArea"];
            if (home)
            {
                Open<Pages.Index>();
                Click("新增商机线索");
            }
            else
            {
                Open<Business.Index>();
                Click("新建");
            }
            Choose("客户", "长江建设集团");
            Fill("商机名称", "质检一期");
            Submit();
            WaitFor("操作成功");
            // The lead is still saved, and the area that would have come from the failed lookup is
            // left null.
            Assert.Null((await Search<WTM_BUSINESS_View>("WTM_BUSINESS")).Single().AreaId);
        }

        [Fact]
        public async Task Create_edit_and_details_of_a_lead()
        {
            var custom = await AddCustom();
            Open<Business.Index>();
            Click("新建");
            Fill("年份", "2026");
            Choose("客户", "长江建设集团");
            Choose("市场负责人", "张三");
            Fill("商机名称", "质检一期");
            Choose("商机状态", "预签单");
            Submit();
            // The row must carry the area name of the seeded customer, which shows that the area
            // was filled in from the chosen customer.
            Row("质检一期", with: "华中");
            ClickRow("质检一期", "修改");
            // `was` makes `Fill` wait until the edit dialog shows the saved name, so the new value
            // is not overwritten when the loaded entity renders.
            Fill("商机名称", "质检二期", was: "质检一期");
            Submit();
            ClickRow("质检二期", "详细");
            WaitForDialog("详细");
            Act(() => Assert.Contains("预签单", Dialog.TextContent));
            Assert.Contains("张三", Dialog.TextContent);
        }

        [Fact]
        public async Task Home_creates_a_lead_with_its_requirement()
        {
            var custom = await AddCustom();
            Open<Pages.Index>();
            Click("新增商机线索");
            Choose("客户", "长江建设集团");
            Choose("拜访对象", "王经理");
            Fill("商机名称", "检测服务");
            // The requirement field has no label for `Input` to find, so the dialog's textarea is
            // located directly.
            Do(() => Dialog.QuerySelector("textarea"), e => e.Change("需要年度检测"));
            Submit();
            // A successful save from the home page is expected to navigate to the lead list.
            Act(() => Assert.EndsWith("/_Admin/WTM_BUSINESS", Services.GetRequiredService<NavigationManager>().Uri));
            var lead = (await Search<WTM_BUSINESS_View>("WTM_BUSINESS")).Single();
            // Requirement, contact person and area of the saved lead are compared together as a
            // single tuple.
            Assert.Equal(("需要年度检测", "王经理", "华中"), (lead.Requirement, lead.PersonName_view, lead.AreaName_view));
        }

        [Fact]
        public async Task Customer_report_shows_leads_and_opens_their_details()
        {
            var custom = await AddCustom();
            await Add("WTM_BUSINESS", new WTM_BUSINESS { CustomId = custom.ID, BusinessName = "质检一期", BusinessStatus = BusinessStatusEnum.跟踪商机, Follow = "已报价" });
            // The report page takes the customer id as a string route parameter.
            Open<Custom.Report>(p => p.Add(x => x.id, custom.ID.ToString()));
            Click("商机信息");
            ClickRow("质检一期", "详细");
            WaitForDialog("详细");
            // The follow-up text is looked for in `InnerHtml`, not in `TextContent`.
            Act(() => Assert.Contains("已报价", Dialog.InnerHtml));
        }
    }
}
