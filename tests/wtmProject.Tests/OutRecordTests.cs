/*
 * Tests the out-record pages: create, edit and details through the UI, plus importing an xlsx
 * after downloading the template. The customer is seeded through the API; the person and project
 * chosen in the form must already exist in the backend. The import test checks the template's
 * exact column order and that a type name in the sheet becomes the matching enum value.
 */
using Bunit;
using wtmProject.Model;
using Xunit;
using OutRecord = wtmProject.Shared.Pages._Admin.FrameworkOutRecord;

namespace wtmProject.Tests
{
    public class OutRecordTests : PageTest
    {
        [Fact]
        public async Task Create_edit_details_and_search_out_records()
        {
            await Add("FrameworkCustom", new FrameworkCustom { CustomCode = "C1", CustomName = "长江控股" });
            Open<OutRecord.Index>();
            Click("新建");
            Choose("外出人", "张三");
            Fill("城市", "武汉");
            Choose("外出类型", "出差");
            Choose("客户", "长江控股");
            Choose("项目", "工程质量服务");
            Submit();
            // The new record's row shows the chosen customer's name.
            Row("长江控股");
            ClickRow("武汉", "修改");
            Fill("城市", "宜昌", was: "武汉");
            Submit();
            ClickRow("宜昌", "详细");
            WaitForDialog("详细");
            Act(() => Assert.Contains("工程质量服务", Dialog.TextContent));
            Assert.Contains("张三", Dialog.TextContent);
        }

        [Fact]
        public async Task Import_reads_names()
        {
            Open<OutRecord.Index>();
            Click("导入");
            ClickDialog("下载模板");
            Act(() => Assert.Single(Downloads.Files));
            // The template header must match these eight columns, in this order.
            Assert.Equal(["外出人", "城市", "开始时间", "结束时间", "外出类型", "客户", "项目", "备注"], Header(Downloads.Files[0].Data));
            // The sheet leaves out the times, customer and remark, so only a subset of columns is
            // needed.
            Upload("o.xlsx", Xlsx(["外出人", "城市", "外出类型", "项目"], ["张三", "武汉", "拜访", "工程质量服务"]));
            Submit();
            WaitFor("成功导入 1 行数据");
            var saved = Assert.Single(await Search<FrameworkOutRecord>("_FrameworkOutRecord"));
            // The type name 拜访 in the sheet is expected to become `OutRecordTypeEnum.Visit`.
            Assert.Equal(OutRecordTypeEnum.Visit, saved.OutRecordType);
        }
    }
}
