/*
 * A page at the create route that binds its form to a new, empty view model. On submit it passes
 * the form reference, the add endpoint, a function returning a fixed message key, and POST to
 * PostsForm from BasePage.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.FrameworkCustomVMs;

namespace wtmProject.Shared.Pages._Admin.FrameworkCustom
{
    [Route("/_Admin/FrameworkCustom/Create")]
    public partial class Create : BasePage
    {
		private FrameworkCustomVM Model = new FrameworkCustomVM();
        private ValidateForm? vform { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

        }

        /// <summary>
        /// The EditContext argument is not read; the data sent is taken from the vform reference.
        /// </summary>
        private async Task Submit(EditContext context)
        {
            await PostsForm(vform,
                                "/api/FrameworkCustom/add",
                                s => "Sys.OprationSuccess",
                                method: HttpMethodEnum.POST);
        }

        public void OnClose()
        {
            CloseDialog();
        }

    }
}
