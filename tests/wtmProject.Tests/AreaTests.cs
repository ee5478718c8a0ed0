using Bunit;
using wtmProject.Model;
using Xunit;
using Area = wtmProject.Shared.Pages._Admin.WTM_AREA;

namespace wtmProject.Tests
{
    public class AreaTests : PageTest
    {
        [Fact]
        public async Task Index_lists_the_stored_areas()
        {
            await Post<WTM_AREA>("/api/WTM_AREA/add", new { Entity = new WTM_AREA { AreaCode = "A1", AreaName = "华东" } });
            var cut = RenderPage<Area.Index>();
            cut.WaitForAssertion(() => Assert.Contains("华东", cut.Markup), TimeSpan.FromSeconds(5));
        }
    }
}
