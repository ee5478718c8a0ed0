/*
 * A Blazor page that shows a form for creating an out record and posts it to the server. On
 * initialization it loads three option lists (users, customers, projects) from API endpoints. The
 * render tree binds each input two-way to a field of Model.Entity. When the form passes
 * validation, ValidateForm calls Submit, which posts the form through the vform reference captured
 * during rendering. The close button only closes the hosting dialog.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;
using BootstrapBlazor.Components;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.FrameworkOutRecordVMs;
using wtmProject.Model;
#nullable disable warnings
namespace wtmProject.Shared.Pages._Admin.FrameworkOutRecord
{
    [Route("/_Admin/FrameworkOutRecord/Create")]
    public class Create : BasePage
    {
        /// <summary>
        /// Holds the entity that every input reads and writes. This is the same object handed to
        /// ValidateForm as its Model, so validation and posting both see the values the user
        /// edited.
        /// </summary>
        private FrameworkOutRecordVM Model = new FrameworkOutRecordVM();
        /// <summary>
        /// Set by the reference capture at the end of BuildRenderTree. Submit can only run from the
        /// rendered form, so the reference is already assigned by then.
        /// </summary>
        private ValidateForm? vform { get; set; }
        /// <summary>
        /// The three lists start empty rather than null, so the first render binds empty option
        /// lists while OnInitializedAsync is still waiting on the API.
        /// </summary>
        List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();
        List<SelectedItem> AllFrameworkCustoms = new List<SelectedItem>();
        List<SelectedItem> AllFrameworkProjects = new List<SelectedItem>();

        /// <summary>
        /// The sequence numbers run as fixed literals from 0 to 60. Blazor's diffing matches frames
        /// by these numbers, so they must stay unique and unchanged between renders. A new field
        /// needs numbers that are not already in use.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", (object)Model);
            // ValidateForm calls this only after validation of Model succeeds, so Submit never
            // runs with a form that fails validation.
            builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<Row>(4);
                formBuilder.AddAttribute(5, "ItemsPerRow", ItemsPerRow.Two);
                formBuilder.AddAttribute(6, "RowType", RowType.Normal);
                formBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    // Each input gets a Value/ValueChanged/ValueExpression triple. ValueChanged
                    // writes the user's choice back into Model.Entity. ValueExpression tells the
                    // form which model property the input belongs to, so validation messages
                    // appear next to the right field.
                    rowBuilder.OpenComponent<Select<Guid?>>(8);
                    rowBuilder.AddAttribute(9, "Items", AllFrameworkUsers);
                    rowBuilder.AddAttribute(10, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    rowBuilder.AddAttribute(11, "Value", Model.Entity.UserId);
                    rowBuilder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => { Model.Entity.UserId = value; }));
                    rowBuilder.AddAttribute(13, "ValueExpression", (Expression<Func<Guid?>>)(() => Model.Entity.UserId));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<BootstrapInput<string>>(14);
                    rowBuilder.AddAttribute(15, "Value", Model.Entity.City);
                    rowBuilder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Model.Entity.City = value; }));
                    rowBuilder.AddAttribute(17, "ValueExpression", (Expression<Func<string>>)(() => Model.Entity.City));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<DateTimePicker<DateTime?>>(18);
                    rowBuilder.AddAttribute(19, "Value", Model.Entity.OutStartTime);
                    rowBuilder.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { Model.Entity.OutStartTime = value; }));
                    rowBuilder.AddAttribute(21, "ValueExpression", (Expression<Func<DateTime?>>)(() => Model.Entity.OutStartTime));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<DateTimePicker<DateTime?>>(22);
                    rowBuilder.AddAttribute(23, "Value", Model.Entity.OutEndTime);
                    rowBuilder.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { Model.Entity.OutEndTime = value; }));
                    rowBuilder.AddAttribute(25, "ValueExpression", (Expression<Func<DateTime?>>)(() => Model.Entity.OutEndTime));
                    rowBuilder.CloseComponent();

                    // Unlike the three Guid selects, this enum select is given no Items attribute
                    // in this code.
                    rowBuilder.OpenComponent<Select<OutRecordTypeEnum?>>(26);
                    rowBuilder.AddAttribute(27, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    rowBuilder.AddAttribute(28, "Value", Model.Entity.OutRecordType);
                    rowBuilder.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<OutRecordTypeEnum?>(this, value => { Model.Entity.OutRecordType = value; }));
                    rowBuilder.AddAttribute(30, "ValueExpression", (Expression<Func<OutRecordTypeEnum?>>)(() => Model.Entity.OutRecordType));
                    rowBuilder.CloseComponent();

                    // The customer and project selects use the lists filled in OnInitializedAsync,
                    // in the same way as the user select above.
                    rowBuilder.OpenComponent<Select<Guid?>>(31);
                    rowBuilder.AddAttribute(32, "Items", AllFrameworkCustoms);
                    rowBuilder.AddAttribute(33, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    rowBuilder.AddAttribute(34, "Value", Model.Entity.CustomId);
                    rowBuilder.AddAttribute(35, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => { Model.Entity.CustomId = value; }));
                    rowBuilder.AddAttribute(36, "ValueExpression", (Expression<Func<Guid?>>)(() => Model.Entity.CustomId));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<Select<Guid?>>(37);
                    rowBuilder.AddAttribute(38, "Items", AllFrameworkProjects);
                    rowBuilder.AddAttribute(39, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    rowBuilder.AddAttribute(40, "Value", Model.Entity.ProjectId);
                    rowBuilder.AddAttribute(41, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => { Model.Entity.ProjectId = value; }));
                    rowBuilder.AddAttribute(42, "ValueExpression", (Expression<Func<Guid?>>)(() => Model.Entity.ProjectId));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<BootstrapInput<string>>(43);
                    rowBuilder.AddAttribute(44, "Value", Model.Entity.Remark);
                    rowBuilder.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Model.Entity.Remark = value; }));
                    rowBuilder.AddAttribute(46, "ValueExpression", (Expression<Func<string>>)(() => Model.Entity.Remark));
                    rowBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();

                // The footer sits inside the form's child content, so the submit button below
                // belongs to the form it submits.
                formBuilder.OpenElement(47, "div");
                formBuilder.AddAttribute(48, "class", "modal-footer table-modal-footer");

                formBuilder.OpenComponent<Button>(49);
                formBuilder.AddAttribute(50, "Color", Color.Secondary);
                formBuilder.AddAttribute(51, "Icon", "fa fa-close");
                formBuilder.AddAttribute(52, "Text", (string)WtmBlazor.Localizer["Sys.Close"]);
                // Closing goes through OnClose rather than through form submission, so it skips
                // validation and saves nothing.
                formBuilder.AddAttribute(53, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<Button>(54);
                formBuilder.AddAttribute(55, "Color", Color.Primary);
                // As a submit button it triggers the enclosing form's validation. If validation
                // passes, the OnValidSubmit handler, Submit, runs.
                formBuilder.AddAttribute(56, "ButtonType", ButtonType.Submit);
                formBuilder.AddAttribute(57, "Icon", "fa fa-save");
                formBuilder.AddAttribute(58, "Text", (string)WtmBlazor.Localizer["Sys.Create"]);
                formBuilder.AddAttribute(59, "IsAsync", true);
                formBuilder.CloseComponent();

                formBuilder.CloseElement();
            }));
            // Stores the rendered ValidateForm instance in vform so that Submit can pass it to
            // PostsForm.
            builder.AddComponentReferenceCapture(60, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// The three calls are awaited one after another. Each replaces its initially empty list
        /// with the returned items, and the localized "please select" text is passed as the
        /// placeholder. The base initialization runs last.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkUsers", placeholder: WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllFrameworkCustoms = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkCustoms", placeholder: WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllFrameworkProjects = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkProjects", placeholder: WtmBlazor.Localizer["Sys.PleaseSelect"]);
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// The EditContext argument is not used. Posting goes through the captured vform to the add
        /// endpoint. The callback returns the same localization key, "Sys.OprationSuccess",
        /// whatever value it receives.
        /// </summary>
        private async Task Submit(EditContext context)
        {
            await PostsForm(vform!, "/api/_FrameworkOutRecord/add", (s) =>
            {
                return "Sys.OprationSuccess";
            });
        }

        /// <summary>
        /// Closes the hosting dialog with DialogResult.Close without posting anything.
        /// </summary>
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }
    }
}
