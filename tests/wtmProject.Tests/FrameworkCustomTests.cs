/*
 * Runs create, edit, details and delete for a record in the `FrameworkCustom` pages, entirely
 * through the UI. The `was` argument to `Fill` waits until the edit dialog has loaded the old
 * name, and `WaitForNo` confirms that the deleted row has left the list.
 */
using Bunit;
using Xunit;
using Custom = wtmProject.Shared.Pages._Admin.FrameworkCustom;

namespace wtmProject.Tests
{
    public class FrameworkCustomTests : PageTest
    {
        [Fact]
        public void Create_edit_details_and_delete_a_custom()
        {
            Open<Custom.Index>();
            Click("新建");
            Fill("客户编号", "C1");
            Fill("客户名称", "长江集团");
            Submit();
            ClickRow("长江集团", "修改");
            Fill("客户名称", "长江控股", was: "长江集团");
            Submit();
            ClickRow("长江控股", "详细");
            WaitForDialog("详细");
            Act(() => Assert.Contains("C1", Dialog.TextContent));
            ClickRow("长江控股", "删除");
            WaitForNo("长江控股");
        }
    }
}
