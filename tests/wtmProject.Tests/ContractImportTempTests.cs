/*
 * Tests the staging table for imported contracts, and the sync step that turns staged rows into
 * contracts with billing records. One test does plain create, edit and details on a staged row.
 * Another uploads an xlsx built by `Xlsx`, syncs it, and checks the contract, billing and staging
 * tables through `Search`. The third creates a contract from the home page and follows the live
 * gross-margin field as the amount and cost are typed in.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using Xunit;
using Pages = wtmProject.Shared.Pages;
using Temp = wtmProject.Shared.Pages._Admin.WTM_CONTRACT_IMPORT_TEMP;

namespace wtmProject.Tests
{
    public class ContractImportTempTests : PageTest
    {
        [Fact]
        public void Create_edit_and_details_of_a_staged_row()
        {
            Open<Temp.Index>();
            Click("新建");
            Fill("合同编号", "HT-01");
            Fill("合同名称", "检测合同");
            Fill("客户名称", "长江建设集团");
            Submit();
            ClickRow("检测合同", "修改");
            Fill("合同名称", "检测合同二期", was: "检测合同");
            Submit();
            ClickRow("检测合同二期", "详细");
            WaitForDialog("详细");
            Act(() => Assert.Contains("HT-01", Dialog.TextContent));
            Assert.Contains("长江建设集团", Dialog.TextContent);
        }

        [Fact]
        public async Task Imported_rows_become_contracts_with_billing_after_sync()
        {
            // Only the first imported row names this customer; the second row's customer is never
            // seeded.
            await Add("WTM_CUSTOM", new WTM_CUSTOM { CustomAllName = "长江建设集团" });
            Open<Temp.Index>();
            Click("导入");
            // Row one fills both billing rounds and one repayment; row two leaves every optional
            // column blank, so empty import cells are exercised too.
            Upload("t.xlsx", Xlsx(["合同编号", "合同名称", "客户名称", "项目类型", "客户类别", "项目负责人", "合同金额", "第一次开票金额", "第一次开票日期", "第一次回款金额", "第二次开票金额"],
                ["HT-01", "检测合同", "长江建设集团", "工程质量服务", "企业", "李四", "50000", "20000", "2026-03-01", "20000", "30000"],
                ["HT-02", "监理合同", "黄河集团", "", "", "", "8000", "", "", "", ""]));
            Submit();
            // Waits for the uploaded rows to appear in the staging list before syncing.
            Row("监理合同");
            Click("同步");
            WaitFor("操作成功");
            var contracts = await Search<WTM_CONTRACT_View>("WTM_CONTRACT");
            var first = contracts.Single(c => c.ContractCode == "HT-01");
            // The first repayment of 20000 is expected to yield a refund amount of "20000" and a
            // refund count of "1", both as strings.
            Assert.Equal(("长江建设集团", "工程质量服务", "李四", CustomClassEnum.Enterprise, "20000", "1"), (first.CustomAllName_view, first.ProjectName_view, first.Name_view2, first.CustomClass.Value, first.RefundAmount, first.RefundCount));
            // A customer name with no matching customer leaves the contract's customer id null,
            // and the row is still imported.
            Assert.Null(contracts.Single(c => c.ContractCode == "HT-02").CustomId);
            var billing = (await Search<WTM_BILLING_LIST_View>("WTM_BILLING_LIST")).OrderBy(b => b.BillingAmount).ToList();
            // Sorting by amount fixes the order: the first billing (20000, repaid) is expected as
            // received, and the second (30000, with no repayment) as not received.
            Assert.Equal([(20000m, ReceivedStatusEnum.Yes), (30000m, ReceivedStatusEnum.No)], billing.Select(b => (b.BillingAmount.Value, b.ReceivedStatus.Value)));
            // After a successful sync the staging table is empty.
            Assert.Empty(await Search<WTM_CONTRACT_IMPORT_TEMP>("WTM_CONTRACT_IMPORT_TEMP"));
        }

        [Fact]
        public async Task Home_creates_a_contract()
        {
            await Add("WTM_CUSTOM", new WTM_CUSTOM { CustomAllName = "长江建设集团", CustomClass = CustomClassEnum.Government });
            Open<Pages.Index>();
            Click("新增合同");
            Choose("客户", "长江建设集团");
            // Choosing the customer fills its class into the form; going back to the placeholder
            // item is expected to clear it again.
            Act(() => Assert.Equal("政府", Value("客户类别")));
            Choose("客户", "请选择");
            Act(() => Assert.NotEqual("政府", Value("客户类别")));
            Choose("客户", "长江建设集团");
            Fill("合同名称", "检测合同");
            Type("合同金额", "-");
            // With a non-numeric amount the margin shows 0.00%.
            Act(() => Assert.Equal("0.00%", Value("毛利率")));
            Type("合同金额", "1000");
            Type("成本金额", "-");
            // With amount 1000 and a non-numeric cost the margin is 100.00%.
            Act(() => Assert.Equal("100.00%", Value("毛利率")));
            Type("成本金额", "250");
            // (1000 − 250) / 1000 = 75.00%.
            Act(() => Assert.Equal("75.00%", Value("毛利率")));
            Submit();
            Act(() => Assert.EndsWith("/_Admin/WTM_CONTRACT", Services.GetRequiredService<NavigationManager>().Uri));
            // The stored margin is the formatted string, exactly as it was displayed.
            Assert.Equal("75.00%", (await Search<WTM_CONTRACT>("WTM_CONTRACT")).Single().GrossProfitMargin);
        }
    }
}
