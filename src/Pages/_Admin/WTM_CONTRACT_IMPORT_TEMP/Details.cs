/*
 * Blazor page at /_Admin/WTM_CONTRACT_IMPORT_TEMP/Details/{id} that shows one contract import
 * record read-only. On initialization it fetches the record for the route id through the API and
 * replaces Model with it. The render tree wraps a two-per-row grid of Display fields in a
 * ValidateForm; each field is built by AddDisplay. A footer button closes the dialog. Model is the
 * only state shared by loading and rendering, so the fields show the values of a fresh view model
 * until the API call returns and the page re-renders.
 */
#pragma warning disable 1591
#pragma warning disable 436

using System.Linq.Expressions;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs;
using wtmProject.Model;

namespace wtmProject.Shared.Pages._Admin.WTM_CONTRACT_IMPORT_TEMP
{
    /// <summary>
    /// 查看页面
    /// </summary>
    [Microsoft.AspNetCore.Components.Route("/_Admin/WTM_CONTRACT_IMPORT_TEMP/Details/{id}")]
    public class Details : BasePage
    {
        /// <summary>
        /// Filled in by the component reference capture on each render, so it holds the rendered
        /// ValidateForm instance.
        /// </summary>
        private BootstrapBlazor.Components.ValidateForm? vform { get; set; }
        
        /// <summary>
        /// get set model
        /// </summary>
        private WTM_CONTRACT_IMPORT_TEMPVM Model = new();

        // 路由参数
        [Microsoft.AspNetCore.Components.Parameter]
        public string? id { get; set; }

