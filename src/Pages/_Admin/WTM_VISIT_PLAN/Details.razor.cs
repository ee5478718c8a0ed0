/*
 * Shows one visit plan in a dialog. On initialization it loads option lists for customers,
 * customer contacts and users from the visit-plan API, then fetches the plan named by the route id
 * and binds it to the form. The page calls the endpoints one after another, awaiting each before
 * the next. OnClose closes the hosting dialog.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_VISIT_PLAN
{
    [Route("/_Admin/WTM_VISIT_PLAN/Details/{id}")]
    public partial class Details : BasePage
    {
        private WTM_VISIT_PLANVM Model = new();

        private ValidateForm vform { get; set; }

        [Parameter]
        public string id { get; set; }

        List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();

        List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();

        List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();

        List<SelectedItem> VisitUsers = new List<SelectedItem>();

        protected override async Task OnInitializedAsync()
        {
            // The customer and contact lists pass the localized "Sys.All" text as an extra entry;
            // the two user lists pass none.
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"],null);
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"],null);
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, null,null);
            // VisitUsers comes from the same endpoint as AllFrameworkUsers, but through a separate
            // call that yields its own list.
            VisitUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, null,null);
            var rv = await WtmBlazor.Api.CallAPI<WTM_VISIT_PLANVM>($"/api/WTM_VISIT_PLAN/{id}");
            // If the response carries no data, the blank model created at declaration stays bound.
            Model = rv.Data ?? Model;
            // The range text is built only when both times are present, so a half-filled plan
            // leaves VisitTimerange as loaded.
            if (Model.Entity.VisitStartTime != null && Model.Entity.VisitEndTime != null)
            {
                // Each end is formatted yyyy-MM-dd and the two are joined by a hyphen, dropping
                // the time of day.
                Model.VisitTimerange = $"{Model.Entity.VisitStartTime:yyyy-MM-dd}-{Model.Entity.VisitEndTime:yyyy-MM-dd}";
            }
        }
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }
    }
}
