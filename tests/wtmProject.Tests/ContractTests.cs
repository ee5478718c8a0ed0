/*
 * Tests the contract pages: the live gross-margin field for different project types, create with a
 * file upload and list footer totals, edit, export, delete, and xlsx import. Data is seeded
 * through the API. Some projects the tests pick, such as 工程质量服务 and 水运试验检测公路试验检测, are never added
 * here, so they must already exist in the backend's data.
 */
using Bunit;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using Xunit;
using Contract = wtmProject.Shared.Pages._Admin.WTM_CONTRACT;

namespace wtmProject.Tests
{
    public class ContractTests : PageTest
    {
        /// <summary>毛利率：工程质量服务按 (总额-成本)/总额，水运试验检测按扣除第三方成本（含税）后计，其余按不含税总额计</summary>
        [Theory]
        [InlineData("工程质量服务", "100000", "30000", "", "70.0%")]
        [InlineData("水运试验检测公路试验检测", "100000", "30000", "10000", "66.4%")]
        [InlineData("智慧交通", "106000", "30000", "", "70.0%")]
        [InlineData("工程质量服务", "0", "30000", "", "0.00%")]
        [InlineData("工程质量服务", "100000", "-", "", "100%")]
        [InlineData("水运试验检测公路试验检测", "10600", "3000", "10000", "0.00%")]
        public async Task Create_computes_the_gross_margin_of_the_chosen_project(string project, string amount, string cost, string dsf, string margin)
        {
            // `ProjectCode` "P3" is the only project this test adds; the other projects it chooses
            // come from the backend.
            await Add("WTM_PROJECT", new WTM_PROJECT { ProjectCode = "P3", ProjectName = "智慧交通" });
            Open<Contract.Create>();
            Choose("项目", project);
            // The third-party cost is typed before the amount and cost, so every case starts from
            // the same field state; an empty string leaves the field blank.
            Type("第三方成本", dsf);
            Type("合同金额", amount);
            Type("成本金额", cost);
            Act(() => Assert.Equal(margin, Value("毛利率")));
        }

        [Fact]
        public async Task Index_creates_a_contract_with_a_file_and_sums_the_list()
        {
            var custom = await AddCustom();
            await Add("WTM_CONTRACT", new WTM_CONTRACT { CustomId = custom.ID, ContractCode = "HT-00", ContractName = "旧合同", ContractAmount = 5300 });
            Open<Contract.Index>();
            Click("新建");
            Choose("客户", "长江建设集团");
            Act(() => Assert.Equal("企业", Value("客户类别")));
            Choose("客户", "请选择");
            Act(() => Assert.NotEqual("企业", Value("客户类别")));
            Choose("客户", "长江建设集团");
            Choose("项目", "工程质量服务");
            Fill("合同名称", "检测合同");
            Fill("合同编号", "HT-01");
            Type("合同金额", "100700");
            // The first upload is made to fail so the page shows the server error; the second
            // upload, with failing cleared, must then succeed in the same dialog.
            Failing = ["/api/_file/Upload"];
            Upload("合同扫描件.pdf", [1, 2, 3]);
            WaitFor("Internal Server Error");
            Failing = [];
            Upload("合同扫描件.pdf", [1, 2, 3]);
            Act(() => Assert.Contains("合同扫描件.pdf", Dialog.TextContent));
            Submit();
            Row("检测合同", with: "华中");
            // The footer total in the first expected cell is 5300 from the seeded contract plus
            // the new 100700, which is 106000. The first two footer cells are skipped.
            Act(() => Assert.Equal(["106000", "100000"], Cut.FindAll("tfoot td div").Skip(2).Select(d => d.TextContent)));
            ClickRow("检测合同", "详细");
            WaitForDialog("详细");
            Act(() => Assert.Contains("合同扫描件.pdf", Dialog.TextContent));
            // Clicking the attachment link in the details dialog sends the file through
            // `Downloads`, which lets its bytes be compared with the ones uploaded.
            Do(() => Dialog.QuerySelectorAll("a").First(a => a.TextContent == "合同扫描件.pdf"), e => e.Click());
            Act(() => Assert.Equal("合同扫描件.pdf", Assert.Single(Downloads.Files).Name));
            Assert.Equal([1, 2, 3], Downloads.Files[0].Data);
        }

