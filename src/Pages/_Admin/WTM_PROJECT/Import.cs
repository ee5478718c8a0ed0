/*
 * Routes /_Admin/WTM_PROJECT/Import to the shared ImportPage, which sends its requests under
 * /api/WTM_PROJECT.
 */
using Microsoft.AspNetCore.Components;
using wtmProject.ViewModel._Admin.WTM_PROJECTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_PROJECT
{
    [Route("/_Admin/WTM_PROJECT/Import")]
    public class Import : ImportPage<WTM_PROJECTImportVM>
    {
        public Import()
        {
            ApiUrl = "/api/WTM_PROJECT";
        }
    }
}
