/*
 * Covers the billing pages end to end: create, edit, export, delete, recording a receipt, Excel
 * import, creating from the home page, and the buttons seen by another user. Most tests start from
 * AddContract. It builds a customer, takes an existing project and adds contract HT-01 in that
 * customer's area. Choosing that contract on a form is then expected to fill in its code and area.
 */
using BootstrapBlazor.Components;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;
using Xunit;
using Billing = wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST;
using Pages = wtmProject.Shared.Pages;

namespace wtmProject.Tests
{
    public class BillingTests : PageTest
    {
        private async Task<WTM_CONTRACT> AddContract()
        {
            var custom = await AddCustom();
            // No project is added here, so the backend must already hold at least one, or First
            // throws.
            var project = (await Search<WTM_PROJECT>("WTM_PROJECT")).First();
            return await Add("WTM_CONTRACT", new WTM_CONTRACT { CustomId = custom.ID, AreaId = custom.AreaId, ProjectId = project.ID, ContractCode = "HT-01", ContractName = "检测合同", ContractAmount = 90000 });
        }

        /// <summary>
        /// Sets the value through the last DateTime? picker's ValueChanged callback on the
        /// renderer's dispatcher. This skips the picker's popup, and the call blocks until the
        /// update completes.
        /// </summary>
        private void SetDate(DateTime date) => Cut.InvokeAsync(() => Cut.FindComponents<DateTimePicker<DateTime?>>().Last().Instance.ValueChanged.InvokeAsync(date)).Wait();

        [Fact]
        public async Task Create_copies_the_contract_and_the_list_sums_the_rows()
        {
            var contract = await AddContract();
            await Add("WTM_BILLING_LIST", new WTM_BILLING_LIST { ContractId = contract.ID, CustomId = contract.CustomId, BillingAmount = 10600 });
            Open<Billing.Index>();
            Click("新建");
            Choose("客户", "长江建设集团");
            Choose("合同", "检测合同");
            // Choosing the contract copies its code into the form.
            Act(() => Assert.Equal("HT-01", Value("合同编号")));
            Fill("开票金额", "21200");
            SetDate(new DateTime(2026, 3, 5));
            Upload("发票.pdf", [7]);
            Act(() => Assert.Contains("发票.pdf", Dialog.TextContent));
            Submit();
            Row("检测合同", with: "21200");
            // The footer cells after the first two hold sums over all rows, so the billing amount
            // total is 10600 + 21200 = 31800.
            Act(() => Assert.Equal(["31800", "30000"], Cut.FindAll("tfoot td div").Skip(2).Select(d => d.TextContent)));
            var saved = (await Search<WTM_BILLING_LIST_View>("WTM_BILLING_LIST")).Single(b => b.BillingAmount == 21200);
            // The area name is never entered on the form, so it must come from the chosen customer
            // or contract. The uploaded invoice is the one attached file.
            Assert.Equal(("华中", "HT-01", new DateTime(2026, 3, 5), 1), (saved.AreaName_view, saved.ContractCode, saved.BillingDate.Value, saved.BillingFiles.Count));
        }

        [Fact]
        public async Task A_receipt_recorded_on_EditReceived_shows_on_Details()
        {
            var contract = await AddContract();
            await Add("WTM_BILLING_LIST", new WTM_BILLING_LIST { ContractId = contract.ID, CustomId = contract.CustomId, BillingAmount = 10600, BillingDate = new DateTime(2026, 3, 1) });
            Open<Billing.Index>();
            ClickRow("检测合同", "回款维护");
            Act(() => Assert.Equal("HT-01", Value("合同编号")));
            Choose("回款状态", "已回款");
            // Received on 3/31 against billing on 3/1 gives the 30天 shown in the row.
            SetDate(new DateTime(2026, 3, 31));
            Upload("回单.pdf", [9]);
            Act(() => Assert.Contains("回单.pdf", Dialog.TextContent));
            Submit();
            Row("检测合同", with: "已回款");
            Assert.Contains("30天", Row("检测合同").TextContent);
            ClickRow("检测合同", "详细");
            WaitForDialog("详细");
            Act(() => Assert.Contains("回单.pdf", Dialog.TextContent));
            Assert.Contains("已回款", Dialog.TextContent);
            // InnerHtml also covers attribute values such as an input's value, which TextContent
            // leaves out.
            Assert.Contains("HT-01", Dialog.InnerHtml);
        }

