/*
 * Backs the contract details dialog routed by id. On initialization it loads four option lists,
 * then the contract view model that BuildRenderTree displays, and OnClose closes the dialog.
 */
using Microsoft.AspNetCore.Components;
using System.Linq.Expressions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using WtmBlazorUtils;
using BootstrapBlazor.Components;

namespace wtmProject.Shared.Pages._Admin.WTM_CONTRACT
{
    [Route("/_Admin/WTM_CONTRACT/Details/{id}")]
    public partial class Details : BasePage
    {
        /// <summary>
        /// Starts as an empty view model so the layout can render Model.Entity before loading
        /// finishes, and it is kept if the fetch returns no data.
        /// </summary>
        private WTM_CONTRACTVM Model = new();
        
		/// <summary>
		/// These start empty rather than null so the first render already passes a Lookup;
		/// OnInitializedAsync replaces them.
		/// </summary>
		private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
		private List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
		private List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();
		private List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();
        /// <summary>
        /// ValidateForm
        /// </summary>
        private ValidateForm vform { get; set; }
        
        [Parameter]
        public String id { get; set; }

        protected override async Task OnInitializedAsync()
        {
			// The four list calls and the contract call run one after another, each awaited before
			// the next starts. The localized Sys.All text is passed as the last argument to every
			// list call.
			AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_CUSTOMs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, (String)WtmBlazor.Localizer["Sys.All"]);
			AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_CUSTOM_PERSONs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, (String)WtmBlazor.Localizer["Sys.All"]);
			AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetFrameworkUsers", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, (String)WtmBlazor.Localizer["Sys.All"]);
			AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_PROJECTs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, (String)WtmBlazor.Localizer["Sys.All"]);
            var rv = await WtmBlazor.Api.CallAPI<WTM_CONTRACTVM>($"/api/WTM_CONTRACT/{id}");
            // When rv.Data is null the existing Model is kept, so an empty response leaves the
            // blank form instead of a null Model.
            Model = rv.Data ?? Model;
        }
        
        /// <summary>
        /// Runs from the footer button wired in BuildRenderTree and passes DialogResult.Close to
        /// CloseDialog.
        /// </summary>
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }


    }
}
