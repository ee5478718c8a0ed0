/*
 * Drives the area pages through bUnit and the backend API. Each test seeds data or types it in,
 * then clicks by visible label. It checks the rendered table and also what the backend or the
 * downloaded Excel holds, so a page that only looks right still fails. The helpers such as Add,
 * Fill, Click and Rows come from PageTest.
 */
using Bunit;
using wtmProject.Model;
using Xunit;
using Area = wtmProject.Shared.Pages._Admin.WTM_AREA;

namespace wtmProject.Tests
{
    public class AreaTests : PageTest
    {
        [Fact]
        public async Task Index_searches_deletes_and_exports()
        {
            await Add("WTM_AREA", new WTM_AREA { AreaCode = "A1", AreaName = "华东" });
            await Add("WTM_AREA", new WTM_AREA { AreaCode = "A2", AreaName = "华南" });
            await Add("WTM_AREA", new WTM_AREA { AreaCode = "B1", AreaName = "西北" });
            Open<Area.Index>();
            WaitFor("西北");
            // The code filter "A" matches A1 and A2 but not B1, so 西北 drops out of the table while
            // it stays stored.
            Fill("片区编号", "A");
            Click("搜索");
            WaitForNo("西北");
            // With nothing checked, the export follows the current search, so the file holds only
            // the two A rows.
            Click("导出");
            Act(() => Assert.Single(Downloads.Files));
            Assert.Equal(["华东", "华南"], Rows(Downloads.Files[0].Data).Select(r => r["片区名称"]));
            // Once a row is checked, export and batch delete act on the checked row alone, so the
            // second file holds just 华南.
            Check("华南");
            Click("导出");
            Act(() => Assert.Equal(2, Downloads.Files.Count));
            Assert.Equal(["华南"], Rows(Downloads.Files[1].Data).Select(r => r["片区名称"]));
            Click("批量删除");
            WaitForNo("华南");
            ClickRow("华东", "删除");
            WaitForNo("华东");
            // 西北 was only hidden by the search, so it is the one record left in the backend.
            Assert.Single(await Get<List<object>>("/api/WTM_AREA/GetWTM_AREAs"));
        }
    
        [Fact]
        public async Task Create_edit_and_details_through_the_dialogs()
        {
            Open<Area.Index>();
            Click("新建");
            Fill("片区编号", "A1");
            Fill("片区名称", "华东");
            Submit();
            WaitFor("华东");
            ClickRow("华东", "修改");
            Fill("片区名称", "华东区", was: "华东");
            Submit();
            WaitFor("华东区");
            ClickRow("华东区", "详细");
            WaitForDialog("详细");
            Act(() => Assert.Contains("华东区", Dialog.TextContent));
            // A single record proves the edit updated the row instead of adding a second one.
            Assert.Single(await Get<object[]>("/api/WTM_AREA/GetWTM_AREAs"));
        }

        [Fact]
        public void Create_shows_the_field_error_of_a_400()
        {
            // The second create reuses code A1, so the save is rejected. The first input of the
            // form must then be marked invalid instead of showing success.
            Open<Area.Create>();
            Fill("片区编号", "A1");
            Submit();
            WaitFor("操作成功");
            Open<Area.Create>();
            Fill("片区编号", "A1");
            Submit();
            Act(() => Assert.Contains("is-invalid", Cut.Find("input").ClassName));
        }

        [Fact]
        public async Task Import_saves_nothing_while_a_row_is_bad_and_every_row_once_corrected()
        {
            Open<Area.Index>();
            Click("导入");
            ClickDialog("下载模板");
            Act(() => Assert.Single(Downloads.Files));
            Assert.Equal(["片区编号", "片区名称"], Header(Downloads.Files[0].Data));
            // A1 appears twice, so the second data row fails. It is sheet row 3 because the header
            // takes row 1.
            Upload("a.xlsx", Xlsx(["片区编号", "片区名称"], ["A1", "华东"], ["A1", "华南"]));
            Submit();
            WaitForErrorFile();
            ClickDialog("下载");
            Act(() => Assert.Equal(2, Downloads.Files.Count));
            Assert.Equal("第3行：片区编号已存在", Rows(Downloads.Files[1].Data).Single()["错误"]);
            // One bad row blocks the whole file, so neither row is stored.
            Assert.Empty(await Search<WTM_AREA>("WTM_AREA"));
            Upload("a.xlsx", Xlsx(["片区编号", "片区名称"], ["A1", "华东"], ["A2", "华南"]));
            Submit();
            // With unique codes both rows are saved and shown in the table.
            Row("华东");
            Row("华南");
        }
    }
}
