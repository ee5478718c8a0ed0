/*
 * Exercises the billing reports and yearly targets. Invoices are seeded in yuan, while the pages
 * and APIs report in units of ten thousand. AddBilling stores four invoices for two projects
 * across this year and last. Each report test calls it first, then reads chart tables, summary
 * text or JSON from the report endpoints. The yearly target test creates, edits, shows, deletes
 * and imports on its own data. Every asserted figure follows from the seeded sums, so changing an
 * amount or month in AddBilling means recomputing them.
 */
using System.Net.Http.Json;
using Bunit;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;
using WtmBlazorUtils;
using Xunit;
using Billing = wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST;
using Year = wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST_YEAR;

namespace wtmProject.Tests
{
    public class ReportTests : PageTest
    {
        /// <summary>
        /// Read once for the class, and every seeded date and expected year label is derived from
        /// it, so the tests do not depend on a fixed calendar year.
        /// </summary>
        private static readonly int ThisYear = DateTime.Today.Year;

        /// <summary>两个项目在今年和去年的开票（元）</summary>
        private async Task AddBilling()
        {
            // The tuples below pick projects by index 0 and 1 in the order this search returns
            // them, so at least two projects must already exist.
            var projects = await Search<WTM_PROJECT>("WTM_PROJECT");
            foreach (var (year, month, project, amount) in new[] { (ThisYear, 1, 0, 120000m), (ThisYear, 5, 1, 30000m), (ThisYear, 5, 0, 50000m), (ThisYear - 1, 11, 1, 80000m) })
            {
                // Day 10 keeps each invoice inside its month. This year totals 120000 + 30000 +
                // 50000 = 200000, i.e. 20 in the ten-thousand unit, and last year totals 80000,
                // i.e. 8.
                await Add("WTM_BILLING_LIST", new WTM_BILLING_LIST { BillingDate = new DateTime(year, month, 10), ProjectId = projects[project].ID, BillingAmount = amount });
            }
        }

        [Fact]
        public async Task Yearly_targets_are_created_edited_shown_deleted_and_imported()
        {
            Open<Year.Index>();
            Click("新建");
            Fill("年份", ThisYear.ToString());
            Fill("目标金额(万元)", "40");
            Submit();
            ClickRow(ThisYear.ToString(), "修改");
            Fill("目标金额(万元)", "50", was: "40");
            Submit();
            ClickRow(ThisYear.ToString(), "详细");
            WaitForDialog("详细");
            Act(() => Assert.Contains("50", Dialog.TextContent));
            ClickRow(ThisYear.ToString(), "删除");
            WaitForNo(ThisYear.ToString());
            Click("导入");
            // The imported row has a fixed year with target 30, and the list is only checked for
            // that year's text.
            Upload("y.xlsx", Xlsx(["年份", "目标金额(万元)"], ["2024", "30"]));
            Submit();
            Row("2024");
        }

        [Fact]
        public async Task CircleReport_shows_the_chosen_year_against_its_target()
        {
            await AddBilling();
            await Add("WTM_BILLING_LIST_YEAR", new WTM_BILLING_LIST_YEAR { YEAR = ThisYear.ToString(), TargetAmount = 40 });
            await Add("WTM_BILLING_LIST_YEAR", new WTM_BILLING_LIST_YEAR { YEAR = (ThisYear - 1).ToString(), TargetAmount = 16 });
            Open<Billing.CircleReport>();
            // The total of 20 from AddBilling is shown against the seeded target of 40, so the
            // next line expects 20 / 40 = 50%.
            WaitFor("开票金额(万元):20 | 目标金额(万元):40");
            // Line breaks and spaces are stripped so the percentage matches however the markup is
            // formatted.
            Assert.Contains(">50%<", Cut.Markup.Replace("\r\n", "").Replace(" ", ""));
            // The first chart gives per-month amounts: January is 12 (120000), February to April
            // are 0, and May is 8 (30000 + 50000).
            Act(() => Assert.Equal(["12", "0", "0", "0", "8"], Cut.FindAll(".chart-standin").First().QuerySelectorAll("tbody td div:first-child").Take(5).Select(d => d.TextContent)));
            // The last chart splits the year by project: 3 for the project with the single 30000
            // invoice, and 17 for 120000 + 50000.
            Act(() => Assert.Equal(["3", "17"], Cut.FindAll(".chart-standin").Last().QuerySelectorAll("tbody td div:first-child").Select(d => d.TextContent)));
            Choose("年份", (ThisYear - 1).ToString());
            Click("搜索");
            // Last year has only the 80000 invoice, so it shows 8 against its target of 16, with a
            // single project entry.
            WaitFor("开票金额(万元):8 | 目标金额(万元):16");
            Act(() => Assert.Equal(["8"], Cut.FindAll(".chart-standin").Last().QuerySelectorAll("tbody td div:first-child").Select(d => d.TextContent)));
        }

