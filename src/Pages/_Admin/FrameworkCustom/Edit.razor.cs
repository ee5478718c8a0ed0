/*
 * Loads the record for the route id into the view model before running the base initialisation. On
 * submit it passes the bound form to PostsForm with PUT and the edit endpoint.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.FrameworkCustomVMs;

namespace wtmProject.Shared.Pages._Admin.FrameworkCustom
{
    [Route("/_Admin/FrameworkCustom/Edit/{id}")]
    public partial class Edit : BasePage
    {
		private FrameworkCustomVM Model = new();
        private ValidateForm? vform { get; set; }

		[Parameter]
        public string id { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var ret = await WtmBlazor.Api.CallAPI<FrameworkCustomVM>("/api/FrameworkCustom/" + id);
            // When the response has no data, the empty model is kept, so the form shows blank
            // fields instead of binding to null.
            Model = ret.Data ?? Model;
            await base.OnInitializedAsync();

        }

        private async Task Submit(EditContext context)
        {
            // Matches Create's submit except for the edit endpoint and PUT. The EditContext
            // argument is not read here either.
            await PostsForm(vform,
                                "/api/FrameworkCustom/edit",
                                s => "Sys.OprationSuccess",
                                method: HttpMethodEnum.PUT);
        }

        public void OnClose()
        {
            CloseDialog();
        }

    }
}
