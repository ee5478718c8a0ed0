using Bunit;
using wtmProject.Model;
using Xunit;
using Area = wtmProject.Shared.Pages._Admin.WTM_AREA;

namespace wtmProject.Tests
{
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
