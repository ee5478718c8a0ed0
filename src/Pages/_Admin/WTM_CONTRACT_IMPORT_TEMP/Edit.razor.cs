/*
 * Edit page for one record: it loads the record named by the route id into Model, lets the vform
 * form edit it, and sends it back with PUT on submit.
 */
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using System.Net.Http.Json;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing ;
using wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs;


namespace wtmProject.Shared.Pages._Admin.WTM_CONTRACT_IMPORT_TEMP
{

    [Route("/_Admin/WTM_CONTRACT_IMPORT_TEMP/Edit/{id}")]
    public partial class Edit : BasePage
    {
        //Id传参
        [Parameter] public string id { get; set; }     

        //表单组件应用
        private BootstrapBlazor.Components.ValidateForm vform { get; set; }
        
        //Model数据定义
        private WTM_CONTRACT_IMPORT_TEMPVM Model = new();
        
        //数据查询
        protected override async Task OnInitializedAsync()
        {
            var rv = await WtmBlazor.Api.CallAPI<WTM_CONTRACT_IMPORT_TEMPVM>("/api/WTM_CONTRACT_IMPORT_TEMP/" + id);
            // Keeps the empty default Model when the API returns no data, so the form never binds
            // to null.
            Model = rv.Data ?? Model;
            await base.OnInitializedAsync();
        }

        //表单提交
        private async Task Submit(EditContext context)
        {
            // The lambda ignores the response and always yields the same success message key.
            await PostsForm(vform, "/api/WTM_CONTRACT_IMPORT_TEMP/edit", s => "Sys.OprationSuccess", null, HttpMethodEnum.PUT);
        }

        //关闭界面
        public void OnClose()
        {
            // Closing with No tells the caller that nothing was saved.
            CloseDialog(BootstrapBlazor.Components.DialogResult.No);
        }
    }
}
