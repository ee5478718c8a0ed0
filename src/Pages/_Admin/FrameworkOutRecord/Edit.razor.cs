/*
 * An edit dialog for one out-record entry, with its form built in code rather than markup. When
 * the component starts, it loads the user, custom and project option lists from the API one after
 * another. It then fetches the record named by the route id into Model. BuildRenderTree binds
 * every input two-way to Model.Entity inside a ValidateForm, and it captures that form into vform.
 * When a submit passes validation, Submit sends vform with a PUT, while the close button only
 * dismisses the dialog.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Threading.Tasks;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.FrameworkOutRecordVMs;
using WtmBlazorUtils;

namespace wtmProject.Shared.Pages._Admin.FrameworkOutRecord
{
    [Route("/_Admin/FrameworkOutRecord/Edit/{id}")]
    public class Edit : BasePage
    {
        /// <summary>
        /// Created up front so the first render, which can happen while OnInitializedAsync is still
        /// awaiting its API calls, has a model to bind. It also stays as the fallback when the
        /// record fetch returns no data.
        /// </summary>
        FrameworkOutRecordVM Model = new();

        [Parameter]
        public string id { get; set; }


        /// <summary>
        /// Each list starts empty so its Select can render before the API answers, and
        /// OnInitializedAsync replaces each one.
        /// </summary>
        List<SelectedItem> AllFrameworkUsers = new();
        List<SelectedItem> AllFrameworkCustoms = new();
        List<SelectedItem> AllFrameworkProjects = new();


        /// <summary>
        /// The integer sequence numbers must stay fixed per call site for Blazor's diffing. Gaps
        /// between them are harmless, but reusing a number or making it depend on runtime values
        /// breaks updates.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", Model);
            builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<Row>(4);
                form.AddAttribute(5, "ItemsPerRow", ItemsPerRow.Two);
                form.AddAttribute(6, "RowType", RowType.Normal);
                form.AddAttribute(7, "ChildContent", (RenderFragment)(row =>
                {
                    // Guid? is used so an unselected value can be null and the placeholder can
                    // show.
                    row.OpenComponent<Select<Guid?>>(8);
                    row.AddAttribute(9, "Items", AllFrameworkUsers);
                    row.AddAttribute(10, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
                    // Value, ValueChanged and ValueExpression together make a two-way binding.
                    // ValueExpression tells ValidateForm which model field this input validates,
                    // so its messages show beside it.
                    row.AddAttribute(11, "Value", Model.Entity.UserId);
                    row.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => Model.Entity.UserId = value));
                    row.AddAttribute(13, "ValueExpression", (Expression<Func<Guid?>>)(() => Model.Entity.UserId));
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInput<string>>(15);
                    row.AddAttribute(16, "Value", Model.Entity.City);
                    row.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Entity.City = value));
                    row.AddAttribute(18, "ValueExpression", (Expression<Func<string>>)(() => Model.Entity.City));
                    row.CloseComponent();

                    row.OpenComponent<DateTimePicker<DateTime?>>(20);
                    row.AddAttribute(21, "Value", Model.Entity.OutStartTime);
                    row.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => Model.Entity.OutStartTime = value));
                    row.AddAttribute(23, "ValueExpression", (Expression<Func<DateTime?>>)(() => Model.Entity.OutStartTime));
                    row.CloseComponent();

                    row.OpenComponent<DateTimePicker<DateTime?>>(25);
                    row.AddAttribute(26, "Value", Model.Entity.OutEndTime);
                    row.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => Model.Entity.OutEndTime = value));
                    row.AddAttribute(28, "ValueExpression", (Expression<Func<DateTime?>>)(() => Model.Entity.OutEndTime));
                    row.CloseComponent();

                    // Unlike the other three selects, no Items list is passed here.
                    row.OpenComponent<Select<OutRecordTypeEnum?>>(30);
                    row.AddAttribute(31, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
                    row.AddAttribute(32, "Value", Model.Entity.OutRecordType);
                    row.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<OutRecordTypeEnum?>(this, value => Model.Entity.OutRecordType = value));
                    row.AddAttribute(34, "ValueExpression", (Expression<Func<OutRecordTypeEnum?>>)(() => Model.Entity.OutRecordType));
                    row.CloseComponent();

                    row.OpenComponent<Select<Guid?>>(36);
                    row.AddAttribute(37, "Items", AllFrameworkCustoms);
                    row.AddAttribute(38, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
                    row.AddAttribute(39, "Value", Model.Entity.CustomId);
                    row.AddAttribute(40, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => Model.Entity.CustomId = value));
                    row.AddAttribute(41, "ValueExpression", (Expression<Func<Guid?>>)(() => Model.Entity.CustomId));
                    row.CloseComponent();

                    row.OpenComponent<Select<Guid?>>(43);
                    row.AddAttribute(44, "Items", AllFrameworkProjects);
                    row.AddAttribute(45, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
                    row.AddAttribute(46, "Value", Model.Entity.ProjectId);
                    row.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => Model.Entity.ProjectId = value));
                    row.AddAttribute(48, "ValueExpression", (Expression<Func<Guid?>>)(() => Model.Entity.ProjectId));
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInput<string>>(50);
                    row.AddAttribute(51, "Value", Model.Entity.Remark);
                    row.AddAttribute(52, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Entity.Remark = value));
                    row.AddAttribute(53, "ValueExpression", (Expression<Func<string>>)(() => Model.Entity.Remark));
                    row.CloseComponent();
                }));
                form.CloseComponent();

                // The footer div lies outside the Row but inside ValidateForm's content, so the
                // submit button below still submits this form.
                form.OpenElement(55, "div");
                form.AddAttribute(56, "class", "modal-footer table-modal-footer");

                form.OpenComponent<Button>(57);
                form.AddAttribute(58, "Color", Color.Primary);
                form.AddAttribute(59, "Icon", "fa fa-save");
                form.AddAttribute(60, "Text", WtmBlazor.Localizer["Sys.Close"].Value);
                // OnClose takes no arguments, so the factory wraps it and the mouse event data is
                // dropped.
                form.AddAttribute(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                form.CloseComponent();

                form.OpenComponent<Button>(63);
                form.AddAttribute(64, "Color", Color.Primary);
                // Because this is a submit button, a click runs form validation. Submit is called
                // only through OnValidSubmit, so it never runs while validation fails.
                form.AddAttribute(65, "ButtonType", ButtonType.Submit);
                form.AddAttribute(66, "Icon", "fa fa-save");
                form.AddAttribute(67, "Text", WtmBlazor.Localizer["Sys.Edit"].Value);
                form.AddAttribute(68, "IsAsync", true);
                form.CloseComponent();

                form.CloseElement();
            }));
            // The reference is assigned after the component renders, so vform is null until the
            // first render completes. Submit depends on it being set.
            builder.AddComponentReferenceCapture(69, reference => vform = (ValidateForm)reference);
            builder.CloseComponent();
        }


        protected override async Task OnInitializedAsync()
        {
            // These three awaits run in order, not in parallel. The placeholder text is passed to
            // each call along with the endpoint.
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkUsers", method: WalkingTec.Mvvm.Core.HttpMethodEnum.GET, placeholder: Localizer["Sys.PleaseSelect"]);
            AllFrameworkCustoms = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkCustoms", method: WalkingTec.Mvvm.Core.HttpMethodEnum.GET, placeholder: Localizer["Sys.PleaseSelect"]);
            AllFrameworkProjects = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkProjects", method: WalkingTec.Mvvm.Core.HttpMethodEnum.GET, placeholder: Localizer["Sys.PleaseSelect"]);

            // Runs after the option lists load, so the selects already have their items when the
            // record's ids are bound.
            var data = await WtmBlazor.Api.CallAPI<FrameworkOutRecordVM>($"/api/_FrameworkOutRecord/{id}");
            // If the response carries no data, the empty model created at construction is kept
            // rather than setting Model to null.
            this.Model = data.Data ?? Model;
            await base.OnInitializedAsync();
        }


        private async Task Submit(EditContext context)
        {
            // PUT sends the form's model to the edit endpoint. The lambda always returns the same
            // localizer key, whatever the response is.
            await PostsForm(vform, $"/api/_FrameworkOutRecord/edit", s=>"Sys.OprationSuccess", null, WalkingTec.Mvvm.Core.HttpMethodEnum.PUT);
        }

        public void OnClose()
        {
            // Closes the hosting dialog with DialogResult.Close and sends nothing to the server.
            CloseDialog(DialogResult.Close);
        }

        /// <summary>
        /// Set only by the reference capture in BuildRenderTree and read in Submit.
        /// </summary>
        ValidateForm vform { get; set; }
    }
}
