/*
 * Tests the customer pages and the customer report: creating a customer with contacts, editing
 * with a similar-name hint, importing, creating from the home page, the home quick lookup, and the
 * report's tabs and billing totals. `AddContact` drives the inline contact table inside the open
 * dialog. The tests read results from rendered rows, the dialog or the report, and confirm saved
 * data through `Search` or `Get`.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Components;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;
using Xunit;
using Custom = wtmProject.Shared.Pages._Admin.WTM_CUSTOM;
using Pages = wtmProject.Shared.Pages;

namespace wtmProject.Tests
{
    public class CustomTests : PageTest
    {
        /// <summary>
        /// Adds one row to the contact table of the open dialog and saves it. Each step looks up
        /// the last table row again, so it still finds the new row after the table re-renders. The
        /// first two `input.form-control` fields of that row get the name and the phone.
        /// </summary>
        private void AddContact(string name, string phone)
        {
            ClickDialog("新建");
            Do(() => Dialog.QuerySelectorAll("tbody tr").Last().QuerySelectorAll("input.form-control")[0], e => e.Change(name));
            Do(() => Dialog.QuerySelectorAll("tbody tr").Last().QuerySelectorAll("input.form-control")[1], e => e.Change(phone));
            Do(() => Dialog.QuerySelectorAll("tbody tr").Last().QuerySelectorAll("button").First(b => b.TextContent.Trim() == "保存"), e => e.Click());
        }

        [Fact]
        public async Task Create_a_customer_with_two_contacts()
        {
            await Add("WTM_AREA", new WTM_AREA { AreaCode = "A1", AreaName = "华中" });
            Open<Custom.Index>();
            Click("新建");
            Fill("客户全称", "长江建设集团");
            Choose("片区", "华中");
            Choose("客户类别", "企业");
            AddContact("王经理", "13800000001");
            AddContact("李工", "13800000002");
            Submit();
            // The ninth cell of the customer's row is expected to end with 2, the number of
            // contacts just added.
            Assert.EndsWith("2", Row("长江建设集团", with: "企业").QuerySelectorAll("td")[8].TextContent.Trim());
            var saved = (await Search<WTM_CUSTOM>("WTM_CUSTOM")).Single();
            // The contacts come back in the order they were entered.
            Assert.Equal(["王经理", "李工"], saved.CustomPerson.Select(p => p.PersonName));
        }

        [Fact]
        public async Task Edit_hints_similar_names_and_keeps_the_contacts()
        {
            var custom = await AddCustom();
            Open<Custom.Edit>(p => p.Add(x => x.id, custom.ID.ToString()));
            Row("王经理");
            // Types part of the existing name into the first form control on the page to trigger
            // the similar-name hint.
            Cut.Find("input.form-control").Input("长江建设");
            WaitFor("已有相近客户：长江建设集团");
            // `was` waits until the field again holds the full saved name before the new name is
            // entered.
            Fill("客户全称", "长江建设集团公司", was: "长江建设集团");
            Submit();
            WaitFor("操作成功");
            // Reads the customer back by id, so the check covers the saved contact list rather
            // than only the list page.
            var saved = await Get<WTM_CUSTOMVM>("/api/WTM_CUSTOM/" + custom.ID);
            Assert.Equal("长江建设集团公司", saved.Entity.CustomAllName);
            Assert.Equal(2, saved.Entity.CustomPerson.Count);
        }

        /// <summary>取客户总览出错时，总览打开和查询都显示为空</summary>
        [Fact]
        public async Task Customer_report_stays_open_while_the_overview_fails()
        {
            var custom = await AddCustom();
            Failing = ["/api/WTM_CUSTOM/GetCustomInfo"];
            Open<Pages.CustomReport>(p => p.Add(x => x.id, custom.ID.ToString()));
            var report = Cut.FindComponent<Pages.CustomReport>();
            // More than one render shows that the page finished its load attempt while the
            // overview request failed.
            Act(() => Assert.True(report.RenderCount > 1));
            Click("搜索");
            // Searching must render again without throwing, even though the overview request still
            // fails.
            Act(() => Assert.True(report.RenderCount > 2));
            // Checked on the renderer thread so the markup is read while no render is running.
            Cut.InvokeAsync(() => Assert.Contains("基本信息", Cut.Markup)).GetAwaiter().GetResult();
        }

        [Fact]
        public async Task Home_lookup_opens_the_customer_report()
        {
            var custom = await AddCustom();
            Open<Pages.Index>();
            // The home page also links to the visit-plan create page; the link is found by its
            // `href`.
            Assert.Contains("新增拜访计划", Cut.Find("a[href='/_Admin/WTM_VISIT_PLAN/Create']").TextContent);
            Click("快捷查询");
            // Quick lookup with no customer chosen shows the invalid-name message instead of
            // navigating.
            WaitFor("无效的客户名称");
            Choose("客户全称：", "长江建设集团");
            Click("快捷查询");
            Act(() => Assert.EndsWith("/CustomReport/Report/" + custom.ID, Services.GetRequiredService<NavigationManager>().Uri));
            // The test renders the report itself with the same id and then checks what it shows.
            Open<Pages.CustomReport>(p => p.Add(x => x.id, custom.ID.ToString()));
            // The phone number of the first seeded contact must appear once the report has loaded.
            WaitFor("13800000001");
            Assert.Contains("华中", Cut.Markup);
        }

        [Fact]
        public async Task Home_creates_a_customer()
        {
            Open<Pages.Index>();
            Click("新增客户档案");
            Fill("客户全称", "汉江实业");
            AddContact("赵总", "13900000000");
            Submit();
            Act(() => Assert.EndsWith("/_Admin/WTM_CUSTOM", Services.GetRequiredService<NavigationManager>().Uri));
            // The customer created from the home page is saved with exactly one contact.
            Assert.Equal("赵总", (await Search<WTM_CUSTOM>("WTM_CUSTOM")).Single().CustomPerson.Single().PersonName);
        }

        [Fact]
        public async Task Import_reads_enums_and_lookups()
        {
            await AddCustom();
            Open<Custom.Import>();
            // Class, area and parent unit are given by name, and the import has to resolve each of
            // them.
            Upload("c.xlsx", Xlsx(["客户全称", "客户类别", "片区", "上级单位"], ["汉江实业", "企业", "华中", "长江建设集团"]));
            Submit();
            WaitFor("成功导入 1 行数据");
            var imported = (await Search<WTM_CUSTOM_View>("WTM_CUSTOM")).Single(c => c.CustomAllName == "汉江实业");
            Assert.Equal((CustomClassEnum.Enterprise, "华中", "长江建设集团"), (imported.CustomClass.Value, imported.AreaName_view, imported.ParentName_view));
            // The seeded customer and the imported one make two.
            Assert.Equal(2, (await Search<WTM_CUSTOM>("WTM_CUSTOM")).Count);
        }
    
        [Fact]
        public async Task Customer_report_adds_up_the_received_billing_of_each_contract()
        {
            var custom = await AddCustom();
            await Add("WTM_VISIT_PLAN", new WTM_VISIT_PLAN { CustomId = custom.ID, VisitTarget = "介绍检测业务", VisitStartTime = new DateTime(2026, 3, 2) });
            var contract = await Add("WTM_CONTRACT", new WTM_CONTRACT { CustomId = custom.ID, ContractCode = "HT-01", ContractName = "检测合同", ContractAmount = 90000 });
            // Two received billings (30000 and 20000) and one not received (40000), all on one
            // contract.
            foreach (var (amount, status) in new[] { (30000m, ReceivedStatusEnum.Yes), (20000m, ReceivedStatusEnum.Yes), (40000m, ReceivedStatusEnum.No) })
            {
                await Add("WTM_BILLING_LIST", new WTM_BILLING_LIST { ContractId = contract.ID, CustomId = custom.ID, BillingAmount = amount, ReceivedStatus = status, BillingDate = new DateTime(2026, 4, 1) });
            }
            Open<Pages.CustomReport>(p => p.Add(x => x.id, custom.ID.ToString()));
            Click("拜访记录");
            Row("介绍检测业务");
            Click("合同信息");
            // Only received billing counts: 30000 + 20000 = 50000.
            Assert.Contains("50000", Row("HT-01").TextContent);
            // The contract's row shows 2, the number of received billings.
            Assert.Contains(">2<", Row("HT-01").InnerHtml);
            ClickRow("HT-01", "查看");
            // The view dialog lists all three billing rows, including the one not received.
            Act(() => Assert.Equal(3, Dialog.QuerySelectorAll("tbody tr").Length));
        }
    }
}
