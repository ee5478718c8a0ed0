/*
 * Tests the visit plan pages: the multi-row create grid, the list with its dialog, the calendar
 * report and spreadsheet import. AddCustoms seeds two customers that share one area, each with a
 * contact, and every test starts by calling it. ChooseNth clicks menu items in dropdowns by
 * position, and SetRange pushes a value straight into a date range component. AddPlan combines
 * them to fill and add one grid row. Failing, inherited from PageTest, lists API paths whose calls
 * the test expects to fail, which lets the save path be tested when only part of it succeeds.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using BootstrapBlazor.Components;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;
using Xunit;
using Plan = wtmProject.Shared.Pages._Admin.WTM_VISIT_PLAN;

namespace wtmProject.Tests
{
    public class VisitPlanTests : PageTest
    {
        /// <summary>客户长江建设集团（王经理）和汉江实业（赵总）</summary>
        private async Task AddCustoms()
        {
            var custom = await AddCustom();
            // Reuses the first customer's area so both customers sit under the same area, and
            // gives the second customer one contact person.
            await Add("WTM_CUSTOM", new WTM_CUSTOM { CustomAllName = "汉江实业", CustomCity = "襄阳", AreaId = custom.AreaId, CustomPerson = [new() { PersonName = "赵总" }] });
        }

        /// <summary>在下拉框（或多选框）里选一项，框按页面（或 scope）中的顺序找</summary>
        private void ChooseNth(int index, string item, Func<IElement> scope = null) => Do(() =>
            ((scope?.Invoke().QuerySelectorAll(".dropdown") ?? Cut.FindAll(".dropdown")).Where(d => d.QuerySelector(".dropdown-menu") != null).ElementAt(index))
                .QuerySelectorAll(".dropdown-item").First(i => i.TextContent.Trim() == item), e => e.Click());

        /// <summary>在最后一个日期区间框里选定日期</summary>
        private void SetRange(DateTime start, DateTime end)
        {
            // The end is moved to the last second of its day, so a one-day range on day D runs
            // from D 00:00 to D 23:59:59 when the start is midnight.
            var value = new DateTimeRangeValue { Start = start, End = end.AddDays(1).AddSeconds(-1) };
            // Runs on the renderer's dispatcher and blocks until both callbacks finish, so the
            // next helper sees the updated component.
            Cut.InvokeAsync(async () =>
            {
                var range = Cut.FindComponents<DateTimeRange>().Last();
                await range.Instance.ValueChanged.InvokeAsync(value);
                // The component's own handler runs only when it is set; otherwise a completed task
                // is awaited.
                await (range.Instance.OnValueChanged?.Invoke(value) ?? Task.CompletedTask);
            }).Wait();
        }

        /// <summary>在表格的最后一行填一条计划并添加</summary>
        private void AddPlan(string user, string custom, string person, DateTime day, string visitor)
        {
            // Every step is scoped to the grid's last row; its first button is clicked before the
            // dropdowns in that row are filled.
            Do(() => Rows().Last().QuerySelector("button"), e => e.Click());
            ChooseNth(0, user, () => Rows().Last());
            ChooseNth(1, custom, () => Rows().Last());
            ChooseNth(2, person, () => Rows().Last());
            SetRange(day, day);
            ChooseNth(3, visitor, () => Rows().Last());
            ClickRow("", "添加");
            // Waits for the added row, which shows the customer and contact joined by a dash.
            Row(custom + " - " + person);
        }

        /// <summary>没存上的行留在表格里，存上的行移走，再保存时不会重复</summary>
        [Fact]
        public async Task Create_grid_keeps_the_rows_it_could_not_save_and_saves_each_row_once()
        {
            await AddCustoms();
            // Both the area lookup and the add call fail, so the first save reports a server
            // error.
            Failing = ["/api/WTM_VISIT_PLAN/GetCustomArea", "/api/WTM_VISIT_PLAN/add"];
            Open<Plan.Create>();
            AddPlan("张三", "长江建设集团", "王经理", DateTime.Today, "李四");
            Click("保存");
            WaitFor("Internal Server Error");
            Assert.DoesNotContain("操作成功", Cut.Markup);
            // The unsaved row stays in the grid for another attempt.
            Row("长江建设集团 - 王经理");
            Failing = [];
            // With the failures cleared, saving again stores the row and removes it from the grid.
            Click("保存");
            WaitForNo("长江建设集团 - 王经理");
            AddPlan("李四", "汉江实业", "赵总", DateTime.Today, "张三");
            Click("保存");
            WaitForNo("汉江实业 - 赵总");
            // Exactly two stored plans, one per customer, show that the first row was not saved a
            // second time by the later save.
            Assert.Equal(["长江建设集团", "汉江实业"], (await Search<WTM_VISIT_PLAN_View>("WTM_VISIT_PLAN")).Select(p => p.CustomAllName_view));
        }

        [Fact]
        public async Task Create_grid_saves_two_plans_that_show_in_the_list_and_the_calendar()
        {
            await AddCustoms();
            var today = DateTime.Today;
            Open<Plan.Create>();
            AddPlan("张三", "长江建设集团", "王经理", today, "李四");
            AddPlan("李四", "汉江实业", "赵总", today.AddDays(2), "张三");
            Click("保存");
            WaitFor("操作成功");
            var plans = await Search<WTM_VISIT_PLAN_View>("WTM_VISIT_PLAN");
            // The visitor of each stored plan is the one chosen in the last dropdown of its row.
            Assert.Equal(["李四", "张三"], plans.Select(p => p.VisitPersons));
            Open<Plan.Index>();
            Row("长江建设集团", with: "王经理");
            Row("汉江实业", with: "赵总");
            Open<Plan.Report>();
            // Picks the calendar cell for today's day number and skips a previous-month cell
            // marked prev that shows the same number.
            Act(() => Assert.Contains("长江建设集团", Cut.FindAll("td").Single(td => td.QuerySelector(".calendar-day")?.TextContent == today.Day.ToString() && !td.ClassList.Contains("prev")).TextContent));
        }

        [Fact]
        public async Task Index_creates_edits_shows_and_deletes_a_plan()
        {
            await AddCustoms();
            Open<Plan.Index>();
            Click("新建");
            Choose("客户", "长江建设集团");
            // Dropdown positions are counted inside the dialog: 1 is the contact and 2 the
            // visitor, while the customer and the market owner are chosen by label.
            ChooseNth(1, "王经理", () => Dialog);
            SetRange(new DateTime(2026, 3, 2), new DateTime(2026, 3, 3));
            ChooseNth(2, "李四", () => Dialog);
            Choose("市场负责人", "张三");
            Do(() => Dialog.QuerySelector("textarea"), e => e.Change("介绍检测业务"));
            Submit();
            ClickRow("长江建设集团", "修改");
            // The textarea text is read from its value attribute or, when that is absent, from its
            // content.
            Act(() => Assert.Equal("介绍检测业务", Dialog.QuerySelector("textarea").GetAttribute("value") ?? Dialog.QuerySelector("textarea").TextContent));
            // The second select input shows the saved contact.
            Assert.Equal("王经理", Dialog.QuerySelectorAll("input.form-select")[1].GetAttribute("value"));
            Do(() => Dialog.QuerySelector("textarea"), e => e.Change("签订意向"));
            Submit();
            Do(() => Rows().Last().QuerySelector(".text-primary"), e => e.Click());
            WaitForDialog("详细");
            Act(() => Assert.Contains("签订意向", Dialog.InnerHtml));
            // The range is shown by date only, with start and end joined by a dash, even though
            // the stored end is the last second of its day.
            Assert.Contains("2026-03-02-2026-03-03", Dialog.InnerHtml);
            Assert.Contains("王经理", Dialog.TextContent);
            Assert.Contains("李四", Dialog.TextContent);
            // The details dialog offers no file input.
            Assert.Empty(Dialog.QuerySelectorAll("input[type=file]"));
            ClickRow("长江建设集团", "删除");
            WaitForNo("长江建设集团");
        }

        [Fact]
        public async Task Import_adds_plans()
        {
            await AddCustoms();
            Open<Plan.Import>();
            ClickDialog("下载模板");
            // Exactly one file is downloaded, and its header row includes the visit target column.
            Act(() => Assert.Single(Downloads.Files));
            Assert.Contains("拜访对象", Header(Downloads.Files[0].Data));
            Upload("p.xlsx", Xlsx(["客户", "拜访对象", "拜访开始时间", "拜访目的"], ["汉江实业", "赵总", "2026-05-06", "回访"]));
            Submit();
            WaitFor("成功导入 1 行数据");
            var plan = (await Search<WTM_VISIT_PLAN_View>("WTM_VISIT_PLAN")).Single();
            // A start time given as a date only is stored as midnight of that day.
            Assert.Equal(("汉江实业", "赵总", new DateTime(2026, 5, 6)), (plan.CustomAllName_view, plan.PersonName_view, plan.VisitStartTime));
        }
    }
}