        /// <summary>水运试验检测的合同金额恰为第三方成本含税额时没有毛利率可算</summary>
        [Fact]
        public async Task Edit_shows_no_margin_while_the_amount_equals_the_taxed_third_party_cost()
        {
            // `Single` requires the backend to hold exactly one project with this name.
            var project = (await Search<WTM_PROJECT>("WTM_PROJECT")).Single(p => p.ProjectName == "水运试验检测公路试验检测");
            await Add("WTM_CONTRACT", new WTM_CONTRACT { ContractCode = "HT-01", ContractName = "检测合同", ProjectId = project.ID, ContractAmount = 20000, CostAmount = 3000, DsfCostAmount = 10000 });
            Open<Contract.Index>();
            ClickRow("检测合同", "修改");
            Act(() => Assert.Equal("20000", Value("合同金额")));
            Type("合同金额", "10600");
            // 10600 is 10000 third-party cost with tax, which leaves nothing to take a margin
            // from.
            Act(() => Assert.Equal("0.00%", Value("毛利率")));
            Choose("项目", "工程质量服务");
            // With the other project type the third-party cost no longer counts: (10600 − 3000) /
            // 10600 gives 71.7%.
            Act(() => Assert.Equal("71.7%", Value("毛利率")));
            Choose("项目", "水运试验检测公路试验检测");
            // Switching back has to bring the margin back to 0.00%, so the formula follows the
            // chosen project both ways.
            Act(() => Assert.Equal("0.00%", Value("毛利率")));
        }

        [Fact]
        public async Task Index_edits_exports_and_deletes_contracts()
        {
            var custom = await AddCustom();
            await Add("WTM_CONTRACT", new WTM_CONTRACT { CustomId = custom.ID, ContractCode = "HT-01", ContractName = "检测合同", ContractAmount = 1000, SignDate = new DateTime(2026, 3, 5, 14, 30, 0) });
            Open<Contract.Index>();
            ClickRow("检测合同", "修改");
            Fill("合同名称", "检测合同二期", was: "检测合同");
            Submit();
            ClickRow("检测合同二期", "详细");
            WaitForDialog("详细");
            Act(() => Assert.Contains(">长江建设集团<", Dialog.InnerHtml));
            // The sign time includes 14:30, but the details dialog is expected to show the date
            // alone.
            Assert.Contains(">2026-03-05<", Dialog.InnerHtml);
            Click("导出");
            Act(() => Assert.Single(Downloads.Files));
            Assert.Equal("长江建设集团", Rows(Downloads.Files[0].Data).Single()["客户名称"]);
            ClickRow("检测合同二期", "删除");
            // `WaitForNo` passes once no row contains the name any more.
            WaitForNo("检测合同二期");
        }

        [Fact]
        public async Task Import_adds_contracts()
        {
            await AddCustom();
            Open<Contract.Import>();
            // The template download goes through `Downloads` like any other file, so its header
            // row can be read back with `Header`.
            ClickDialog("下载模板");
            Act(() => Assert.Single(Downloads.Files));
            Assert.Contains("合同编号", Header(Downloads.Files[0].Data));
            Upload("c.xlsx", Xlsx(["合同编号", "合同名称", "客户", "项目", "合同金额"], ["HT-01", "检测合同", "长江建设集团", "工程质量服务", "12000"]));
            Submit();
            // The success message includes the count of imported rows.
            WaitFor("成功导入 1 行数据");
            var contract = (await Search<WTM_CONTRACT_View>("WTM_CONTRACT")).Single();
            // Customer and project are given by name in the sheet and are expected to resolve to
            // the seeded records.
            Assert.Equal(("长江建设集团", "工程质量服务", 12000m), (contract.CustomAllName_view, contract.ProjectName_view, contract.ContractAmount.Value));
        }
    }
}
