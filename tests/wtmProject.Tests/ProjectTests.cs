/*
 * Drives the project admin page end to end through the PageTest helpers. It waits for an existing
 * project row, creates a project, renames it, checks its number in the details dialog and then
 * deletes it.
 */
using Bunit;
using wtmProject.Model;
using Xunit;
using Project = wtmProject.Shared.Pages._Admin.WTM_PROJECT;

namespace wtmProject.Tests
{
    public class ProjectTests : PageTest
    {
        [Fact]
        public void Create_edit_details_and_delete_a_project()
        {
            Open<Project.Index>();
            // Requires a project row that exists before anything is created, so the list has
            // rendered before the create button is clicked.
            Row("工程质量服务");
            Click("新建");
            Fill("项目编号", "P3");
            Fill("项目名称", "智慧交通");
            Submit();
            ClickRow("智慧交通", "修改");
            Fill("项目名称", "智慧城市", was: "智慧交通");
            Submit();
            ClickRow("智慧城市", "详细");
            WaitForDialog("详细");
            Act(() => Assert.Contains("P3", Dialog.TextContent));
            ClickRow("智慧城市", "删除");
            WaitForNo("智慧城市");
        }
    }
}
