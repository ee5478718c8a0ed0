/*
 * A page with no submit action that, on initialisation, fetches the record for the route id from
 * the API into its model for display, and closes its dialog through CloseDialog.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.FrameworkCustomVMs;

namespace wtmProject.Shared.Pages._Admin.FrameworkCustom
{
    [Route("/_Admin/FrameworkCustom/Details/{id}")]
    public partial class Details : BasePage
    {
        [Parameter]
        public string id { get; set; }

        private FrameworkCustomVM Model = new();
        private ValidateForm? vform { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var ret = await WtmBlazor.Api.CallAPI<FrameworkCustomVM>("/api/FrameworkCustom/" + id);
            // If the response carries no data, the empty model created with the page is kept, so
            // the markup still has an object to bind to.
            Model = ret.Data ?? Model;
        }

        public void OnClose()
        {
            CloseDialog();
        }

    }
}
