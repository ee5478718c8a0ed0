/*
 * Edit page for one billing year record. On initialization it fetches the record by the id route
 * parameter into Model, then Submit sends the form to the edit endpoint with PUT. The load has to
 * finish before a submit makes sense, because Submit sends whatever the form holds.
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
    [Route("/_Admin/WTM_BILLING_LIST_YEAR/Edit/{id}")]
    public partial class Edit : BasePage
    {
        private WTM_BILLING_LIST_YEARVM Model = new WTM_BILLING_LIST_YEARVM();
        private ValidateForm vform { get; set; }
        [Parameter]
        public string id { get; set; }
        protected override async Task OnInitializedAsync()
        {
            var vm = await WtmBlazor.Api.CallAPI<WTM_BILLING_LIST_YEARVM>($"/api/WTM_BILLING_LIST_YEAR/{id}");
            // A response without data leaves the blank model in place, so a missing record gives
            // an empty form rather than a null model.
            Model = vm.Data ?? Model;
            // The base initialization runs only after the record has been loaded.
            await base.OnInitializedAsync();
        }
        private async Task Submit(EditContext context)
        {
            // Uses PUT to the edit endpoint, where Create uses POST to the add endpoint; the
            // lambda returns the same success message key for any result.
            await PostsForm(vform, "/api/WTM_BILLING_LIST_YEAR/edit", (x) => "Sys.OprationSuccess", null, HttpMethodEnum.PUT);
        }
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }
    }
}
