/*
 * Builds a Blazor form page by hand in the render tree for entering a new WTM_BUSINESSVM, with
 * dropdowns, a text input, five status-gated textareas and a save button. On initialization it
 * fills three option lists from the API. Picking a customer then loads that customer's people list
 * and copies the customer's area onto the entity. Choosing a business status re-renders the form,
 * so the IsDisabled methods decide which textarea is editable. Submitting posts the validated form
 * through PostsForm.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;

namespace wtmProject.Shared.Pages
{
    [Route("/BusinessCreate/Create")]
    public class BusinessCreate : BasePage
    {
        /// <summary>
        /// Every input binds straight to Model.Entity, so the submitted form carries whatever the
        /// bindings have written here.
        /// </summary>
        WTM_BUSINESSVM Model = new WTM_BUSINESSVM();

        /// <summary>
        /// Filled by the component reference capture during the first render and handed to
        /// PostsForm on submit.
        /// </summary>
        private ValidateForm? vform = null;

        List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        /// <summary>
        /// Starts empty and is filled only after a customer is picked in OnCascadeBindSelectClick.
        /// </summary>
        List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
        List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();
        List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", Model);
            // Blazor calls Submit only after the ValidateForm finds the model valid.
            builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildFormContent);
            builder.AddComponentReferenceCapture(4, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            string placeHolder = WtmBlazor.Localizer["Sys.PleaseSelect"];

            AddRow(builder, 0, ItemsPerRow.Three, rowBuilder =>
            {
                // The customer select is the only one given a change handler, and that handler is
                // what loads the person list.
                AddSelect(rowBuilder, 0, AllWTM_CUSTOMs, true, placeHolder, Model.Entity.CustomId, value => Model.Entity.CustomId = value, () => Model.Entity.CustomId, OnCascadeBindSelectClick);
                AddSelect(rowBuilder, 1, AllWTM_CUSTOM_PERSONs, false, placeHolder, Model.Entity.VisitObjectId, value => Model.Entity.VisitObjectId = value, () => Model.Entity.VisitObjectId);
                AddSelect(rowBuilder, 2, AllWTM_PROJECTs, false, placeHolder, Model.Entity.ProjectId, value => Model.Entity.ProjectId = value, () => Model.Entity.ProjectId);
                // Items is null here, so AddSelect sets no Items attribute on this enum select.
                AddSelect<BusinessStatusEnum?>(rowBuilder, 3, null, false, placeHolder, Model.Entity.BusinessStatus, value => Model.Entity.BusinessStatus = value, () => Model.Entity.BusinessStatus);

                rowBuilder.OpenComponent<BootstrapInput<string>>(4);
                rowBuilder.AddAttribute(5, "Value", Model.Entity.BusinessName);
                rowBuilder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Entity.BusinessName = value));
                rowBuilder.AddAttribute(7, "ValueExpression", (Expression<Func<string>>)(() => Model.Entity.BusinessName));
                rowBuilder.CloseComponent();
            });
            // The sequence numbers at this level (0, 1, 2 … 20) stay unique and fixed, because
            // each helper wraps its own numbering in a region.
            builder.AddMarkupContent(1, "<br>");
            // Each textarea's disabled flag is worked out on every render, so a status change
            // unlocks a different box. For example, BusinessStatus = 立项商机 leaves only the Proposal
            // box editable.
            AddTextareaRow(builder, 2, IsDisabled1(), Model.Entity.Requirement, value => Model.Entity.Requirement = value, () => Model.Entity.Requirement);
            builder.AddMarkupContent(3, "<br>");
            AddTextareaRow(builder, 4, IsDisabled2(), Model.Entity.Proposal, value => Model.Entity.Proposal = value, () => Model.Entity.Proposal);
            builder.AddMarkupContent(5, "<br>");
            AddTextareaRow(builder, 6, IsDisabled3(), Model.Entity.BusinessProject, value => Model.Entity.BusinessProject = value, () => Model.Entity.BusinessProject);
            builder.AddMarkupContent(7, "<br>");
            AddTextareaRow(builder, 8, IsDisabled4(), Model.Entity.Follow, value => Model.Entity.Follow = value, () => Model.Entity.Follow);
            builder.AddMarkupContent(9, "<br>");
            AddTextareaRow(builder, 10, IsDisabled5(), Model.Entity.Negotiation, value => Model.Entity.Negotiation = value, () => Model.Entity.Negotiation);
            builder.AddMarkupContent(11, "<br>");

            AddRow(builder, 12, ItemsPerRow.Three, rowBuilder =>
            {
                // A null placeholder means AddSelect sets no PlaceHolder for this select.
                AddSelect(rowBuilder, 0, AllFrameworkUsers, true, null, Model.Entity.MarkManageId, value => Model.Entity.MarkManageId = value, () => Model.Entity.MarkManageId);
            });

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "modal-footer table-modal-footer");
            builder.OpenComponent<Button>(15);
            builder.AddAttribute(16, "Color", Color.Primary);
            builder.AddAttribute(17, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(18, "Icon", "fa fa-save");
            builder.AddAttribute(19, "Text", (string)WtmBlazor.Localizer["Sys.Save"]);
            builder.AddAttribute(20, "IsAsync", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void AddRow(RenderTreeBuilder builder, int sequence, ItemsPerRow itemsPerRow, RenderFragment content)
        {
            // The region gives the helper its own sequence space, so the Row's 0–3 cannot clash
            // with numbers the caller uses, even when AddRow is called more than once.
            builder.OpenRegion(sequence);
            builder.OpenComponent<Row>(0);
            builder.AddAttribute(1, "ItemsPerRow", itemsPerRow);
            builder.AddAttribute(2, "RowType", RowType.Normal);
            builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Optional attributes are added only when supplied, so the component keeps its own
        /// defaults for any that are missing. The fixed numbers 1–7 stay stable whichever of them
        /// are skipped.
        /// </summary>
        private void AddSelect<TValue>(RenderTreeBuilder builder, int sequence, List<SelectedItem>? items, bool showSearch, string? placeHolder, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, Func<SelectedItem, Task>? onSelectedItemChanged = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Select<TValue>>(0);
            if (items != null)
            {
                builder.AddAttribute(1, "Items", items);
            }
            if (onSelectedItemChanged != null)
            {
                builder.AddAttribute(2, "OnSelectedItemChanged", onSelectedItemChanged);
            }
            if (showSearch)
            {
                builder.AddAttribute(3, "ShowSearch", true);
            }
            if (placeHolder != null)
            {
                builder.AddAttribute(4, "PlaceHolder", placeHolder);
            }
            builder.AddAttribute(5, "Value", value);
            // An EventCallback whose receiver is this page re-renders the page after the setter
            // runs. That re-render is how the IsDisabled results refresh.
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            // ValueExpression points the form's validation at the bound entity property.
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AddTextareaRow(RenderTreeBuilder builder, int sequence, bool isDisabled, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            // Reuses AddRow with one item per row, so each textarea fills a full-width row inside
            // its own region.
            AddRow(builder, sequence, ItemsPerRow.One, rowBuilder =>
            {
                rowBuilder.OpenComponent<Textarea>(0);
                rowBuilder.AddAttribute(1, "rows", "4");
                rowBuilder.AddAttribute(2, "placeholder", "请输入 ...");
                rowBuilder.AddAttribute(3, "IsDisabled", isDisabled);
                rowBuilder.AddAttribute(4, "Value", value);
                rowBuilder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                rowBuilder.AddAttribute(6, "ValueExpression", valueExpression);
                rowBuilder.CloseComponent();
            });
        }

        protected override async Task OnInitializedAsync()
        {
            // The three lists load one after another before base initialization. Selects render
            // with their initial empty lists until these calls return.
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            // Unlike the two calls above, this one passes no localized placeholder text.
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsersTemp", HttpMethodEnum.GET);
            await base.OnInitializedAsync();
        }


        private async Task OnCascadeBindSelectClick(SelectedItem item)
        {
            // The selected customer's value goes into the query string of both calls.
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId=" + item.Value, HttpMethodEnum.GET);
            var result = await WtmBlazor.Api.CallAPI<WTM_VISIT_PLAN_Temp>("/api/WTM_VISIT_PLAN/GetCustomArea?CustomId=" + item.Value);
            // If the response carries no Data, AreaId is set to null rather than keeping an
            // earlier value.
            Model.Entity.AreaId = result.Data?.AreaId;
            // Needed because this runs as a component callback outside the page's own event flow.
            // Without it, the new person list and area would not show.
            StateHasChanged();
        }

        private async Task Submit(EditContext context)
        {
            // The success message key is the same whatever the response holds.
            await PostsForm(vform, "/api/WTM_BUSINESS/add", (s) => "Sys.OprationSuccess", null, HttpMethodEnum.POST);
        }

        public void OnClose()
        {
            // Closes the hosting dialog with a Close result.
            CloseDialog(DialogResult.Close);
        }

        /// <summary>
        /// Editable when the status is 常规商机 or not yet chosen, so a fresh form opens with only this
        /// box enabled.
        /// </summary>
        public bool IsDisabled1() //需求
        {
            bool isDisabled = true;

            if (Model.Entity.BusinessStatus == BusinessStatusEnum.常规商机 || Model.Entity.BusinessStatus == null)
            {
                isDisabled = false;
            }

            return isDisabled;
        }


        /// <summary>
        /// Editable only when the status is 立项商机. Any other value, null included, keeps it
        /// disabled.
        /// </summary>
        public bool IsDisabled2() //方案
        {
            bool isDisabled = true;
            if (Model.Entity.BusinessStatus == BusinessStatusEnum.立项商机)
            {
                isDisabled = false;
            }
            return isDisabled;
        }

        /// <summary>
        /// Editable only when the status is 跟踪商机.
        /// </summary>
        public bool IsDisabled3() //立项
        {
            bool isDisabled = true;
            if (Model.Entity.BusinessStatus == BusinessStatusEnum.跟踪商机)
            {
                isDisabled = false;
            }
            return isDisabled;
        }

        /// <summary>
        /// Editable only when the status is 报价商机.
        /// </summary>
        public bool IsDisabled4() //跟踪
        {
            bool isDisabled = true;
            if (Model.Entity.BusinessStatus == BusinessStatusEnum.报价商机)
            {
                isDisabled = false;
            }
            return isDisabled;
        }

        /// <summary>
        /// Editable only when the status is 谈判商机. Since each status matches one method, at most one
        /// textarea is enabled at a time.
        /// </summary>
        public bool IsDisabled5() //谈判
        {
            bool isDisabled = true;
            if (Model.Entity.BusinessStatus == BusinessStatusEnum.谈判商机)
            {
                isDisabled = false;
            }
            return isDisabled;
        }
    }
}
