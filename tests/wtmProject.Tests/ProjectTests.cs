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
            Row("工程质量服务");
            Click("新建");
            Fill("项目编号", "P3");
            Fill("项目名称", "智慧交通");
            Submit();
            Click("修改", Row("智慧交通"));
            Fill("项目名称", "智慧城市", was: "智慧交通");
            Submit();
            Click("详细", Row("智慧城市"));
            Cut.WaitForAssertion(() => Assert.Contains("P3", Dialog.TextContent));
            Click("删除", Row("智慧城市"));
            WaitForNo("智慧城市");
        }
    }
}
