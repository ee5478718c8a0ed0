/*
 * Runs an edit dialog for a visit plan. On initialization it loads the option lists for customers
 * and users, fetches the record by id, loads the contact list for that record's customer, and
 * copies the record's visit start and end into a date range picker. Picking a customer reloads its
 * contacts and sets the area from the server. Changing the range writes start and end back onto
 * the entity. Submit sends the form with PUT, and close dismisses the dialog.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using wtmProject.Model;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;


namespace wtmProject.Shared.Pages._Admin.WTM_VISIT_PLAN
{
    public partial class Edit : BasePage
    {
        /// <summary>
        /// Starts as an empty view model so the form can render before the load finishes; it is
        /// replaced only when the load returns data.
        /// </summary>
        private 
            wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs.WTM_VISIT_PLANVM
             Model = new();

        private ValidateForm? vform { get; set; }

        /// <summary>
        /// Appended to the record URL in OnInitializedAsync to choose which visit plan is edited.
        /// </summary>
        [Parameter] public string id { get; set; }

        /// <summary>
        /// 画面初始化方法
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsersTemp", HttpMethodEnum.GET, null, null, null, null);
            VisitUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, null);

            var ret = await WtmBlazor.Api.CallAPI<WTM_VISIT_PLANVM>("/api/WTM_VISIT_PLAN/" + id);
            // When Data is null the default instance is kept.
            Model = ret.Data ?? Model;
            // Must come after Model is assigned, because the contact list is filtered by the
            // loaded record's CustomId.
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi($"/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId={Model.Entity.CustomId}", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            // A fresh range per load; a side whose entity value is null stays at its default.
            this.BindTimeRangeValue = new DateTimeRangeValue();
            if (Model.Entity.VisitStartTime.HasValue)
            {
                this.BindTimeRangeValue.Start = Model.Entity.VisitStartTime.Value;
            }
            if (Model.Entity.VisitEndTime.HasValue)
            {
                this.BindTimeRangeValue.End = Model.Entity.VisitEndTime.Value;
            }

            await base.OnInitializedAsync();
        }
        /// <summary>
        /// 拜访时间
        /// </summary>
        private DateTimeRangeValue BindTimeRangeValue { get; set; } = new DateTimeRangeValue();
        /// <summary>
        /// DateTime.MinValue marks an unset side of the range and becomes null on the entity, so a
        /// range with only Start set stores VisitStartTime and clears VisitEndTime.
        /// </summary>
        private Task BindValueDemoOnValueChanged(DateTimeRangeValue val, int index)
        {
            var text = "";
            // 开始时间赋值
            if (val.Start != DateTime.MinValue)
            {
                this.Model.Entity.VisitStartTime = val.Start;
                text = val.Start.ToString("yyyy-MM-dd");
            }
            else
            {
                this.Model.Entity.VisitStartTime = null;
            }
            if (val.End != DateTime.MinValue)
            {
                this.Model.Entity.VisitEndTime = val.End;
                text = $"{text} - {val.End.ToString("yyyy-MM-dd")}";
            }
            else
            {
                this.Model.Entity.VisitEndTime = null;
            }



            return Task.CompletedTask;
        }


        /// <summary>
        /// 客户
        /// </summary>
        private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        /// <summary>
        /// 拜访对象
        /// </summary>
        private List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
        /// <summary>
        /// 当前客服
        /// </summary>
        private List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();
        /// <summary>
        /// 拜访人
        /// </summary>
        private List<SelectedItem> VisitUsers = new List<SelectedItem>();


        /// <summary>
        /// 客户级联
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private async Task OnCascadeBindSelectClick(SelectedItem item)
        {
            // Replaces the contact list for the newly chosen customer, dropping the previous
            // customer's contacts.
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId=" + item.Value);
            // 根据所选客户获取所属区域
            var area = await WtmBlazor.Api.CallAPI<WTM_VISIT_PLAN_Temp>("/api/WTM_VISIT_PLAN/GetCustomArea?CustomId=" + item.Value);
            // AreaId becomes null when the area lookup returns no data.
            this.Model.Entity.AreaId = area.Data?.AreaId;
            // Re-renders so the dropdowns and area show the newly loaded values.
            StateHasChanged();
        }


        private async Task Submit(EditContext context)
        {
            // The success message key is fixed and does not depend on the response.
            await PostsForm(vform, "/api/WTM_VISIT_PLAN/edit", s => "Sys.OprationSuccess", method: HttpMethodEnum.PUT);
        }

        public void OnClose()
        {
            CloseDialog(BootstrapBlazor.Components.DialogResult.Close);
        }
    }
}
