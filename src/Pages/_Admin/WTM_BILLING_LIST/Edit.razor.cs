/*
 * Drives a Blazor edit page for one billing record, with the record id taken from the route. On
 * initialisation it awaits five option-list requests in turn (contracts, customers, customer
 * contacts, projects and users), then fetches the record itself. Choosing a customer replaces the
 * contract options with that customer's contracts. Choosing a contract copies nine fields from the
 * fetched contract onto the model. Submit sends the bound form as a PUT through the page's `vform`
 * reference.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;
using WalkingTec.Mvvm.Core;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using Thread = System.Threading.Thread;

namespace wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST
{
    [Route("/_Admin/WTM_BILLING_LIST/Edit/{id}")]
    public partial class Edit
    {
        /// <summary>
        /// Starts as a blank view model so the form has something to bind to before the record
        /// loads, and if the load returns nothing.
        /// </summary>
        private  WTM_BILLING_LISTVM Model = new WTM_BILLING_LISTVM();

        [Parameter]
        public string id { get; set; }
        //合同编号

        private List<SelectedItem> AllWTM_CONTRACTs = new List<SelectedItem>();
        //客户名称

        private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        //客户联系人

        private List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
        //项目编号

        private List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();
        //项目经理

        private List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();

        /// <summary>
        /// The calls run one after another, so the record request is sent only after all five
        /// option lists have returned.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            //合同编号
            AllWTM_CONTRACTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CONTRACTs", HttpMethodEnum.GET, null, null, null,
            WtmBlazor.Localizer["Sys.PleaseSelect"], null);
            
          
            
            //客户名称
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null,
            WtmBlazor.Localizer["Sys.PleaseSelect"], null);
            
          
            
            //客户联系人
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CUSTOM_PERSONs", HttpMethodEnum.GET, null, null, null,
            WtmBlazor.Localizer["Sys.PleaseSelect"], null);
            
          
            
            //项目编号
            AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null,
            WtmBlazor.Localizer["Sys.PleaseSelect"], null);
            
          
            
            //项目经理
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null,
            WtmBlazor.Localizer["Sys.PleaseSelect"], null);
            
          
            
            var rv = await WtmBlazor.Api.CallAPI<WTM_BILLING_LISTVM>($"/api/WTM_BILLING_LIST/{id}");
            // When the response has no data, the blank model is kept instead of null, so the form
            // still renders.
            Model = rv.Data ?? Model;
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Bound to the page's form, which gives Submit the form to post.
        /// </summary>
        private BootstrapBlazor.Components.ValidateForm vform { get; set; }

        
        private async Task Submit(EditContext context)
        {
            // Sends a PUT and passes the localisation key for the success message.
            await PostsForm(vform, "/api/WTM_BILLING_LIST/edit", (s) => "Sys.OprationSuccess", null, HttpMethodEnum.PUT);
        }

        /// <summary>
        /// Dialog关闭调用方法
        /// </summary>
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);

        }

        /// <summary>
        /// The selected customer's value is sent as the CustomId filter, so only that customer's
        /// contracts remain to choose from.
        /// </summary>
        private async Task OnCascadeBindSelectClick2(SelectedItem item)
        {
            AllWTM_CONTRACTs = await WtmBlazor.Api.CallItemsApi($"/api/WTM_BILLING_LIST/GetContractList?CustomId={item.Value}", HttpMethodEnum.GET, null, null, null,
                WtmBlazor.Localizer["Sys.PleaseSelect"], null);
            // Asks Blazor to re-render so the select shows the replaced list.
            StateHasChanged();
        }

        private async Task OnCascadeBindSelectClick(SelectedItem item)//合同改变后 自动填充信息
        {
            // The selected contract's value is used as its id in the contract endpoint path.
            var rv = await WtmBlazor.Api.CallAPI<WTM_CONTRACTVM>($"/api/WTM_CONTRACT/{item.Value}");
            if (rv.Data == null)
            {
                // With no contract data the model is left unchanged.
                return;
            }
            // These assignments overwrite whatever the user had already entered in the nine
            // fields.
            Model.Entity.CustomId = rv.Data.Entity.CustomId;
            Model.Entity.VisitObjectId = rv.Data.Entity.VisitObjectId;
            Model.Entity.AreaId = rv.Data.Entity.AreaId;
            Model.Entity.ContractAmount = rv.Data.Entity.ContractAmount;
            Model.Entity.ProjectId = rv.Data.Entity.ProjectId;
            Model.Entity.ContractCycle = rv.Data.Entity.ContractCycle;
            Model.Entity.ProjectManageId = rv.Data.Entity.ProjectManageId;
            Model.Entity.MarkManageId = rv.Data.Entity.MarkManageId;
            Model.Entity.ContractCode = rv.Data.Entity.ContractCode;
            StateHasChanged();
        }
    }

}
