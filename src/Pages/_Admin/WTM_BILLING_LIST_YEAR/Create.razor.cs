/*
 * Page for creating a billing year record at the route above. It starts with an empty view model
 * bound to the form. Submit sends the form to the add endpoint with POST, and OnClose dismisses
 * the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.ViewModel;
using wtmProject.ViewModel._Admin.WTM_BILLING_LIST_YEARVMs;
using BootstrapBlazor.Components;

namespace wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST_YEAR
{
    [Route("/_Admin/WTM_BILLING_LIST_YEAR/Create")]
    public partial class Create : BasePage
    {
        /// <summary>
        /// Starts as a new, empty instance so the form always has an object to bind; this page
        /// never loads existing data.
        /// </summary>
        private WTM_BILLING_LIST_YEARVM Model = new WTM_BILLING_LIST_YEARVM();
        private ValidateForm vform { get; set; }
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }
        private async Task Submit(EditContext context)
        {
            // The lambda ignores its argument and always returns the same success message key.
            await PostsForm(vform, "/api/WTM_BILLING_LIST_YEAR/add", (x) => "Sys.OprationSuccess", null, HttpMethodEnum.POST);
        }
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }
    }
}
