/*
 * Shows a combined read-only report for one customer: a search row picks a customer name, and a
 * tabbed form lists that customer's basic data with contacts, visit plans, business items and
 * contracts. The route segment seeds the search name. OnInitializedAsync loads two lookup lists
 * and then the customer data, and DoSearch repeats that data fetch when the search button is
 * clicked. Both fetches replace Model and copy its four collections into the fields the tables are
 * bound to, so the tables read those fields while the basic fields read Model directly. Row
 * buttons in the business and contract tabs open a detail dialog for the clicked row.
 */
using System.Linq.Expressions;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using WalkingTec.Mvvm.Core.Extensions;
using System.Collections;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;
using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using System.Collections.Generic;

namespace wtmProject.Shared.Pages;
/// <summary>
/// The {id} segment has no optional marker, so this page only matches URLs that carry a value after
/// Report/. That value is bound to the id parameter below.
/// </summary>
[Route("/CustomReport/Report/{id}")]

public class CustomReport : BasePage
{
    /// <summary>
    /// Holds the customer record shown by the tabbed form. Each fetch replaces it as a whole,
    /// falling back to a fresh instance when the API returns no data. Until the first fetch
    /// finishes, rendering reads this initial instance.
    /// </summary>
    private WTM_CUSTOM_Temp Model = new();
    /// <summary>
    /// Backs only the search form. Its CustomAllName is seeded from the route, changed by the
    /// dropdown, and sent as the name query value by both fetches.
    /// </summary>
    private WTM_CUSTOMSearcher SearchModel = new WTM_CUSTOMSearcher();
   
    /// <summary>
    /// Filled from the route before OnInitializedAsync runs, and read only there. Blazor reuses the
    /// component instance when only the route value changes and does not call OnInitializedAsync
    /// again, so a new id in the same instance does not trigger a new fetch.
    /// </summary>
    [Parameter]
    public string id { get; set; }
    [Inject]
    private NavigationManager NavigationManager { get; set; }
    /// <summary>
    /// Used once, to call the browser-side setTabTitle function during initialization.
    /// </summary>
    [Inject]
    private IJSRuntime jsRuntime { get; set; }
    /// <summary>
    /// Set by the reference capture attached to the second ValidateForm, so it refers to the
    /// customer info form and not the search form. It stays null until that form has rendered once.
    /// </summary>
    private ValidateForm vform { get; set; }

