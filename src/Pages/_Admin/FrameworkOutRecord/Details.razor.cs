/*
 * Shows one out-record as a read-only dialog, chosen by the id in the route. On initialization it
 * loads the user, customer and project lookup lists, then the record itself, from the API. The
 * render tree builds a validation form with a two-column row of Display fields, where the three id
 * fields get a lookup list, followed by a footer with a close button.
 */
using System;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.FrameworkOutRecordVMs;
namespace wtmProject.Shared.Pages._Admin.FrameworkOutRecord
{
    [Route("/_Admin/FrameworkOutRecord/Details/{id}")]
    public class Details : BasePage
    {
        /// <summary>
        /// Starts as an empty view model so the first render has a model to bind to before loading
        /// finishes. OnInitializedAsync replaces it.
        /// </summary>
        private FrameworkOutRecordVM Model = new();

        /// <summary>
        /// Assigned by the component reference capture once the form has rendered.
        /// </summary>
        private ValidateForm vform { get; set; }

        [Parameter] public string id { get; set; }

        /// <summary>
        /// These lists feed the Lookup attribute of the user, customer and project fields. They
        /// stay empty until OnInitializedAsync replaces them.
        /// </summary>
        List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();
        List<SelectedItem> AllFrameworkCustoms = new List<SelectedItem>();
        List<SelectedItem> AllFrameworkProjects = new List<SelectedItem>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", (object)Model);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<Row>(3);
                // Lays the eight display fields out two per row.
                formBuilder.AddAttribute(4, "ItemsPerRow", (object)ItemsPerRow.Two);
                formBuilder.AddAttribute(5, "RowType", (object)RowType.Normal);
                formBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    // Each call uses seven sequence numbers: the component at the start value and
                    // attributes at +1 to +5. Starts step by 7 (7, 14 … 56), so the last block
                    // ends at 61, below the footer's 63.
                    AddDisplay(rowBuilder, 7, AllFrameworkUsers, Model.Entity.UserId, v => Model.Entity.UserId = v, () => Model.Entity.UserId);
                    // Passing a null lookup leaves out the Lookup attribute, so the raw value is
                    // shown.
                    AddDisplay(rowBuilder, 14, null, Model.Entity.City, v => Model.Entity.City = v, () => Model.Entity.City);
                    AddDisplay(rowBuilder, 21, null, Model.Entity.OutStartTime, v => Model.Entity.OutStartTime = v, () => Model.Entity.OutStartTime);
                    AddDisplay(rowBuilder, 28, null, Model.Entity.OutEndTime, v => Model.Entity.OutEndTime = v, () => Model.Entity.OutEndTime);
                    AddDisplay(rowBuilder, 35, null, Model.Entity.OutRecordType, v => Model.Entity.OutRecordType = v, () => Model.Entity.OutRecordType);
                    AddDisplay(rowBuilder, 42, AllFrameworkCustoms, Model.Entity.CustomId, v => Model.Entity.CustomId = v, () => Model.Entity.CustomId);
                    AddDisplay(rowBuilder, 49, AllFrameworkProjects, Model.Entity.ProjectId, v => Model.Entity.ProjectId = v, () => Model.Entity.ProjectId);
                    AddDisplay(rowBuilder, 56, null, Model.Entity.Remark, v => Model.Entity.Remark = v, () => Model.Entity.Remark);
                }));
                formBuilder.CloseComponent();
                formBuilder.OpenElement(63, "div");
                formBuilder.AddAttribute(64, "class", "modal-footer table-modal-footer");
                formBuilder.OpenComponent<Button>(65);
                formBuilder.AddAttribute(66, "Color", (object)Color.Primary);
                formBuilder.AddAttribute(67, "Icon", (object)"fa fa-save");
                formBuilder.AddAttribute(68, "Text", (object)(string)WtmBlazor.Localizer["Sys.Close"]);
                // Clicking the button only runs OnClose; the form is not submitted.
                formBuilder.AddAttribute(69, "OnClick", (object)EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            // Stores the rendered ValidateForm instance in vform.
            builder.AddComponentReferenceCapture(70, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one labelled Display&lt;TValue&gt; bound to a field through its value, change
        /// callback and expression. If lookup is null, sequence+1 is skipped, which is allowed
        /// because sequence numbers only need to increase within a builder.
        /// </summary>
        private void AddDisplay<TValue>(RenderTreeBuilder builder, int sequence, List<SelectedItem> lookup, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenComponent<Display<TValue>>(sequence);
            if (lookup != null)
            {
                builder.AddAttribute(sequence + 1, "Lookup", (object)lookup);
            }
            builder.AddAttribute(sequence + 2, "ShowLabel", (object)(bool?)true);
            builder.AddAttribute(sequence + 3, "Value", (object)value);
            builder.AddAttribute(sequence + 4, "ValueChanged", (object)EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddAttribute(sequence + 5, "ValueExpression", (object)valueExpression);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The three lookup lists load one after another before the record. Each call passes
            // the localized "Sys.All" text as its last argument.
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkUsers"
            , HttpMethodEnum.GET
            , null
            , null
            , null
            , (string)WtmBlazor.Localizer["Sys.All"]
            );
            AllFrameworkCustoms = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkCustoms"
            , HttpMethodEnum.GET
            , null
            , null
            , null
            , (string)WtmBlazor.Localizer["Sys.All"]
            );
            AllFrameworkProjects = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkProjects"
            , HttpMethodEnum.GET
            , null
            , null
            , null
            , (string)WtmBlazor.Localizer["Sys.All"]
            );
            // The route id is appended to the path, so an id of "5" requests
            // "/api/_FrameworkOutRecord/5".
            var rv = await WtmBlazor.Api.CallAPI<FrameworkOutRecordVM>("/api/_FrameworkOutRecord/" + id);
            // If the response carries no Data, the empty model is kept and the dialog shows blank
            // fields instead of failing.
            Model = rv.Data ?? Model;
        }

        public void OnClose()
        {
            // Closes the hosting dialog with a Close result; nothing is saved.
            CloseDialog(DialogResult.Close);
        }
    }
}
