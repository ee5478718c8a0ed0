/*
 * Routes /_Admin/WTM_CUSTOM/Import to the shared ImportPage, which sends requests under
 * /api/WTM_CUSTOM.
 */
using Microsoft.AspNetCore.Components;
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_CUSTOM
{
    [Route("/_Admin/WTM_CUSTOM/Import")]
    public class Import : ImportPage<WTM_CUSTOMImportVM>
    {
        public Import()
        {
            ApiUrl = "/api/WTM_CUSTOM";
        }
    }
}
