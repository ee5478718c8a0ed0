/*
 * Shows one area's code and name read-only, loaded by its id from the API, with a single button
 * that closes the dialog. OnInitializedAsync fetches the record and swaps Model for it. The render
 * tree then displays Model.Entity through label-bearing Display components. The form has no submit
 * handler, so nothing here sends data back.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using wtmProject.ViewModel._Admin.WTM_AREAVMs;
using wtmProject.Shared.Pages._Admin.WTM_AREA;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;
using WtmBlazorUtils;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;



#nullable disable
namespace wtmProject.Shared.Pages._Admin.WTM_AREA
{
    [Route("/_Admin/WTM_AREA/Details/{id}")]

    public class Details : BasePage
    {

        /// <summary>
        /// Bound from the {id} route segment and appended unchanged to the API path. For example,
        /// id "5" gives "/api/WTM_AREA/5".
        /// </summary>
        [Parameter]
        public string id { get; set; }


        /// <summary>
        /// Holds an empty model until the fetch completes, so the first render shows blank values
        /// instead of failing on a null model.
        /// </summary>
        private WTM_AREAVM Model = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", Model);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<Row>(3);
                form.AddAttribute(4, "ItemsPerRow", ItemsPerRow.One);
                form.AddAttribute(5, "RowType", RowType.Normal);
                form.AddAttribute(6, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<Display<string>>(7);
                    // Cast to a nullable bool to match the Display parameter. True makes each
                    // value appear with its field label, which is worked out from ValueExpression.
                    row.AddAttribute(8, "ShowLabel", (bool?)true);
                    row.AddAttribute(9, "Value", Model.Entity.AreaCode);
                    row.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Entity.AreaCode = value));
                    row.AddAttribute(11, "ValueExpression", (Expression<Func<string>>)(() => Model.Entity.AreaCode));
                    row.CloseComponent();

                    row.OpenComponent<Display<string>>(13);
                    row.AddAttribute(14, "ShowLabel", (bool?)true);
                    row.AddAttribute(15, "Value", Model.Entity.AreaName);
                    row.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Entity.AreaName = value));
                    row.AddAttribute(17, "ValueExpression", (Expression<Func<string>>)(() => Model.Entity.AreaName));
                    row.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenElement(19, "div");
                form.AddAttribute(20, "class", "modal-footer table-modal-footer");
                form.OpenComponent<Button>(21);
                form.AddAttribute(22, "Color", Color.Primary);
                form.AddAttribute(23, "Icon", "fa fa-save");
                form.AddAttribute(24, "Text", WtmBlazor.Localizer["Sys.Close"].Value);
                // The close button calls OnClose directly instead of submitting, since this form
                // has no OnValidSubmit.
                form.AddAttribute(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                form.CloseComponent();
                form.CloseElement();
            }));
            builder.AddComponentReferenceCapture(26, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }


        protected override async Task OnInitializedAsync()
        {
            var data = await WtmBlazor.Api.CallAPI<WTM_AREAVM>("/api/WTM_AREA/" + id);
            // If the response carries no data, the empty model is kept, so the page still renders
            // with blank fields.
            Model = data.Data ?? Model;


        }

        /// <summary>
        /// OnClose
        /// </summary>
        public void OnClose()
        {
            CloseDialog(DialogResult.No);
        }

        private ValidateForm vform { get; set; }
    }
}
