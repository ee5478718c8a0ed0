/*
 * Routed import page for areas, built on ImportPage with WTM_AREAImportVM and pointed at the area
 * API base address.
 */
using Microsoft.AspNetCore.Components;
using wtmProject.ViewModel._Admin.WTM_AREAVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_AREA
{
    [Route("/_Admin/WTM_AREA/Import")]
    public class Import : ImportPage<WTM_AREAImportVM>
    {
        public Import()
        {
            ApiUrl = "/api/WTM_AREA";
        }
    }
}
