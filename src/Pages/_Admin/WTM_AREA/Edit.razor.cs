/*
 * Loads an existing area by its route id, lets the user change its code and name, and sends the
 * changes back with a PUT. OnInitializedAsync replaces Model with the fetched record.
 * BuildRenderTree binds two inputs to Model.Entity and routes valid submits to Submit. A reference
 * capture keeps the rendered form in vform, which Submit passes to PostsForm.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.Shared.Pages._Admin.WTM_AREA;
using wtmProject.ViewModel._Admin.WTM_AREAVMs;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;





#nullable disable
namespace wtmProject.Shared.Pages._Admin.WTM_AREA
{
    [Route("/_Admin/WTM_AREA/Edit/{id}")]

    public class Edit : BasePage
    {
        [Parameter]
        public string id { get; set; }


        /// <summary>
        /// A placeholder until the GET completes. Swapping it for the loaded record works because
        /// each render passes the current Model to the form and inputs.
        /// </summary>
        private WTM_AREAVM Model = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", Model);
            builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<Row>(4);
                form.AddAttribute(5, "ItemsPerRow", ItemsPerRow.One);
                form.AddAttribute(6, "RowType", RowType.Normal);
                form.AddAttribute(7, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<BootstrapInput<string>>(8);
                    // Two-way binding: edits write straight into the loaded entity, and
                    // ValueExpression lets validation errors attach to this input.
                    row.AddAttribute(9, "Value", Model.Entity.AreaCode);
                    row.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Entity.AreaCode = value));
                    row.AddAttribute(11, "ValueExpression", (Expression<Func<string>>)(() => Model.Entity.AreaCode));
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInput<string>>(13);
                    row.AddAttribute(14, "Value", Model.Entity.AreaName);
                    row.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Entity.AreaName = value));
                    row.AddAttribute(16, "ValueExpression", (Expression<Func<string>>)(() => Model.Entity.AreaName));
                    row.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenElement(18, "div");
                form.AddAttribute(19, "class", "modal-footer table-modal-footer");
                form.OpenComponent<Button>(20);
                form.AddAttribute(21, "Color", Color.Primary);
                // A submit-type button starts validation and then OnValidSubmit, so Submit runs
                // only for valid input.
                form.AddAttribute(22, "ButtonType", ButtonType.Submit);
                form.AddAttribute(23, "Icon", "fa fa-save");
                form.AddAttribute(24, "Text", WtmBlazor.Localizer["Sys.Edit"].Value);
                form.AddAttribute(25, "IsAsync", true);
                form.CloseComponent();
                form.CloseElement();
            }));
            builder.AddComponentReferenceCapture(26, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// OnInitializedAsync
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // For id "5" this requests "/api/WTM_AREA/5"; the loaded record's values then fill the
            // inputs on the next render.
            var data = await WtmBlazor.Api.CallAPI<WTM_AREAVM>("/api/WTM_AREA/" + id);

            // Keeps the empty model when the response has no data, so the form shows blank inputs
            // instead of throwing.
            Model = data.Data ?? Model;

            
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// OnClose
        /// </summary>
        public void OnClose()
        {
            CloseDialog(DialogResult.No);
        }


        /// <summary>
        /// Submit
        /// </summary>
        private async Task Submit(EditContext context)
        {
            // Sends to the edit endpoint with HttpMethodEnum.PUT, where Create's call passes no
            // method argument. The lambda returns the localization key for the success message.
            await PostsForm(vform, "/api/WTM_AREA/edit",
                s =>
                {
                    return "Sys.OprationSuccess";
                }, null, HttpMethodEnum.PUT);
        }

        /// <summary>
        /// Set by the reference capture during rendering; Submit relies on it being filled before
        /// the user can press the submit button.
        /// </summary>
        private ValidateForm vform { get; set; }
    }
}