        [Fact]
        public async Task BarReport_compares_quarters_and_refuses_more_than_three_years()
        {
            await AddBilling();
            Open<Billing.BarReport>();
            Act(() => Assert.Equal(3, Cut.FindAll(".chart-standin tbody tr").Count));
            // The first input is used as the start year.
            Do(() => Cut.FindAll("input").First(), e => e.Change((ThisYear - 1).ToString()));
            Click("搜索");
            Act(() => Assert.Equal([$"{ThisYear - 1}年", $"{ThisYear}年"], Cut.FindAll(".chart-standin tbody th").Select(t => t.TextContent)));
            // Each year gives four quarters in header order. Last year's November invoice of 80000
            // lands in Q4 as 8. This year gives Q1 12, Q2 8 from May, and Q3 and Q4 0.
            Assert.Equal(["0", "0", "0", "8", "12", "8", "0", "0"], Cut.FindAll(".chart-standin tbody td div:first-child").Select(d => d.TextContent));
            // Starting three years back covers four calendar years up to this year, which the page
            // rejects with a message.
            Do(() => Cut.FindAll("input").First(), e => e.Change((ThisYear - 3).ToString()));
            Click("搜索");
            WaitFor("只能查近3年内的数据，请修改起始年份");
        }

        /// <summary>统计：年份 id 为空时为今年；没有目标的年份完成度为 0；季度按 NUM 排序</summary>
        [Fact]
        public async Task Chart_computations_for_an_empty_year_a_year_without_target_and_the_quarter_order()
        {
            await AddBilling();
            // An empty name selects this year. With no target row stored, the summary is 20 with
            // both target and rate at 0.
            var circle = await Get<WTM_BILLING_LIST_CIRCLE>("/api/WTM_BILLING_LIST/GetCircleReport?name=");
            Assert.Equal((ThisYear.ToString(), 20m, 0m, 0), (circle.Year, circle.BillingAmount, circle.TargetAmount, circle.Rate));
            var months = await Get<List<WTM_BILLING_LIST_BAR>>("/api/WTM_BILLING_LIST/GetBarReport?name=");
            // Twelve monthly entries come back even for months without billing, and January and
            // May carry 12 and 8.
            Assert.Equal((12, 12m, 8m), (months.Count, months.Single(m => m.Month == 1).BillingAmount, months.Single(m => m.MonthStr == "5月").BillingAmount));
            var quarters = await Get<List<WTM_BILLING_LIST_BAR_COMPARE>>($"/api/WTM_BILLING_LIST/GetBarReportCompareNew?startYear={ThisYear - 1}&endYear={ThisYear}");
            // Entries are sorted by quarter number within each year, so two years give 1 to 4
            // twice, with the names in quarter order.
            Assert.Equal([1, 2, 3, 4, 1, 2, 3, 4], quarters.Select(q => q.NUM));
            Assert.Equal(["第一季度", "第二季度", "第三季度", "第四季度"], quarters.Take(4).Select(q => q.Quarter));
        }
    }
}
