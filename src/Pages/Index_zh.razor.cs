/*
 * Code-behind for a home page that loads a customer option list when it initializes and offers
 * quick-create actions. Each create handler opens a modal dialog and navigates to the matching
 * admin list page only when the dialog returns Yes. A text value drives navigation to a
 * per-customer report, or shows an error toast when it is empty.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Text.Json.Nodes;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;

namespace wtmProject.Shared.Pages
{
    public partial class Index_zh  : BasePage
    {
        [Inject]
        IJSRuntime? jsRuntime { get; set; }
        [Inject]
        NavigationManager? NavigationManager { get; set; }
        /// <summary>
        /// Holds the customer name used by CustomReportClick. It is null until set, and that method
        /// treats null as invalid.
        /// </summary>
        public string inputText { get; set; }

        [Parameter]
        public Index.githubpoco model { get; set; } = new();

        //客户全称列表
        private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();

        protected override async Task OnInitializedAsync()
        {
            // The localized Sys.All text is passed as the last argument. Base initialization runs
            // only after the list has been loaded.
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, (string)WtmBlazor.Localizer["Sys.All"]);

            await base.OnInitializedAsync();
        }

        private async Task CustomCreateClick()
        {

            var result=await OpenDialog<CustomCreate>("新增客户档案");
            // Any result other than Yes, such as a cancelled or closed dialog, leaves the user on
            // this page.
            if(result == DialogResult.Yes)
            {
                string url = $"/_Admin/WTM_CUSTOM";
                NavigationManager.NavigateTo(url);
                
            }

        }
        private async Task BusinessCreateClick()
        {

            var result = await OpenDialog<BusinessCreate>("新增商机线索");
            if (result == DialogResult.Yes)
            {
                string url = $"/_Admin/WTM_BUSINESS";
                NavigationManager.NavigateTo(url);

            }

        }
        private async Task ContractCreateClick()
        {

            var result = await OpenDialog<ContractCreate>("新增合同");
            if (result == DialogResult.Yes)
            {
                string url = $"/_Admin/WTM_CONTRACT";
                NavigationManager.NavigateTo(url);

            }

        }
        private async Task BillingCreateClick()
        {

            var result = await OpenDialog<BillingCreate>("新增开票");
            if (result == DialogResult.Yes)
            {
                string url = $"/_Admin/WTM_BILLING_LIST";
                NavigationManager.NavigateTo(url);

            }

        }
        private void CustomReportClick()
        {
            // Null or empty input is rejected, but whitespace-only text passes the check and ends
            // up in the URL.
            if (!string.IsNullOrEmpty(inputText))
            {
                // The text is inserted without encoding, so "Acme" gives
                // /CustomReport/Report/Acme.
                string url = $"/CustomReport/Report/{inputText}";
                NavigationManager.NavigateTo(url);
            }else
            {
                WtmBlazor.Toast.Error((string)WtmBlazor.Localizer["Sys.Error"], "无效的客户名称");
            }
        }

    }
}
