/*
 * Loads the option lists for a visit plan edit form from web API endpoints, and keeps the contact
 * list and area in step with the chosen customer. On start it fetches the customers and users,
 * then the contacts and area for the model's current customer. When a customer is picked, the same
 * contact and area calls run for the new value and the page redraws.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using WalkingTec.Mvvm.Core;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;
using WtmBlazorUtils;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Collections.Generic;
namespace wtmProject.Shared.Pages._Admin.WTM_VISIT_PLAN
{
    public partial class DemoTableEditTemplate : BasePage
    {
        [Parameter]
        [NotNull]
        public WTM_VISIT_PLAN_View? Model { get; set; }
        [NotNull]
        public List<SelectedItem>? AllWTM_CUSTOMs;
            [NotNull]
        public List<SelectedItem>? AllWTM_CUSTOM_PERSONs;
            [NotNull]
        public List<SelectedItem>? AllFrameworkUsers;
            [NotNull]
        public List<SelectedItem>? VisitUsers;

        protected override async Task OnInitializedAsync()
        {
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            // Uses the same endpoint as AllFrameworkUsers, but passes null in place of the
            // localized please-select text.
            VisitUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, null);
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi($"/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId={Model.CustomId}", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            var vm = await WtmBlazor.Api.CallAPI<WTM_VISIT_PLAN_Temp>($"/api/WTM_VISIT_PLAN/GetCustomArea?CustomId={Model.CustomId}");
            // AreaId becomes null when the area call returns no data, overwriting any value
            // already on the model.
            Model.AreaId = vm.Data?.AreaId;
            await base.OnInitializedAsync();
        }

        private async Task OnCascadeBindSelectClick(SelectedItem item)
        {
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId=" + item.Value, HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            var vm = await WtmBlazor.Api.CallAPI<WTM_VISIT_PLAN_Temp>("/api/WTM_VISIT_PLAN/GetCustomArea?CustomId=" + item.Value);
            Model.AreaId = vm.Data?.AreaId;
            // Forces a redraw so the contact select and area show the reloaded values.
            StateHasChanged();
        }
    }
}
