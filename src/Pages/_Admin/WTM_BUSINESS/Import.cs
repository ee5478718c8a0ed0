/*
 * Routes /_Admin/WTM_BUSINESS/Import to the shared ImportPage, which sends its requests under
 * /api/WTM_BUSINESS.
 */
using Microsoft.AspNetCore.Components;
using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_BUSINESS
{
    [Route("/_Admin/WTM_BUSINESS/Import")]
    public class Import : ImportPage<WTM_BUSINESSImportVM>
    {
        public Import()
        {
            ApiUrl = "/api/WTM_BUSINESS";
        }
    }
}