    /// <summary>
    /// Builds the whole page by hand with RenderTreeBuilder: the search form, a line break, then
    /// the info form holding four tabs. Sequence numbers are literal constants so Blazor's diff can
    /// match each frame to the same source position on every render. They rise in source order, and
    /// the gaps between them do no harm.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The search form validates against SearchModel. It has no submit handler here; searching
        // runs only through the button's click callback.
        builder.OpenComponent<ValidateForm>(0);
        builder.AddAttribute(1, "Model", SearchModel);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(searchForm =>
        {
            searchForm.OpenComponent<Row>(3);
            // Two items per inline row, so the dropdown and the search button sit side by side.
            searchForm.AddAttribute(4, "ItemsPerRow", ItemsPerRow.Two);
            searchForm.AddAttribute(5, "RowType", RowType.Inline);
            searchForm.AddAttribute(6, "ChildContent", (RenderFragment)(searchRow =>
            {
                searchRow.OpenComponent<Select<string>>(7);
                // Options come from AllWTM_CUSTOMs. That list is empty until OnInitializedAsync
                // fills it, so the dropdown has no entries on the first render.
                searchRow.AddAttribute(8, "Items", AllWTM_CUSTOMs);
                searchRow.AddAttribute(9, "ShowSearch", true);
                // Shown while no value is selected, using the same localized Sys.All text that is
                // passed to the lookup calls.
                searchRow.AddAttribute(10, "PlaceHolder", WtmBlazor.Localizer["Sys.All"].Value);
                searchRow.AddAttribute(11, "Value", SearchModel.CustomAllName);
                // Writes the chosen item's value straight into SearchModel.CustomAllName. Nothing
                // is fetched at this point; the new name is used only when the button is pressed.
                searchRow.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchModel.CustomAllName = value));
                // Lets the component locate the bound property, which is what its label and
                // validation lookups rely on.
                searchRow.AddAttribute(13, "ValueExpression", (Expression<Func<string>>)(() => SearchModel.CustomAllName));
                searchRow.CloseComponent();

                searchRow.OpenComponent<Button>(15);
                searchRow.AddAttribute(16, "Color", Color.Primary);
                searchRow.AddAttribute(17, "Icon", "fa fa-search");
                searchRow.AddAttribute(18, "Text", WtmBlazor.Localizer["Sys.Search"].Value);
                // Clicking runs DoSearch. Because the callback is created with this component as
                // its receiver, Blazor re-renders the page after DoSearch's task completes, and
                // that re-render is what shows the refreshed Model and tables.
                searchRow.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
                searchRow.CloseComponent();
            }));
            searchForm.CloseComponent();
        }));
        builder.CloseComponent();

        // Plain markup spacer between the two forms.
        builder.AddMarkupContent(20, "<br>");

        // Bound to Model. Model is reassigned on every fetch, so this form receives the new
        // instance on the next render rather than having its values edited in place.
        builder.OpenComponent<ValidateForm>(21);
        builder.AddAttribute(22, "Model", Model);
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(infoForm =>
        {
            infoForm.OpenComponent<Tab>(24);
            // Draws the tab strip in the bordered card style.
            infoForm.AddAttribute(25, "IsBorderCard", true);
            infoForm.AddAttribute(26, "ChildContent", (RenderFragment)(tabs =>
            {
                // basic information tab
                tabs.OpenComponent<TabItem>(27);
                // Each tab title is looked up through the Localizer, so the labels follow the
                // current culture.
                tabs.AddAttribute(28, "Text", WtmBlazor.Localizer["_Admin.BasicInfo"].Value);
                tabs.AddAttribute(29, "ChildContent", (RenderFragment)(basic =>
                {
                    basic.OpenComponent<Row>(30);
                    basic.AddAttribute(31, "ItemsPerRow", ItemsPerRow.Two);
                    basic.AddAttribute(32, "RowType", RowType.Normal);
                    basic.AddAttribute(33, "ChildContent", (RenderFragment)(row =>
                    {
                        // Display renders a value read-only. The ValueChanged callbacks keep the
                        // usual binding shape, and ShowLabel draws a caption for the property
                        // named by ValueExpression.
                        row.OpenComponent<Display<string>>(34);
                        row.AddAttribute(35, "ShowLabel", (bool?)true);
                        // Every field in this row dereferences Model.CustomInfo. Rendering
                        // therefore expects that nested object to exist on whatever Model
                        // currently holds, including the initial instance.
                        row.AddAttribute(36, "Value", Model.CustomInfo.CustomAllName);
                        row.AddAttribute(37, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.CustomInfo.CustomAllName = value));
                        row.AddAttribute(38, "ValueExpression", (Expression<Func<string>>)(() => Model.CustomInfo.CustomAllName));
                        row.CloseComponent();

                        row.OpenComponent<Display<string>>(40);
                        row.AddAttribute(41, "ShowLabel", (bool?)true);
                        row.AddAttribute(42, "Value", Model.CustomInfo.CustomShortName);
                        row.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.CustomInfo.CustomShortName = value));
                        row.AddAttribute(44, "ValueExpression", (Expression<Func<string>>)(() => Model.CustomInfo.CustomShortName));
                        row.CloseComponent();

                        // The enum is passed as its nullable type, so a customer with no class set
                        // shows an empty value instead of the first enum member.
                        row.OpenComponent<Display<CustomClassEnum?>>(46);
                        row.AddAttribute(47, "ShowLabel", (bool?)true);
                        row.AddAttribute(48, "Value", Model.CustomInfo.CustomClass);
                        row.AddAttribute(49, "ValueChanged", EventCallback.Factory.Create<CustomClassEnum?>(this, value => Model.CustomInfo.CustomClass = value));
                        row.AddAttribute(50, "ValueExpression", (Expression<Func<CustomClassEnum?>>)(() => Model.CustomInfo.CustomClass));
                        row.CloseComponent();

                        row.OpenComponent<Display<string>>(52);
                        row.AddAttribute(53, "ShowLabel", (bool?)true);
                        row.AddAttribute(54, "Value", Model.CustomInfo.ParentUnit);
                        row.AddAttribute(55, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.CustomInfo.ParentUnit = value));
                        row.AddAttribute(56, "ValueExpression", (Expression<Func<string>>)(() => Model.CustomInfo.ParentUnit));
                        row.CloseComponent();

                        row.OpenComponent<Display<EnterprisesTypeEnum?>>(58);
                        row.AddAttribute(59, "ShowLabel", (bool?)true);
                        row.AddAttribute(60, "Value", Model.CustomInfo.EnterprisesType);
                        row.AddAttribute(61, "ValueChanged", EventCallback.Factory.Create<EnterprisesTypeEnum?>(this, value => Model.CustomInfo.EnterprisesType = value));
                        row.AddAttribute(62, "ValueExpression", (Expression<Func<EnterprisesTypeEnum?>>)(() => Model.CustomInfo.EnterprisesType));
                        row.CloseComponent();

                        // AreaId is a Guid. The Lookup list maps it to readable text by matching
                        // it against the SelectedItem values, so before the areas load, or for an
                        // id missing from that list, there is no matching entry to show.
                        row.OpenComponent<Display<Guid?>>(64);
                        row.AddAttribute(65, "ShowLabel", (bool?)true);
                        row.AddAttribute(66, "Lookup", AllWTM_AREAs);
                        row.AddAttribute(67, "Value", Model.CustomInfo.AreaId);
                        row.AddAttribute(68, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => Model.CustomInfo.AreaId = value));
                        row.AddAttribute(69, "ValueExpression", (Expression<Func<Guid?>>)(() => Model.CustomInfo.AreaId));
                        row.CloseComponent();

                        row.OpenComponent<Display<string>>(71);
                        row.AddAttribute(72, "ShowLabel", (bool?)true);
                        row.AddAttribute(73, "Value", Model.CustomInfo.CreateBy);
                        row.AddAttribute(74, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.CustomInfo.CreateBy = value));
                        row.AddAttribute(75, "ValueExpression", (Expression<Func<string>>)(() => Model.CustomInfo.CreateBy));
                        row.CloseComponent();

                        row.OpenComponent<Display<DateTime?>>(77);
                        row.AddAttribute(78, "ShowLabel", (bool?)true);
                        // Shows the creation time as year-month-day only, dropping the time of
                        // day.
                        row.AddAttribute(79, "FormatString", "yyyy-MM-dd");
                        row.AddAttribute(80, "Value", Model.CustomInfo.CreateTime);
                        row.AddAttribute(81, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => Model.CustomInfo.CreateTime = value));
                        row.AddAttribute(82, "ValueExpression", (Expression<Func<DateTime?>>)(() => Model.CustomInfo.CreateTime));
                        row.CloseComponent();
                    }));
                    basic.CloseComponent();

                    basic.AddMarkupContent(83, "<br>");

                    // The contact list is fed from CustomPersons rather than from Model directly.
                    // Paging is off, so every contact appears in one list, and toolbar, selection
                    // and row buttons are all hidden, which makes the table read-only.
                    basic.OpenComponent<Table<WTM_CUSTOM_PERSON>>(84);
                    basic.AddAttribute(85, "IsPagination", false);
                    basic.AddAttribute(86, "IsStriped", false);
                    basic.AddAttribute(87, "IsBordered", true);
                    basic.AddAttribute(88, "IsMultipleSelect", false);
                    basic.AddAttribute(89, "ShowToolbar", false);
                    basic.AddAttribute(90, "ShowExtendButtons", false);
                    basic.AddAttribute(91, "ShowSkeleton", true);
                    // Null until the first fetch assigns it.
                    basic.AddAttribute(92, "Items", CustomPersons);
                    // Writes back any collection the table reports, keeping the field and the
                    // table in agreement.
                    basic.AddAttribute(93, "ItemsChanged", EventCallback.Factory.Create<IEnumerable<WTM_CUSTOM_PERSON>>(this, value => CustomPersons = value));
                    // The table invokes this template once per row, passing the row as context.
                    // Each column pairs the cell value with an expression naming the property; the
                    // table uses that expression to find the column's header text.
                    basic.AddAttribute(94, "TableColumns", (RenderFragment<WTM_CUSTOM_PERSON>)(context => columns =>
                    {
                        columns.OpenComponent<TableColumn<WTM_CUSTOM_PERSON, string>>(95);
                        columns.AddAttribute(96, "Field", context.PersonName);
                        columns.AddAttribute(97, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.PersonName = value));
                        columns.AddAttribute(98, "FieldExpression", (Expression<Func<string>>)(() => context.PersonName));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_CUSTOM_PERSON, string>>(100);
                        columns.AddAttribute(101, "Field", context.PersonPhone);
                        columns.AddAttribute(102, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.PersonPhone = value));
                        columns.AddAttribute(103, "FieldExpression", (Expression<Func<string>>)(() => context.PersonPhone));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_CUSTOM_PERSON, string>>(105);
                        columns.AddAttribute(106, "Field", context.PersonPost);
                        columns.AddAttribute(107, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.PersonPost = value));
                        columns.AddAttribute(108, "FieldExpression", (Expression<Func<string>>)(() => context.PersonPost));
                        columns.CloseComponent();
                    }));
                    basic.CloseComponent();
                }));
                tabs.CloseComponent();

                // visit record tab
                tabs.OpenComponent<TabItem>(110);
                tabs.AddAttribute(111, "Text", WtmBlazor.Localizer["_Admin.VisitRecord"].Value);
                tabs.AddAttribute(112, "ChildContent", (RenderFragment)(visit =>
                {
                    // Visit plans for the customer, with the same read-only settings as the
                    // contact table: no paging, toolbar, selection or row buttons.
                    visit.OpenComponent<Table<WTM_VISIT_PLAN_View>>(113);
                    visit.AddAttribute(114, "IsPagination", false);
                    visit.AddAttribute(115, "IsStriped", false);
                    visit.AddAttribute(116, "IsBordered", true);
                    visit.AddAttribute(117, "IsMultipleSelect", false);
                    visit.AddAttribute(118, "ShowToolbar", false);
                    visit.AddAttribute(119, "ShowExtendButtons", false);
                    visit.AddAttribute(120, "ShowSkeleton", true);
                    visit.AddAttribute(121, "Items", VisitRecords);
                    visit.AddAttribute(122, "ItemsChanged", EventCallback.Factory.Create<IEnumerable<WTM_VISIT_PLAN_View>>(this, value => VisitRecords = value));
                    visit.AddAttribute(123, "TableColumns", (RenderFragment<WTM_VISIT_PLAN_View>)(context => columns =>
                    {
                        columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, string>>(124);
                        // The _view properties are display texts that arrive already resolved in
                        // the view model, so no lookup list is needed for them.
                        columns.AddAttribute(125, "Field", context.Name_view);
                        columns.AddAttribute(126, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.Name_view = value));
                        columns.AddAttribute(127, "FieldExpression", (Expression<Func<string>>)(() => context.Name_view));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, string>>(129);
                        columns.AddAttribute(130, "Field", context.CustomAllName_view);
                        columns.AddAttribute(131, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.CustomAllName_view = value));
                        columns.AddAttribute(132, "FieldExpression", (Expression<Func<string>>)(() => context.CustomAllName_view));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, string>>(134);
                        columns.AddAttribute(135, "Field", context.PersonName_view);
                        columns.AddAttribute(136, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.PersonName_view = value));
                        columns.AddAttribute(137, "FieldExpression", (Expression<Func<string>>)(() => context.PersonName_view));
                        columns.CloseComponent();

                        // Visit start and end are formatted date-only, so two times on the same
                        // day show the same text.
                        columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, DateTime?>>(139);
                        columns.AddAttribute(140, "FormatString", "yyyy-MM-dd");
                        columns.AddAttribute(141, "Field", context.VisitStartTime);
                        columns.AddAttribute(142, "FieldChanged", EventCallback.Factory.Create<DateTime?>(this, value => context.VisitStartTime = value));
                        columns.AddAttribute(143, "FieldExpression", (Expression<Func<DateTime?>>)(() => context.VisitStartTime));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, DateTime?>>(145);
                        columns.AddAttribute(146, "FormatString", "yyyy-MM-dd");
                        columns.AddAttribute(147, "Field", context.VisitEndTime);
                        columns.AddAttribute(148, "FieldChanged", EventCallback.Factory.Create<DateTime?>(this, value => context.VisitEndTime = value));
                        columns.AddAttribute(149, "FieldExpression", (Expression<Func<DateTime?>>)(() => context.VisitEndTime));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, string>>(151);
                        // Cuts long visit target text short to keep the row on one line.
                        columns.AddAttribute(152, "TextEllipsis", true);
                        columns.AddAttribute(153, "Field", context.VisitTarget);
                        columns.AddAttribute(154, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.VisitTarget = value));
                        columns.AddAttribute(155, "FieldExpression", (Expression<Func<string>>)(() => context.VisitTarget));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, string>>(157);
                        columns.AddAttribute(158, "Field", context.VisitPersons);
                        columns.AddAttribute(159, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.VisitPersons = value));
                        columns.AddAttribute(160, "FieldExpression", (Expression<Func<string>>)(() => context.VisitPersons));
                        columns.CloseComponent();
                    }));
                    visit.CloseComponent();
                }));
                tabs.CloseComponent();

                // business information tab
                tabs.OpenComponent<TabItem>(162);
                tabs.AddAttribute(163, "Text", WtmBlazor.Localizer["_Admin.BusinessInfo"].Value);
                tabs.AddAttribute(164, "ChildContent", (RenderFragment)(business =>
                {
                    // Business items for the customer, read-only and without paging.
                    business.OpenComponent<Table<WTM_BUSINESS_View>>(165);
                    business.AddAttribute(166, "IsPagination", false);
                    business.AddAttribute(167, "IsStriped", false);
                    business.AddAttribute(168, "IsBordered", true);
                    business.AddAttribute(169, "IsMultipleSelect", false);
                    business.AddAttribute(170, "ShowToolbar", false);
                    // Extend buttons are switched on, while the default, edit and delete buttons
                    // are switched off. The row button area is thus left holding only what
                    // RowButtonTemplate renders.
                    business.AddAttribute(171, "ShowExtendButtons", true);
                    business.AddAttribute(172, "ShowSkeleton", true);
                    business.AddAttribute(173, "ShowDefaultButtons", false);
                    business.AddAttribute(174, "ShowExtendEditButton", false);
                    business.AddAttribute(175, "ShowExtendDeleteButton", false);
                    business.AddAttribute(176, "Items", BusinessInfos);
                    business.AddAttribute(177, "ItemsChanged", EventCallback.Factory.Create<IEnumerable<WTM_BUSINESS_View>>(this, value => BusinessInfos = value));
                    business.AddAttribute(178, "TableColumns", (RenderFragment<WTM_BUSINESS_View>)(context => columns =>
                    {
                        // Hidden column. The details button reads context.ID directly, not this
                        // column.
                        columns.OpenComponent<TableColumn<WTM_BUSINESS_View, Guid>>(179);
                        columns.AddAttribute(180, "Visible", false);
                        columns.AddAttribute(181, "Field", context.ID);
                        columns.AddAttribute(182, "FieldChanged", EventCallback.Factory.Create<Guid>(this, value => context.ID = value));
                        columns.AddAttribute(183, "FieldExpression", (Expression<Func<Guid>>)(() => context.ID));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_BUSINESS_View, string>>(185);
                        columns.AddAttribute(186, "Field", context.CustomAllName_view);
                        columns.AddAttribute(187, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.CustomAllName_view = value));
                        columns.AddAttribute(188, "FieldExpression", (Expression<Func<string>>)(() => context.CustomAllName_view));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_BUSINESS_View, string>>(190);
                        columns.AddAttribute(191, "Field", context.BusinessName);
                        columns.AddAttribute(192, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.BusinessName = value));
                        columns.AddAttribute(193, "FieldExpression", (Expression<Func<string>>)(() => context.BusinessName));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_BUSINESS_View, string>>(195);
                        columns.AddAttribute(196, "Field", context.PersonName_view);
                        columns.AddAttribute(197, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.PersonName_view = value));
                        columns.AddAttribute(198, "FieldExpression", (Expression<Func<string>>)(() => context.PersonName_view));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_BUSINESS_View, string>>(200);
                        columns.AddAttribute(201, "Field", context.ProjectName_view);
                        columns.AddAttribute(202, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.ProjectName_view = value));
                        columns.AddAttribute(203, "FieldExpression", (Expression<Func<string>>)(() => context.ProjectName_view));
                        columns.CloseComponent();

                        // Shown through the nullable enum type, so a missing status renders empty.
                        columns.OpenComponent<TableColumn<WTM_BUSINESS_View, BusinessStatusEnum?>>(205);
                        columns.AddAttribute(206, "Field", context.BusinessStatus);
                        columns.AddAttribute(207, "FieldChanged", EventCallback.Factory.Create<BusinessStatusEnum?>(this, value => context.BusinessStatus = value));
                        columns.AddAttribute(208, "FieldExpression", (Expression<Func<BusinessStatusEnum?>>)(() => context.BusinessStatus));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_BUSINESS_View, DateTime?>>(210);
                        columns.AddAttribute(211, "FormatString", "yyyy-MM-dd");
                        // Date-only, like the other time columns.
                        columns.AddAttribute(212, "Field", context.UpdateTime);
                        columns.AddAttribute(213, "FieldChanged", EventCallback.Factory.Create<DateTime?>(this, value => context.UpdateTime = value));
                        columns.AddAttribute(214, "FieldExpression", (Expression<Func<DateTime?>>)(() => context.UpdateTime));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_BUSINESS_View, string>>(216);
                        columns.AddAttribute(217, "Field", context.UpdateBy);
                        columns.AddAttribute(218, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.UpdateBy = value));
                        columns.AddAttribute(219, "FieldExpression", (Expression<Func<string>>)(() => context.UpdateBy));
                        columns.CloseComponent();
                    }));
                    // Per-row button area. Passing context selects the OnDetailsClick overload
                    // taking WTM_BUSINESS_View, because overloads are chosen by the argument's
                    // static type.
                    business.AddAttribute(220, "RowButtonTemplate", (RenderFragment<WTM_BUSINESS_View>)(context => buttons =>
                    {
                        buttons.OpenElement(221, "div");
                        // Inline padding keeps the details button away from the cell's right edge.
                        buttons.AddAttribute(222, "style", "padding-right:10px;");
                        buttons.OpenComponent<TableCellButton>(223);
                        buttons.AddAttribute(224, "Size", Size.ExtraSmall);
                        buttons.AddAttribute(225, "Color", Color.Info);
                        buttons.AddAttribute(226, "Icon", "fa fa-info");
                        buttons.AddAttribute(227, "Text", WtmBlazor.Localizer["Sys.Details"].Value);
                        // The lambda captures this row's context, so each button opens the dialog
                        // for its own row.
                        buttons.AddAttribute(228, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDetailsClick(context)));
                        buttons.CloseComponent();
                        buttons.CloseElement();
                    }));
                    business.CloseComponent();
                }));
                tabs.CloseComponent();

                // contract information tab
                tabs.OpenComponent<TabItem>(230);
                tabs.AddAttribute(231, "Text", WtmBlazor.Localizer["_Admin.ContractInfo"].Value);
                tabs.AddAttribute(232, "ChildContent", (RenderFragment)(contract =>
                {
                    // Contracts for the customer. The settings match the business table, except
                    // that ShowDefaultButtons is not set here.
                    contract.OpenComponent<Table<WTM_CONTRACT_View>>(233);
                    contract.AddAttribute(234, "IsPagination", false);
                    contract.AddAttribute(235, "IsStriped", false);
                    contract.AddAttribute(236, "IsBordered", true);
                    contract.AddAttribute(237, "IsMultipleSelect", false);
                    contract.AddAttribute(238, "ShowToolbar", false);
                    contract.AddAttribute(239, "ShowExtendButtons", true);
                    contract.AddAttribute(240, "ShowSkeleton", true);
                    contract.AddAttribute(241, "ShowExtendEditButton", false);
                    contract.AddAttribute(242, "ShowExtendDeleteButton", false);
                    contract.AddAttribute(243, "Items", ContractInfos);
                    contract.AddAttribute(244, "ItemsChanged", EventCallback.Factory.Create<IEnumerable<WTM_CONTRACT_View>>(this, value => ContractInfos = value));
                    contract.AddAttribute(245, "TableColumns", (RenderFragment<WTM_CONTRACT_View>)(context => columns =>
                    {
                        // Hidden column. The view button uses context.ID directly.
                        columns.OpenComponent<TableColumn<WTM_CONTRACT_View, Guid>>(246);
                        columns.AddAttribute(247, "Visible", false);
                        columns.AddAttribute(248, "Field", context.ID);
                        columns.AddAttribute(249, "FieldChanged", EventCallback.Factory.Create<Guid>(this, value => context.ID = value));
                        columns.AddAttribute(250, "FieldExpression", (Expression<Func<Guid>>)(() => context.ID));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(252);
                        columns.AddAttribute(253, "Field", context.ContractCode);
                        columns.AddAttribute(254, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.ContractCode = value));
                        columns.AddAttribute(255, "FieldExpression", (Expression<Func<string>>)(() => context.ContractCode));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(257);
                        columns.AddAttribute(258, "Field", context.ContractName);
                        columns.AddAttribute(259, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.ContractName = value));
                        columns.AddAttribute(260, "FieldExpression", (Expression<Func<string>>)(() => context.ContractName));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(262);
                        columns.AddAttribute(263, "Field", context.ProjectName_view);
                        columns.AddAttribute(264, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.ProjectName_view = value));
                        columns.AddAttribute(265, "FieldExpression", (Expression<Func<string>>)(() => context.ProjectName_view));
                        columns.CloseComponent();

                        // The amount is a nullable decimal, while RefundAmount and RefundCount
                        // below are strings, so their column types follow those property types.
                        columns.OpenComponent<TableColumn<WTM_CONTRACT_View, decimal?>>(267);
                        columns.AddAttribute(268, "Field", context.ContractAmount);
                        columns.AddAttribute(269, "FieldChanged", EventCallback.Factory.Create<decimal?>(this, value => context.ContractAmount = value));
                        columns.AddAttribute(270, "FieldExpression", (Expression<Func<decimal?>>)(() => context.ContractAmount));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(272);
                        columns.AddAttribute(273, "Field", context.RefundAmount);
                        columns.AddAttribute(274, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.RefundAmount = value));
                        columns.AddAttribute(275, "FieldExpression", (Expression<Func<string>>)(() => context.RefundAmount));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(277);
                        columns.AddAttribute(278, "Field", context.RefundCount);
                        columns.AddAttribute(279, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.RefundCount = value));
                        columns.AddAttribute(280, "FieldExpression", (Expression<Func<string>>)(() => context.RefundCount));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(282);
                        // Name_view2 is shown before Name_view. The column order in this template
                        // is the order on screen.
                        columns.AddAttribute(283, "Field", context.Name_view2);
                        columns.AddAttribute(284, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.Name_view2 = value));
                        columns.AddAttribute(285, "FieldExpression", (Expression<Func<string>>)(() => context.Name_view2));
                        columns.CloseComponent();

                        columns.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(287);
                        columns.AddAttribute(288, "Field", context.Name_view);
                        columns.AddAttribute(289, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.Name_view = value));
                        columns.AddAttribute(290, "FieldExpression", (Expression<Func<string>>)(() => context.Name_view));
                        columns.CloseComponent();
                    }));
                    // Per-row view button. With a WTM_CONTRACT_View context, overload resolution
                    // picks the contract OnDetailsClick, which opens a different dialog from the
                    // business one.
                    contract.AddAttribute(291, "RowButtonTemplate", (RenderFragment<WTM_CONTRACT_View>)(context => buttons =>
                    {
                        buttons.OpenComponent<TableCellButton>(292);
                        buttons.AddAttribute(293, "Size", Size.ExtraSmall);
                        buttons.AddAttribute(294, "Color", Color.Success);
                        buttons.AddAttribute(295, "Icon", "fa fa-eye");
                        // A fixed literal label, not looked up through the Localizer like the
                        // other button texts, so it does not change with culture.
                        buttons.AddAttribute(296, "Text", "查看");
                        buttons.AddAttribute(297, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDetailsClick(context)));
                        buttons.CloseComponent();
                    }));
                    contract.CloseComponent();
                }));
                tabs.CloseComponent();
            }));
            infoForm.CloseComponent();
        }));
        // A reference capture must come after the component's attributes and before its close.
        // Placed here, it captures the info form, not the search form.
        builder.AddComponentReferenceCapture(298, value => vform = (ValidateForm)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs once per component instance. Order matters: the route id is copied into the search name
    /// before the customer fetch reads it. At the first awaited call Blazor renders once with the
    /// empty lists, null tables and initial Model, and it renders again when this method's task
    /// completes.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // A null or empty id leaves CustomAllName at the searcher's default. The fetch below sends
        // that default, or an empty string if it is null.
        if (!string.IsNullOrEmpty(id))
        {
            SearchModel.CustomAllName = id;
        }
        
        // Area options feed the Lookup of the area display field. The localized Sys.All text is
        // passed as one of the arguments.
        AllWTM_AREAs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CUSTOM/GetWTM_AREAs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
        // Customer options for the search dropdown are read from the WTM_VISIT_PLAN route, not
        // from the WTM_CUSTOM one used for areas. The three calls run one after another, each
        // awaited in turn.
        AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
        // EscapeDataString percent-encodes the name so characters such as &, # or spaces cannot
        // split or cut the query string. For example, "A&B Co" is sent as A%26B%20Co, and a null
        // name becomes an empty string, giving name= with no value.
        var res = await WtmBlazor.Api.CallAPI<WTM_CUSTOM_Temp>("/api/WTM_CUSTOM/GetCustomInfo?name=" + Uri.EscapeDataString(SearchModel.CustomAllName ?? string.Empty));
        
            // A response without Data yields a fresh default model instead of null, so the
            // assignments below read from an instance rather than from null.
            Model = res.Data ?? new();
            // These four assignments repeat the ones in DoSearch. Both places must copy the same
            // collections, or one path would show stale tables.
            CustomPersons = Model.CustomInfo.CustomPerson;
            VisitRecords = Model.VisitRecord;
            BusinessInfos = Model.BusinessInfo;
            ContractInfos = Model.ContractInfo;
           
        
        // The call is discarded rather than awaited, so initialization goes on without waiting for
        // the browser. The title is a fixed literal, not a localized one.
        _ = jsRuntime.InvokeVoidAsync("setTabTitle", "客户综合信息展示");
        // Runs the base initialization last, after this page's data is in place.
        await base.OnInitializedAsync();


    }
    /// <summary>
    /// Table sources, null until the first fetch. Each fetch reassigns them from Model, and the
    /// tables' ItemsChanged callbacks can also write them.
    /// </summary>
    private IEnumerable<WTM_CUSTOM_PERSON> CustomPersons;
    private IEnumerable<WTM_VISIT_PLAN_View> VisitRecords;
    private IEnumerable<WTM_BUSINESS_View> BusinessInfos;
    private IEnumerable<WTM_CONTRACT_View> ContractInfos;

    /// <summary>
    /// Search dropdown options. They start empty and are replaced only in OnInitializedAsync, never
    /// by DoSearch, so they are loaded once per page instance.
    /// </summary>
    List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
    /// <summary>
    /// Area lookup options used to turn AreaId into text. Like the customer list, they are loaded
    /// once in OnInitializedAsync.
    /// </summary>
    List<SelectedItem> AllWTM_AREAs = new List<SelectedItem>();
    /// <summary>
    /// Chosen for contract rows. It opens the BilingList dialog titled with the localized
    /// Sys.Details text.
    /// </summary>
    private async Task OnDetailsClick(WTM_CONTRACT_View item)
    {
        // Passes OpenDialog an expression that ties the dialog component's id to this row's ID in
        // string form, so the dialog is opened for this contract.
        await OpenDialog<wtmProject.Shared.Pages._Admin.WTM_CUSTOM.BilingList>(WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString());
    }
    /// <summary>
    /// Refetches the report for whatever name the dropdown currently holds. It reloads only the
    /// customer data; the dropdown and area lists are left as they are.
    /// </summary>
    private async Task DoSearch()
    {
        // Same request as in initialization, with the same escaping and the same empty-string
        // fallback for a null name.
        var res = await WtmBlazor.Api.CallAPI<WTM_CUSTOM_Temp>("/api/WTM_CUSTOM/GetCustomInfo?name=" + Uri.EscapeDataString(SearchModel.CustomAllName ?? string.Empty));
        
            // Replaces the whole model. The tables refresh only because the fields below are
            // reassigned too.
            Model = res.Data ?? new();
           
            // Must stay in step with the matching assignments in OnInitializedAsync.
            CustomPersons = Model.CustomInfo.CustomPerson;
            VisitRecords = Model.VisitRecord;
            BusinessInfos = Model.BusinessInfo;
            ContractInfos = Model.ContractInfo;
        
    }
  
    /// <summary>
    /// Closes the dialog this page is hosted in, reporting DialogResult.Close.
    /// </summary>
    public void OnClose()
    {
        CloseDialog(DialogResult.Close);
    }
    /// <summary>
    /// Chosen for business rows. It opens the BusinessDetails dialog, giving it the row's ID in
    /// string form as its id, in the same way as the contract overload.
    /// </summary>
    private async Task OnDetailsClick(WTM_BUSINESS_View item)
    {
        await OpenDialog<wtmProject.Shared.Pages._Admin.WTM_CUSTOM.BusinessDetails>(WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString());
    }
    
}
