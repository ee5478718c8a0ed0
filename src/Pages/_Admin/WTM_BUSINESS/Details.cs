/*
 * Shows one business record, chosen by the route id, as read-only fields inside a dialog.
 * OnInitializedAsync first loads the lookup lists one after another, then fetches the record and
 * swaps it into Model. BuildRenderTree reads Model.Entity and those lists on every render to lay
 * out fifteen Display fields in a two-per-row grid, three of which turn stored Guid values into
 * text through a lookup list. It ends with a footer button that calls OnClose to shut the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using BootstrapBlazor.Components;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;
using wtmProject.Shared;



namespace wtmProject.Shared.Pages._Admin.WTM_BUSINESS
{
    [Route("/_Admin/WTM_BUSINESS/Details/{id}")]
    public partial class Details : BasePage
    {
        private wtmProject.ViewModel._Admin.WTM_BUSINESSVMs.WTM_BUSINESSVM Model = new();
        /// <summary>
        /// Filled by the reference capture in BuildRenderTree once the form has rendered. The null!
        /// initializer only silences the nullable warning, so the field really holds null until
        /// that first render.
        /// </summary>
        private ValidateForm vform { get; set; } = null!;

        /// <summary>
        /// Bound from the {id} segment of the route template and inserted unchanged into the detail
        /// request URL.
        /// </summary>
        [Parameter]
        public string id { get; set; }

        /// <summary>
        /// Each lookup list starts empty so the Display components get a list, not null, on a
        /// render that runs before the API calls return.
        /// </summary>
        private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();

        private List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();

        private List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();

        private List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();

        /// <summary>
        /// Blazor renders once when this method first yields at an incomplete await, and again when
        /// it finishes. The early render therefore shows empty lookups and the placeholder Model.
        /// The calls are awaited one by one, so the total wait is the sum of all five requests.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            // The first three lists pass the localized "Sys.All" text as the last argument, while
            // the user list passes null.
            this.AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, (string)WtmBlazor.Localizer["Sys.All"]);

            this.AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_CUSTOM_PERSONs", HttpMethodEnum.GET, null, null, null, (string)WtmBlazor.Localizer["Sys.All"]);

            this.AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, (string)WtmBlazor.Localizer["Sys.All"]);

            // Users come from the WTM_VISIT_PLAN route rather than WTM_BUSINESS. This list feeds
            // the MarkManageId display.
            this.AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, null);
            // If the response's Data is null, ?? keeps the current placeholder Model.
            // BuildRenderTree then still has an object to read and shows empty values instead of
            // throwing.
            this.Model = (await WtmBlazor.Api.CallAPI<WTM_BUSINESSVM>($"/api/WTM_BUSINESS/{id}")).Data ?? Model;

        }

        /// <summary>
        /// Wired to the footer button's OnClick. The parameterless method fits the MouseEventArgs
        /// callback because the factory accepts an Action.
        /// </summary>
        public void OnClose()
        {
            // 关闭对话框
            CloseDialog(DialogResult.Close);
        }

        /// <summary>
        /// Each sequence number is a fixed constant tied to its place in the code, and the numbers
        /// rise from 0 to 107. Blazor diffs renders by these numbers, so computing them at run time
        /// or reusing one would break how changes are matched.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<ValidateForm>(0);
            // The form gets the same Model instance that every Display below reads from.
            __builder.AddAttribute(1, nameof(ValidateForm.Model), Model);
            // The child content gets its own builder parameter, __builder2, so it does not shadow
            // the outer builder inside the lambda.
            __builder.AddAttribute(2, nameof(ValidateForm.ChildContent), (RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Row>(3);
                // Two items per row with fifteen Display fields gives seven full rows and an
                // eighth row holding only ProcessStr.
                __builder2.AddAttribute(4, nameof(Row.ItemsPerRow), ItemsPerRow.Two);
                __builder2.AddAttribute(5, nameof(Row.RowType), RowType.Normal);
                __builder2.AddAttribute(6, nameof(Row.ChildContent), (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<Display<string>>(7);
                    __builder3.AddAttribute(8, nameof(Display<string>.ShowLabel), true);
                    __builder3.AddAttribute(9, nameof(Display<string>.Value), Model.Entity.Year);
                    // If the component raises ValueChanged, the lambda writes the value back into
                    // Model.Entity. Because the receiver is this, the page re-renders afterwards.
                    __builder3.AddAttribute(10, nameof(Display<string>.ValueChanged), EventCallback.Factory.Create<string>(this, __value => Model.Entity.Year = __value));
                    // The expression names the bound property itself, not its current value, so
                    // the component can tie itself to that field of Model.Entity.
                    __builder3.AddAttribute(11, nameof(Display<string>.ValueExpression), (Expression<Func<string>>)(() => Model.Entity.Year));
                    __builder3.CloseComponent();
                    // Inserts whitespace text between components. It takes its own sequence number
                    // so the numbers around it stay unique.
                    __builder3.AddMarkupContent(12, "\r\n        ");

                    __builder3.OpenComponent<Display<string>>(13);
                    __builder3.AddAttribute(14, nameof(Display<string>.ShowLabel), true);
                    __builder3.AddAttribute(15, nameof(Display<string>.Value), Model.Entity.Month);
                    __builder3.AddAttribute(16, nameof(Display<string>.ValueChanged), EventCallback.Factory.Create<string>(this, __value => Model.Entity.Month = __value));
                    __builder3.AddAttribute(17, nameof(Display<string>.ValueExpression), (Expression<Func<string>>)(() => Model.Entity.Month));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(18, "\r\n            ");

                    __builder3.OpenComponent<Display<Guid?>>(19);
                    // With a Lookup, the Display shows the text of the SelectedItem whose value
                    // matches CustomId instead of the raw Guid. Until the list loads, no entry can
                    // match.
                    __builder3.AddAttribute(20, nameof(Display<Guid?>.Lookup), AllWTM_CUSTOMs);
                    __builder3.AddAttribute(21, nameof(Display<Guid?>.ShowLabel), true);
                    __builder3.AddAttribute(22, nameof(Display<Guid?>.Value), Model.Entity.CustomId);
                    __builder3.AddAttribute(23, nameof(Display<Guid?>.ValueChanged), EventCallback.Factory.Create<Guid?>(this, __value => Model.Entity.CustomId = __value));
                    __builder3.AddAttribute(24, nameof(Display<Guid?>.ValueExpression), (Expression<Func<Guid?>>)(() => Model.Entity.CustomId));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(25, "\r\n        ");

                    __builder3.OpenComponent<Display<Guid?>>(26);
                    // Uses the user list loaded from the WTM_VISIT_PLAN route to show MarkManageId
                    // as a name.
                    __builder3.AddAttribute(27, nameof(Display<Guid?>.Lookup), AllFrameworkUsers);
                    __builder3.AddAttribute(28, nameof(Display<Guid?>.ShowLabel), true);
                    __builder3.AddAttribute(29, nameof(Display<Guid?>.Value), Model.Entity.MarkManageId);
                    __builder3.AddAttribute(30, nameof(Display<Guid?>.ValueChanged), EventCallback.Factory.Create<Guid?>(this, __value => Model.Entity.MarkManageId = __value));
                    __builder3.AddAttribute(31, nameof(Display<Guid?>.ValueExpression), (Expression<Func<Guid?>>)(() => Model.Entity.MarkManageId));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(32, "\r\n        ");

                    __builder3.OpenComponent<Display<Guid?>>(33);
                    // Shows ProjectId as text through the project list in the same way.
                    __builder3.AddAttribute(34, nameof(Display<Guid?>.Lookup), AllWTM_PROJECTs);
                    __builder3.AddAttribute(35, nameof(Display<Guid?>.ShowLabel), true);
                    __builder3.AddAttribute(36, nameof(Display<Guid?>.Value), Model.Entity.ProjectId);
                    __builder3.AddAttribute(37, nameof(Display<Guid?>.ValueChanged), EventCallback.Factory.Create<Guid?>(this, __value => Model.Entity.ProjectId = __value));
                    __builder3.AddAttribute(38, nameof(Display<Guid?>.ValueExpression), (Expression<Func<Guid?>>)(() => Model.Entity.ProjectId));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(39, "\r\n           ");

                    __builder3.OpenComponent<Display<string>>(40);
                    __builder3.AddAttribute(41, nameof(Display<string>.ShowLabel), true);
                    __builder3.AddAttribute(42, nameof(Display<string>.Value), Model.Entity.BusinessName);
                    __builder3.AddAttribute(43, nameof(Display<string>.ValueChanged), EventCallback.Factory.Create<string>(this, __value => Model.Entity.BusinessName = __value));
                    __builder3.AddAttribute(44, nameof(Display<string>.ValueExpression), (Expression<Func<string>>)(() => Model.Entity.BusinessName));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(45, "\r\n        ");

                    // The nullable enum type lets a record with no source set still bind. No
                    // lookup is given, so the enum value itself is what gets shown.
                    __builder3.OpenComponent<Display<BusinessSourceEnum?>>(46);
                    __builder3.AddAttribute(47, nameof(Display<BusinessSourceEnum?>.ShowLabel), true);
                    __builder3.AddAttribute(48, nameof(Display<BusinessSourceEnum?>.Value), Model.Entity.BusinessSource);
                    __builder3.AddAttribute(49, nameof(Display<BusinessSourceEnum?>.ValueChanged), EventCallback.Factory.Create<BusinessSourceEnum?>(this, __value => Model.Entity.BusinessSource = __value));
                    __builder3.AddAttribute(50, nameof(Display<BusinessSourceEnum?>.ValueExpression), (Expression<Func<BusinessSourceEnum?>>)(() => Model.Entity.BusinessSource));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(51, "\r\n        ");

                    __builder3.OpenComponent<Display<BusinessStatusEnum?>>(52);
                    __builder3.AddAttribute(53, nameof(Display<BusinessStatusEnum?>.ShowLabel), true);
                    __builder3.AddAttribute(54, nameof(Display<BusinessStatusEnum?>.Value), Model.Entity.BusinessStatus);
                    __builder3.AddAttribute(55, nameof(Display<BusinessStatusEnum?>.ValueChanged), EventCallback.Factory.Create<BusinessStatusEnum?>(this, __value => Model.Entity.BusinessStatus = __value));
                    __builder3.AddAttribute(56, nameof(Display<BusinessStatusEnum?>.ValueExpression), (Expression<Func<BusinessStatusEnum?>>)(() => Model.Entity.BusinessStatus));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(57, "\r\n        ");

                    __builder3.OpenComponent<Display<string>>(58);
                    __builder3.AddAttribute(59, nameof(Display<string>.ShowLabel), true);
                    __builder3.AddAttribute(60, nameof(Display<string>.Value), Model.Entity.ProjectTarget);
                    __builder3.AddAttribute(61, nameof(Display<string>.ValueChanged), EventCallback.Factory.Create<string>(this, __value => Model.Entity.ProjectTarget = __value));
                    __builder3.AddAttribute(62, nameof(Display<string>.ValueExpression), (Expression<Func<string>>)(() => Model.Entity.ProjectTarget));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(63, "\r\n        ");

                    __builder3.OpenComponent<Display<string>>(64);
                    __builder3.AddAttribute(65, nameof(Display<string>.ShowLabel), true);
                    // DealRate is a string on the entity, so it is shown exactly as stored, with
                    // no number formatting.
                    __builder3.AddAttribute(66, nameof(Display<string>.Value), Model.Entity.DealRate);
                    __builder3.AddAttribute(67, nameof(Display<string>.ValueChanged), EventCallback.Factory.Create<string>(this, __value => Model.Entity.DealRate = __value));
                    __builder3.AddAttribute(68, nameof(Display<string>.ValueExpression), (Expression<Func<string>>)(() => Model.Entity.DealRate));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(69, "\r\n        ");

                    __builder3.OpenComponent<Display<DateTime?>>(70);
                    // The "yyyy-MM" format drops day and time, leaving a four-digit year, a hyphen
                    // and a two-digit month. Unlike the other fields, the two date displays do not
                    // set ShowLabel.
                    __builder3.AddAttribute(71, nameof(Display<DateTime?>.FormatString), "yyyy-MM");
                    __builder3.AddAttribute(72, nameof(Display<DateTime?>.Value), Model.Entity.PreSignDate);
                    __builder3.AddAttribute(73, nameof(Display<DateTime?>.ValueChanged), EventCallback.Factory.Create<DateTime?>(this, __value => Model.Entity.PreSignDate = __value));
                    __builder3.AddAttribute(74, nameof(Display<DateTime?>.ValueExpression), (Expression<Func<DateTime?>>)(() => Model.Entity.PreSignDate));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(75, "\r\n        ");

                    __builder3.OpenComponent<Display<DateTime?>>(76);
                    // Uses the same year-month format as PreSignDate, so both dates line up in the
                    // same shape.
                    __builder3.AddAttribute(77, nameof(Display<DateTime?>.FormatString), "yyyy-MM");
                    __builder3.AddAttribute(78, nameof(Display<DateTime?>.Value), Model.Entity.ActSignDate);
                    __builder3.AddAttribute(79, nameof(Display<DateTime?>.ValueChanged), EventCallback.Factory.Create<DateTime?>(this, __value => Model.Entity.ActSignDate = __value));
                    __builder3.AddAttribute(80, nameof(Display<DateTime?>.ValueExpression), (Expression<Func<DateTime?>>)(() => Model.Entity.ActSignDate));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(81, "\r\n        ");

                    __builder3.OpenComponent<Display<string>>(82);
                    __builder3.AddAttribute(83, nameof(Display<string>.ShowLabel), true);
                    __builder3.AddAttribute(84, nameof(Display<string>.Value), Model.Entity.DealCycle);
                    __builder3.AddAttribute(85, nameof(Display<string>.ValueChanged), EventCallback.Factory.Create<string>(this, __value => Model.Entity.DealCycle = __value));
                    __builder3.AddAttribute(86, nameof(Display<string>.ValueExpression), (Expression<Func<string>>)(() => Model.Entity.DealCycle));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(87, "\r\n        ");

                    __builder3.OpenComponent<Display<string>>(88);
                    __builder3.AddAttribute(89, nameof(Display<string>.ShowLabel), true);
                    // DealMoney is also a string, so no currency or digit formatting is applied.
                    __builder3.AddAttribute(90, nameof(Display<string>.Value), Model.Entity.DealMoney);
                    __builder3.AddAttribute(91, nameof(Display<string>.ValueChanged), EventCallback.Factory.Create<string>(this, __value => Model.Entity.DealMoney = __value));
                    __builder3.AddAttribute(92, nameof(Display<string>.ValueExpression), (Expression<Func<string>>)(() => Model.Entity.DealMoney));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(93, "\r\n        ");

                    __builder3.OpenComponent<Display<string>>(94);
                    __builder3.AddAttribute(95, nameof(Display<string>.ShowLabel), true);
                    __builder3.AddAttribute(96, nameof(Display<string>.Value), Model.Entity.ProcessStr);
                    __builder3.AddAttribute(97, nameof(Display<string>.ValueChanged), EventCallback.Factory.Create<string>(this, __value => Model.Entity.ProcessStr = __value));
                    __builder3.AddAttribute(98, nameof(Display<string>.ValueExpression), (Expression<Func<string>>)(() => Model.Entity.ProcessStr));
                    __builder3.CloseComponent();
                }));
                // Closes the Row before the footer opens, so the footer sits below the grid rather
                // than becoming a grid cell.
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(99, "\r\n    ");

                // A plain HTML div, not a component. Its class string is passed through as-is for
                // the dialog footer styling.
                __builder2.OpenElement(100, "div");
                __builder2.AddAttribute(101, "class", "modal-footer table-modal-footer");
                {
                    __builder2.OpenComponent<Button>(102);
                    __builder2.AddAttribute(103, nameof(Button.Color), Color.Primary);
                    __builder2.AddAttribute(104, nameof(Button.Icon), "fa fa-save");
                    // The button caption comes from the localizer's "Sys.Close" key and is cast to
                    // string so the Text parameter gets plain text.
                    __builder2.AddAttribute(105, nameof(Button.Text), (string)WtmBlazor.Localizer["Sys.Close"]);
                    // Passing this as the receiver makes the page re-render after the click
                    // handler runs.
                    __builder2.AddAttribute(106, nameof(Button.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                    __builder2.CloseComponent();
                }
                // Closes the footer div that was opened with OpenElement. Elements need
                // CloseElement, which is separate from CloseComponent.
                __builder2.CloseElement();
            }));
            // Blazor requires all attributes to come before the reference capture, and the capture
            // must come before CloseComponent. Moving this line above the attributes or after the
            // close would break the build of the render tree.
            __builder.AddComponentReferenceCapture(107, __value => vform = (BootstrapBlazor.Components.ValidateForm)__value);
            __builder.CloseComponent();

        }

    }
}
