using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;
using BootstrapBlazor.Components;
using WtmBlazorUtils;
using wtmProject.Model;
using System.ComponentModel.DataAnnotations;

using wtmProject.Shared;
using wtmProject.Shared.Shared;
using wtmProject.Shared.Shared.Components;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using wtmProject.ViewModel._Admin.WTM_CUSTOM_PERSONVMs;
using wtmProject.ViewModel._Admin.CheckUserServiceVMs;
using wtmProject.ViewModel._Admin.LoginVMs;
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;
using wtmProject.ViewModel._Admin.WTM_LOGSVMs;
using wtmProject.ViewModel.HelpVMs;
using wtmProject.ViewModel.WTM_CONTRACTVMs;
using wtmProject.ViewModel.WTM_MARKVMs;
using wtmProject.ViewModel.WTM_PROJECT_REPORTVMs;
using wtmProject.ViewModel.WTM_PROJECTVMs;



namespace wtmProject.Shared.Pages
{
    [Route("/ContractCreate/Create")]
    public class ContractCreate : BasePage
    {
        private wtmProject.ViewModel._Admin.WTM_CONTRACTVMs.WTM_CONTRACTVM Model = new wtmProject.ViewModel._Admin.WTM_CONTRACTVMs.WTM_CONTRACTVM();
		#region Generate by wwwroot/_content/wtmProject.Shared/Pages/ContractCreate.razor
        private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        private List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
        private List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();
        private List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();
#endregion

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
{
    __builder.OpenComponent<BootstrapBlazor.Components.ValidateForm>(0);
    __builder.AddAttribute(1, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(this.Model));
    __builder.AddAttribute(2, "OnValidSubmit", (Func<Microsoft.AspNetCore.Components.Forms.EditContext, Task>)(this.Submit));
    __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenComponent<BootstrapBlazor.Components.Row>(4);
        __builder2.AddAttribute(5, "ItemsPerRow", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.ItemsPerRow>(BootstrapBlazor.Components.ItemsPerRow.Two));
        __builder2.AddAttribute(6, "RowType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.RowType>(BootstrapBlazor.Components.RowType.Normal));
        __builder2.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateSelect_0(__builder3, 8, 9, this.AllWTM_CUSTOMs, 10, this.OnCascadeBindSelectClick, 11, true, 12, WtmBlazor.Localizer["Sys.PleaseSelect"], 13, this.Model.Entity.CustomId, 14, EventCallback.Factory.Create<System.Nullable<System.Guid>>(this, ((__value) => {this.Model.Entity.CustomId = __value; return Task.CompletedTask;})), 15, (System.Linq.Expressions.Expression<Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.CustomId));
            __builder3.AddMarkupContent(16, "\r\n        ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateSelect_1(__builder3, 17, 18, true, 19, WtmBlazor.Localizer["Sys.PleaseSelect"], 20, this.Model.Entity.CustomClass, 21, EventCallback.Factory.Create<System.Nullable<wtmProject.Model.CustomClassEnum>>(this, ((__value) => {this.Model.Entity.CustomClass = __value; return Task.CompletedTask;})), 22, (System.Linq.Expressions.Expression<Func<System.Nullable<wtmProject.Model.CustomClassEnum>>>)(() => this.Model.Entity.CustomClass));
            __builder3.AddMarkupContent(23, "\r\n            ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateSelect_2(__builder3, 24, 25, this.AllWTM_CUSTOM_PERSONs, 26, WtmBlazor.Localizer["Sys.PleaseSelect"], 27, this.Model.Entity.VisitObjectId, 28, EventCallback.Factory.Create<System.Nullable<System.Guid>>(this, ((__value) => {this.Model.Entity.VisitObjectId = __value; return Task.CompletedTask;})), 29, (System.Linq.Expressions.Expression<Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.VisitObjectId));
            __builder3.AddMarkupContent(30, "\r\n        ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateSelect_3(__builder3, 31, 32, this.AllFrameworkUsers, 33, true, 34, WtmBlazor.Localizer["Sys.PleaseSelect"], 35, this.Model.Entity.MarkManageId, 36, EventCallback.Factory.Create<System.Nullable<System.Guid>>(this, ((__value) => {this.Model.Entity.MarkManageId = __value; return Task.CompletedTask;})), 37, (System.Linq.Expressions.Expression<Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.MarkManageId));
            __builder3.AddMarkupContent(38, "\r\n            ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateSelect_4(__builder3, 39, 40, this.AllWTM_PROJECTs, 41, WtmBlazor.Localizer["Sys.PleaseSelect"], 42, this.Model.Entity.ProjectId, 43, EventCallback.Factory.Create<System.Nullable<System.Guid>>(this, ((__value) => {this.Model.Entity.ProjectId = __value; return Task.CompletedTask;})), 44, (System.Linq.Expressions.Expression<Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.ProjectId));
            __builder3.AddMarkupContent(45, "\r\n            ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateBootstrapInput_5(__builder3, 46, 47, this.Model.Entity.ContractName, 48, EventCallback.Factory.Create<System.String>(this, ((__value) => {this.Model.Entity.ContractName = __value; return Task.CompletedTask;})), 49, (System.Linq.Expressions.Expression<Func<System.String>>)(() => this.Model.Entity.ContractName));
            __builder3.AddMarkupContent(50, "\r\n            ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateBootstrapInput_6(__builder3, 51, 52, this.Model.Entity.ContractCode, 53, EventCallback.Factory.Create<System.String>(this, ((__value) => {this.Model.Entity.ContractCode = __value; return Task.CompletedTask;})), 54, (System.Linq.Expressions.Expression<Func<System.String>>)(() => this.Model.Entity.ContractCode));
            __builder3.AddMarkupContent(55, "\r\n            ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateDateTimePicker_7(__builder3, 56, 57, this.Model.Entity.SignDate, 58, EventCallback.Factory.Create<System.Nullable<System.DateTime>>(this, ((__value) => {this.Model.Entity.SignDate = __value; return Task.CompletedTask;})), 59, (System.Linq.Expressions.Expression<Func<System.Nullable<System.DateTime>>>)(() => this.Model.Entity.SignDate));
            __builder3.AddMarkupContent(60, "\r\n        ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateBootstrapInputNumber_8(__builder3, 61, 62, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ChangeEventArgs>(this,((val) =>
            {
                return OnInput(val);
            })), 63, this.Model.Entity.ContractAmount, 64, EventCallback.Factory.Create<System.Nullable<System.Decimal>>(this, ((__value) => {this.Model.Entity.ContractAmount = __value; return Task.CompletedTask;})), 65, (System.Linq.Expressions.Expression<Func<System.Nullable<System.Decimal>>>)(() => this.Model.Entity.ContractAmount));
            __builder3.AddMarkupContent(66, "\r\n        ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateBootstrapInputNumber_9(__builder3, 67, 68, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ChangeEventArgs>(this,((val) =>
            {
                return OnInput2(val);
            })), 69, this.Model.Entity.CostAmount, 70, EventCallback.Factory.Create<System.Nullable<System.Decimal>>(this, ((__value) => {this.Model.Entity.CostAmount = __value; return Task.CompletedTask;})), 71, (System.Linq.Expressions.Expression<Func<System.Nullable<System.Decimal>>>)(() => this.Model.Entity.CostAmount));
            __builder3.AddMarkupContent(72, "\r\n            ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateSelect_10(__builder3, 73, 74, WtmBlazor.Localizer["Sys.PleaseSelect"], 75, this.Model.Entity.ContractCycle, 76, EventCallback.Factory.Create<System.Nullable<wtmProject.Model.ContractCycleEnum>>(this, ((__value) => {this.Model.Entity.ContractCycle = __value; return Task.CompletedTask;})), 77, (System.Linq.Expressions.Expression<Func<System.Nullable<wtmProject.Model.ContractCycleEnum>>>)(() => this.Model.Entity.ContractCycle));
            __builder3.AddMarkupContent(78, "\r\n        ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateSelect_11(__builder3, 79, 80, this.AllFrameworkUsers, 81, true, 82, WtmBlazor.Localizer["Sys.PleaseSelect"], 83, this.Model.Entity.ProjectManageId, 84, EventCallback.Factory.Create<System.Nullable<System.Guid>>(this, ((__value) => {this.Model.Entity.ProjectManageId = __value; return Task.CompletedTask;})), 85, (System.Linq.Expressions.Expression<Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.ProjectManageId));
            __builder3.AddMarkupContent(86, "\r\n            ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateBootstrapInput_12(__builder3, 87, 88, true, 89, this.Model.Entity.GrossProfitMargin, 90, EventCallback.Factory.Create<System.String>(this, ((__value) => {this.Model.Entity.GrossProfitMargin = __value; return Task.CompletedTask;})), 91, (System.Linq.Expressions.Expression<Func<System.String>>)(() => this.Model.Entity.GrossProfitMargin));
            __builder3.AddMarkupContent(92, "\r\n        ");
            __Blazor.wtmProject.Shared.Pages.ContractCreate.TypeInference.CreateWTUploadFile_13(__builder3, 93, 94, this.Model.Entity.Files, 95, EventCallback.Factory.Create<System.Collections.Generic.List<wtmProject.Model.WTM_CONTRACT_FILE>>(this, ((__value) => {this.Model.Entity.Files = __value; return Task.CompletedTask;})), 96, (System.Linq.Expressions.Expression<Func<System.Collections.Generic.List<wtmProject.Model.WTM_CONTRACT_FILE>>>)(() => this.Model.Entity.Files));
        }
        ));
        __builder2.CloseComponent();
        __builder2.AddMarkupContent(97, "\r\n    ");
        __builder2.OpenElement(98, "div");
        __builder2.AddAttribute(99, "class", "modal-footer table-modal-footer");
        __builder2.OpenComponent<BootstrapBlazor.Components.Button>(100);
        __builder2.AddAttribute(101, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Primary));
        __builder2.AddAttribute(102, "ButtonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.ButtonType>(BootstrapBlazor.Components.ButtonType.Submit));
        __builder2.AddAttribute(103, "Icon", "fa fa-save");
        __builder2.AddAttribute(104, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Save"]));
        __builder2.AddAttribute(105, "IsAsync", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder2.CloseComponent();
        __builder2.CloseElement();
    }
    ));
    __builder.AddComponentReferenceCapture(106, (__value) => {
vform = (BootstrapBlazor.Components.ValidateForm)__value;
    }
    );
    __builder.CloseComponent();
}
    private BootstrapBlazor.Components.ValidateForm vform { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
    
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_CUSTOM_PERSONs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
    
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
    
            AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
    
            await base.OnInitializedAsync();
        }

        private async Task Submit(EditContext context)
        {
            await PostsForm(vform, "/api/WTM_CONTRACT/add", s=> "Sys.OprationSuccess", null, HttpMethodEnum.POST);
        }

        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }

        private async Task OnCascadeBindSelectClick(SelectedItem item)
        {
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId=" + item.Value, HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
    
            var result = await WtmBlazor.Api.CallAPI<WTM_CUSTOMVM>("/api/WTM_CUSTOM/" + item.Value);
    
            Model.Entity.CustomClass = result.Data.Entity.CustomClass;
    
            StateHasChanged();
    
        }

        private Task OnInput(ChangeEventArgs e)
        {
            var num = 100; 
    
            decimal? num1 = Model.Entity.ContractAmount;
    
            decimal? num2 = Model.Entity.CostAmount;
    
            if (!string.IsNullOrEmpty(e.Value.ToString()))
    
            {
    
              num1 = decimal.Parse(e.Value.ToString());
    
            }
    
            else
    
            {
    
              num1 = 0;
    
            };
    
            if (num1 > 0 && num2 >= 0)
    
            {
    
              string str = (((num1 - num2) / num1) * num)?.ToString("f2");
    
              Model.Entity.GrossProfitMargin = $"{ str:f2}" + "%";
    
            }
    
            else
    
            {
    
              Model.Entity.GrossProfitMargin = "0.00%";
    
            };
    
            return Task.CompletedTask;
        }

        private Task OnInput2(ChangeEventArgs e)
        {
            var num = 100; 
    
            decimal? num1 = Model.Entity.ContractAmount;
    
            decimal? num2 = Model.Entity.CostAmount;
    
            if (!string.IsNullOrEmpty(e.Value.ToString()))
    
            {
    
              num2 = decimal.Parse(e.Value.ToString());
    
            }
    
            else
    
            {
    
              num2 = 0;
    
            };
    
            if (num1 > 0 && num2 >= 0)
    
            {
    
              string str = (((num1 - num2) / num1) * num)?.ToString("f2");
    
              Model.Entity.GrossProfitMargin = $"{ str:f2}" + "%";
    
            }
    
            else
    
            {
    
              Model.Entity.GrossProfitMargin = "0.00%";
    
            };
    
            return Task.CompletedTask;
        }
    }
}