        /// <summary>
        /// 页面布局
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match frames between
            // renders; keep each call site's number constant and ascending when adding fields.
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", Model);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(formBuilder =>
            {
                // ItemsPerRow.Two lays the Display fields out two per line.
                formBuilder.OpenComponent<Row>(3);
                formBuilder.AddAttribute(4, "ItemsPerRow", ItemsPerRow.Two);
                formBuilder.AddAttribute(5, "RowType", RowType.Normal);
                formBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    // Base sequences step by 6 (7, 13, … 199). The helper opens its own region, so
                    // the spacing only has to keep these outer numbers distinct and ascending. The
                    // last field is 199, so the footer continues at 205.
                    AddDisplay(rowBuilder, 7, Model.Entity.ContractCode, v => Model.Entity.ContractCode = v, () => Model.Entity.ContractCode);
                    AddDisplay(rowBuilder, 13, Model.Entity.ContractName, v => Model.Entity.ContractName = v, () => Model.Entity.ContractName);
                    AddDisplay(rowBuilder, 19, Model.Entity.Year, v => Model.Entity.Year = v, () => Model.Entity.Year);
                    AddDisplay(rowBuilder, 25, Model.Entity.ERPCode, v => Model.Entity.ERPCode = v, () => Model.Entity.ERPCode);
                    AddDisplay(rowBuilder, 31, Model.Entity.ERPName, v => Model.Entity.ERPName = v, () => Model.Entity.ERPName);
                    AddDisplay(rowBuilder, 37, Model.Entity.NUM, v => Model.Entity.NUM = v, () => Model.Entity.NUM);
                    AddDisplay(rowBuilder, 43, Model.Entity.CustomName, v => Model.Entity.CustomName = v, () => Model.Entity.CustomName);
                    AddDisplay(rowBuilder, 49, Model.Entity.ProjectType, v => Model.Entity.ProjectType = v, () => Model.Entity.ProjectType);
                    AddDisplay(rowBuilder, 55, Model.Entity.CustomType, v => Model.Entity.CustomType = v, () => Model.Entity.CustomType);
                    AddDisplay(rowBuilder, 61, Model.Entity.SignDate, v => Model.Entity.SignDate = v, () => Model.Entity.SignDate);
                    AddDisplay(rowBuilder, 67, Model.Entity.ContractAmount, v => Model.Entity.ContractAmount = v, () => Model.Entity.ContractAmount);
                    AddDisplay(rowBuilder, 73, Model.Entity.ProjectManage, v => Model.Entity.ProjectManage = v, () => Model.Entity.ProjectManage);
                    AddDisplay(rowBuilder, 79, Model.Entity.MarkManage, v => Model.Entity.MarkManage = v, () => Model.Entity.MarkManage);
                    AddDisplay(rowBuilder, 85, Model.Entity.FirstBillingAmount, v => Model.Entity.FirstBillingAmount = v, () => Model.Entity.FirstBillingAmount);
                    AddDisplay(rowBuilder, 91, Model.Entity.FirstBillingDate, v => Model.Entity.FirstBillingDate = v, () => Model.Entity.FirstBillingDate);
                    AddDisplay(rowBuilder, 97, Model.Entity.FirstReceivedAmount, v => Model.Entity.FirstReceivedAmount = v, () => Model.Entity.FirstReceivedAmount);
                    AddDisplay(rowBuilder, 103, Model.Entity.FirstReceivedDate, v => Model.Entity.FirstReceivedDate = v, () => Model.Entity.FirstReceivedDate);
                    AddDisplay(rowBuilder, 109, Model.Entity.SecondBillingAmount, v => Model.Entity.SecondBillingAmount = v, () => Model.Entity.SecondBillingAmount);
                    AddDisplay(rowBuilder, 115, Model.Entity.SecondBillingDate, v => Model.Entity.SecondBillingDate = v, () => Model.Entity.SecondBillingDate);
                    AddDisplay(rowBuilder, 121, Model.Entity.SecondReceivedAmount, v => Model.Entity.SecondReceivedAmount = v, () => Model.Entity.SecondReceivedAmount);
                    AddDisplay(rowBuilder, 127, Model.Entity.SecondReceivedDate, v => Model.Entity.SecondReceivedDate = v, () => Model.Entity.SecondReceivedDate);
                    AddDisplay(rowBuilder, 133, Model.Entity.ThreeBillingAmount, v => Model.Entity.ThreeBillingAmount = v, () => Model.Entity.ThreeBillingAmount);
                    AddDisplay(rowBuilder, 139, Model.Entity.ThreeBillingDate, v => Model.Entity.ThreeBillingDate = v, () => Model.Entity.ThreeBillingDate);
                    AddDisplay(rowBuilder, 145, Model.Entity.ThreeReceivedAmount, v => Model.Entity.ThreeReceivedAmount = v, () => Model.Entity.ThreeReceivedAmount);
                    AddDisplay(rowBuilder, 151, Model.Entity.ThreeReceivedDate, v => Model.Entity.ThreeReceivedDate = v, () => Model.Entity.ThreeReceivedDate);
                    AddDisplay(rowBuilder, 157, Model.Entity.FourthBillingAmount, v => Model.Entity.FourthBillingAmount = v, () => Model.Entity.FourthBillingAmount);
                    AddDisplay(rowBuilder, 163, Model.Entity.FourthBillingDate, v => Model.Entity.FourthBillingDate = v, () => Model.Entity.FourthBillingDate);
                    AddDisplay(rowBuilder, 169, Model.Entity.FourthReceivedAmount, v => Model.Entity.FourthReceivedAmount = v, () => Model.Entity.FourthReceivedAmount);
                    AddDisplay(rowBuilder, 175, Model.Entity.FourthReceivedDate, v => Model.Entity.FourthReceivedDate = v, () => Model.Entity.FourthReceivedDate);
                    AddDisplay(rowBuilder, 181, Model.Entity.FifthBillingAmount, v => Model.Entity.FifthBillingAmount = v, () => Model.Entity.FifthBillingAmount);
                    AddDisplay(rowBuilder, 187, Model.Entity.FifthBillingDate, v => Model.Entity.FifthBillingDate = v, () => Model.Entity.FifthBillingDate);
                    AddDisplay(rowBuilder, 193, Model.Entity.FifthReceivedAmount, v => Model.Entity.FifthReceivedAmount = v, () => Model.Entity.FifthReceivedAmount);
                    AddDisplay(rowBuilder, 199, Model.Entity.FifthReceivedDate, v => Model.Entity.FifthReceivedDate = v, () => Model.Entity.FifthReceivedDate);
                }));
                formBuilder.CloseComponent();
                // Footer row under the grid that holds the close button.
                formBuilder.OpenElement(205, "div");
                formBuilder.AddAttribute(206, "class", "modal-footer table-modal-footer");
                formBuilder.OpenComponent<Button>(207);
                formBuilder.AddAttribute(208, "Color", Color.Primary);
                formBuilder.AddAttribute(209, "Icon", "fa fa-save");
                formBuilder.AddAttribute(210, "Text", (string)WtmBlazor.Localizer["Sys.Close"]);
                // Creating the callback with this as receiver makes the page re-render after
                // OnClose runs.
                formBuilder.AddAttribute(211, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            // Blazor requires the reference capture after all attributes of the component and
            // before CloseComponent.
            builder.AddComponentReferenceCapture(212, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// 添加一个只读显示字段
        /// </summary>
        private void AddDisplay<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setter, Expression<Func<TValue>> expression)
        {
            // The region gives the inner frames their own numbering scope. The inner 0–4 then
            // never clash with the caller's numbers, and the helper can be called any number of
            // times.
            builder.OpenRegion(sequence);
            builder.OpenComponent<Display<TValue>>(0);
            // The bool? cast makes overload resolution pick the object overload, so the parameter
            // receives a nullable boolean.
            builder.AddAttribute(1, "ShowLabel", (bool?)true);
            builder.AddAttribute(2, "Value", value);
            // Value, ValueChanged and ValueExpression together form the binding set the component
            // takes; the setter writes back into Model.Entity if a change is raised.
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setter));
            // Names the bound member for the component, for example so it can find the label that
            // ShowLabel displays.
            builder.AddAttribute(4, "ValueExpression", expression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// OnInitializedAsync 方法
        /// </summary>
        /// <returns></returns>
        protected override async Task OnInitializedAsync()
        {
            // The request path is the route plus the id; for example, id "42" requests
            // "/api/WTM_CONTRACT_IMPORT_TEMP/42".
            var rv = await WtmBlazor.Api.CallAPI<WTM_CONTRACT_IMPORT_TEMPVM>("/api/WTM_CONTRACT_IMPORT_TEMP/" + id);
            // When the response carries no data, the current Model is kept, so rendering still has
            // a non-null view model with default values.
            Model = rv.Data ?? Model;
        }

        /// <summary>
        /// 关闭对话框
        /// </summary>
        public void OnClose()
        {
            // Closes the hosting dialog with the Close result; the page saves nothing back.
            CloseDialog(BootstrapBlazor.Components.DialogResult.Close);
        }
    }
}