        [Fact]
        public async Task Edit_exports_and_deletes_billing_rows()
        {
            var contract = await AddContract();
            await Add("WTM_BILLING_LIST", new WTM_BILLING_LIST { ContractId = contract.ID, CustomId = contract.CustomId, BillingAmount = 10600 });
            Open<Billing.Index>();
            ClickRow("检测合同", "修改");
            // Clearing the contract and choosing it again reloads its fields before the amount is
            // changed.
            Choose("合同", "请选择");
            Choose("合同", "检测合同");
            Fill("开票金额", "12000", was: "10600");
            Submit();
            Row("检测合同", with: "12000");
            Click("导出");
            Act(() => Assert.Single(Downloads.Files));
            // The cell is converted to double so the check holds whether the sheet stores the
            // amount as a number or as text.
            Assert.Equal(12000d, Convert.ToDouble(Rows(Downloads.Files[0].Data).Single()["开票金额"]));
            ClickRow("检测合同", "删除");
            WaitForNo("检测合同");
        }

        [Fact]
        public async Task Import_adds_billing()
        {
            await AddContract();
            Open<Billing.Import>();
            ClickDialog("下载模板");
            Act(() => Assert.Single(Downloads.Files));
            Assert.Contains("开票金额", Header(Downloads.Files[0].Data));
            // Contract, customer and status are given by name, so the import must resolve them to
            // ids, with 未回款 becoming ReceivedStatusEnum.No.
            Upload("b.xlsx", Xlsx(["合同", "客户", "开票金额", "开票日期", "回款状态"], ["检测合同", "长江建设集团", "5000", "2026-04-01", "未回款"]));
            Submit();
            WaitFor("成功导入 1 行数据");
            var row = (await Search<WTM_BILLING_LIST_View>("WTM_BILLING_LIST")).Single();
            Assert.Equal(("检测合同", 5000m, ReceivedStatusEnum.No), (row.ContractName_view, row.BillingAmount.Value, row.ReceivedStatus.Value));
        }

        [Fact]
        public async Task Home_creates_billing_in_the_area_of_its_contract()
        {
            var contract = await AddContract();
            Open<Pages.Index>();
            Click("新增开票");
            Choose("合同", "检测合同");
            Act(() => Assert.Equal("HT-01", Value("合同编号")));
            Fill("开票金额", "3000");
            Submit();
            Act(() => Assert.EndsWith("/_Admin/WTM_BILLING_LIST", Services.GetRequiredService<NavigationManager>().Uri));
            // The search filters by the contract's area, so finding the row proves the home dialog
            // took the area from the contract.
            Assert.Equal(3000m, (await Search<WTM_BILLING_LIST_View>("WTM_BILLING_LIST", new WTM_BILLING_LISTSearcher { AreaId = contract.AreaId })).Single().BillingAmount);
        }
    }

    public class BillingOfAnotherRoleTests : PageTest
    {
        /// <summary>
        /// Every test in this class logs in as zhangsan.
        /// </summary>
        public BillingOfAnotherRoleTests() : base(new() { ["LoginUser"] = "zhangsan" }) { }

        [Fact]
        public async Task Only_the_super_administrator_sees_create_and_edit()
        {
            // The contract needs no customer here because only the buttons are checked.
            var contract = await Add("WTM_CONTRACT", new WTM_CONTRACT { ContractCode = "HT-01", ContractName = "检测合同" });
            await Add("WTM_BILLING_LIST", new WTM_BILLING_LIST { ContractId = contract.ID, BillingAmount = 100 });
            Open<Billing.Index>();
            Row("检测合同");
            // Create, edit and receipt buttons must all be gone while details stays.
            Assert.DoesNotContain(Cut.FindAll("button"), b => b.TextContent.Trim() is "新建" or "修改" or "回款维护");
            Assert.Contains(Cut.FindAll("button"), b => b.TextContent.Trim() == "详细");
        }
    }
}
