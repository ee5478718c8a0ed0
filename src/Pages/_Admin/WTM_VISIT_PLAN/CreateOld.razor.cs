/*
 * Backs a Blazor page for creating a visit plan. On initialization it loads the customer and user
 * option lists from the API. Picking a customer fetches that customer's persons and area into the
 * form model. The date-range handler copies the chosen bounds onto the entity. Submit posts the
 * validated form, and OnClose dismisses the dialog.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;
using BootstrapBlazor.Components;
using WalkingTec.Mvvm.Core.Extensions;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_VISIT_PLAN
{
    /// <summary>
    /// WTM_VISIT_PLAN创建页对应的后台类
    /// </summary>
    [Route("/_Admin/WTM_VISIT_PLAN/CreateOld")]
    public partial class CreateOld : BasePage
    {
        /// <summary>
        /// 页面使用的表单模型
        /// </summary>
        private WTM_VISIT_PLANVM Model = new WTM_VISIT_PLANVM() { SelectedItemsID = new List<string>()};
        private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        /// <summary>
        /// Starts empty and is filled only after a customer is selected in
        /// OnCascadeBindSelectClick.
        /// </summary>
        private List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
        private DateTimeRangeValue BindTimeRangeValue { get; set; } = new DateTimeRangeValue();
        private List<SelectedItem> AllFrameworkUsers=new List<SelectedItem>();
        private List<SelectedItem> VisitUsers = new List<SelectedItem>();
        private ValidateForm vform { get; set; }
        /// <summary>
        /// 组件初始化时调用
        /// </summary>
        /// <returns></returns>
        protected override async Task OnInitializedAsync()
        {
            // Only the customer list passes the localized Sys.PleaseSelect text; the two user
            // lists that follow do not.
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsersTemp", HttpMethodEnum.GET, null, null, null, null);
            VisitUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsers");
            await base.OnInitializedAsync();
        }

        private Task BindValueDemoOnValueChanged(DateTimeRangeValue val, int index)
        {
            var val2 = "";
            // DateTime.MinValue marks an unset bound, so only the bounds that were picked are
            // written and the other keeps its earlier value.
            if (val.Start != DateTime.MinValue)
            {
                this.Model.Entity.VisitStartTime = val.Start;
                val2 = val.Start.ToString("yyyy-MM-dd");
            }
            if (val.End != DateTime.MinValue)
            {
                this.Model.Entity.VisitEndTime = val.End;
                val2 = $"{val2} - {val.End:yyyy-MM-dd}";
            }
            return Task.CompletedTask;
        }
        private async Task OnCascadeBindSelectClick(SelectedItem item)
        {
            // Replaces the person options with those of the selected customer, using its Value as
            // CustomId.
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId=" + item.Value);
            // If the response carries no Data, AreaId is set to null rather than keeping the
            // previous customer's area.
            Model.Entity.AreaId = (await WtmBlazor.Api.CallAPI<WTM_VISIT_PLAN_Temp>("/api/WTM_VISIT_PLAN/GetCustomArea?CustomId=" + item.Value)).Data?.AreaId;
            // Re-renders so the new person options and area show up.
            StateHasChanged();
        }

        /// <summary>
        /// 表单提交后处理方法
        /// 调用WTM_VISIT_PLANController的/Add接口
        /// </summary>
        private async Task Submit(Microsoft.AspNetCore.Components.Forms.EditContext context)
        {
            // Sends the form bound to vform; on success the Sys.OprationSuccess message key is
            // used.
            await PostsForm(vform, "/api/WTM_VISIT_PLAN/add", s => "Sys.OprationSuccess");
        }

        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }
    }
}
