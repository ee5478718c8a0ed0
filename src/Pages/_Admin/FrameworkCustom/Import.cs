/*
 * Routes /_Admin/FrameworkCustom/Import to the shared ImportPage, which sends its requests under
 * /api/FrameworkCustom.
 */
using Microsoft.AspNetCore.Components;
using wtmProject.ViewModel._Admin.FrameworkCustomVMs;

namespace wtmProject.Shared.Pages._Admin.FrameworkCustom
{
    [Route("/_Admin/FrameworkCustom/Import")]
    public class Import : ImportPage<FrameworkCustomImportVM>
    {
        public Import()
        {
            ApiUrl = "/api/FrameworkCustom";
        }
    }
}
