/*
 * Shows a read-only report for one customer, chosen by name. The page has a search bar with a
 * customer select and a search button, and four tabs: basic info with contacts, visit records,
 * business records and contracts. Loading and searching both call GetCustomInfo with the
 * URL-encoded name and copy the one returned object into Model and four collections that the tab
 * builders read. The whole UI is built by hand through helpers that turn a base sequence number
 * into a block of consecutive sequence numbers, so callers space their bases ten apart. Detail
 * buttons in the business and contract tables open other pages as dialogs and pass the row ID as a
 * string.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Web;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_CUSTOM
{
    /// <summary>
    /// The route template has no id segment, so id is a plain component parameter and holds a value
    /// only when a caller supplies it.
    /// </summary>
    [Route("/_Admin/WTM_CUSTOM/Report")]
    public class Report : BasePage
	{
        /// <summary>
        /// When non-empty, id is treated as a customer full name, not a key: OnInitializedAsync
        /// copies it into the search model before the first query.
        /// </summary>
        [Parameter]
        public string id { get; set; }
        /// <summary>
        /// Holds the name the search bar edits. CustomAllName is the only member of it this page
        /// reads, and it becomes the name value sent to GetCustomInfo.
        /// </summary>
        wtmProject.ViewModel._Admin.WTM_CUSTOMVMs.WTM_CUSTOMSearcher SearchModel = new wtmProject.ViewModel._Admin.WTM_CUSTOMVMs.WTM_CUSTOMSearcher();
        /// <summary>
        /// Starts as an empty instance so that a render running before OnInitializedAsync finishes
        /// sees a non-null Model. Each load replaces it as a whole.
        /// </summary>
        private wtmProject.ViewModel._Admin.WTM_CUSTOMVMs.WTM_CUSTOM_Temp Model = new();
        /// <summary>
        /// Set by the reference capture in BuildRenderTree to the form that wraps the tabs.
        /// </summary>
        private ValidateForm vform { get; set; }
        /// <summary>
        /// These collections are copied out of Model after each load, and the tables bind to them.
        /// The tables' ItemsChanged callbacks write back into these properties, not into Model.
        /// </summary>
        private IEnumerable<wtmProject.Model.WTM_CUSTOM_PERSON> CustomPersons { get; set; }
        private IEnumerable<wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs.WTM_VISIT_PLAN_View> VisitRecords { get; set; }
        private IEnumerable<wtmProject.ViewModel._Admin.WTM_BUSINESSVMs.WTM_BUSINESS_View> BusinessInfos { get; set; }
        private IEnumerable<wtmProject.ViewModel._Admin.WTM_CONTRACTVMs.WTM_CONTRACT_View> ContractInfos { get; set; }
        [Inject]
        NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Both option lists start empty so the select and the area lookup can render before the
        /// API calls return. They are filled at initialization and DoSearch does not reload them.
        /// </summary>
        List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        List<SelectedItem> AllWTM_AREAs = new List<SelectedItem>();

        protected override async Task OnInitializedAsync()
        {
            if (!string.IsNullOrEmpty(id))
            {
                SearchModel.CustomAllName = id;               
            }
            // The area options later serve as the Lookup for the AreaId display, which maps the
            // stored value to its option text.
            AllWTM_AREAs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CUSTOM/GetWTM_AREAs", placeholder: WtmBlazor.Localizer["Sys.All"]);
            // The selected option's value is written into SearchModel.CustomAllName and then sent
            // as the name parameter. Option values therefore have to be names that GetCustomInfo
            // can match.
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", placeholder: WtmBlazor.Localizer["Sys.All"]);
            // URL-encoding keeps characters such as spaces, "&" or non-ASCII letters inside the
            // name parameter. For example, an unencoded "&" in a name would split the query
            // string.
            var rv = await WtmBlazor.Api.CallAPI<wtmProject.ViewModel._Admin.WTM_CUSTOMVMs.WTM_CUSTOM_Temp>("/api/WTM_CUSTOM/GetCustomInfo?name=" + HttpUtility.UrlEncode(SearchModel.CustomAllName));
            // A missing Data payload falls back to an empty model, so Model does not become null
            // after a failed or empty reply.
            Model = rv.Data ?? new();
            // The null-conditional leaves CustomPersons null when the reply has no CustomInfo,
            // instead of throwing here.
            CustomPersons = Model.CustomInfo?.CustomPerson;
            VisitRecords = Model.VisitRecord;
            BusinessInfos = Model.BusinessInfo;
            ContractInfos = Model.ContractInfo;
            await base.OnInitializedAsync();
        }
        /// <summary>
        /// Contract rows open BilingList in a dialog. The parameter expression sets that page's id
        /// to the row's Guid rendered as a string.
        /// </summary>
        private async Task OnDetailsClick(wtmProject.ViewModel._Admin.WTM_CONTRACTVMs.WTM_CONTRACT_View item)
        {
            await OpenDialog<BilingList>(WtmBlazor.Localizer["Sys.Details"],
                x => x.id == item.ID.ToString(), size: Size.ExtraExtraLarge);
        }

        /// <summary>
        /// Repeats the initialization query for the name currently in the select. Because the
        /// button wires it through an EventCallback with this page as receiver, Blazor re-renders
        /// after the task completes, so the tabs show the new data.
        /// </summary>
        private async Task DoSearch()
        {
            var rv = await WtmBlazor.Api.CallAPI<wtmProject.ViewModel._Admin.WTM_CUSTOMVMs.WTM_CUSTOM_Temp>("/api/WTM_CUSTOM/GetCustomInfo?name=" + HttpUtility.UrlEncode(SearchModel.CustomAllName));
            Model = rv.Data ?? new();
            CustomPersons = Model.CustomInfo?.CustomPerson;
            VisitRecords = Model.VisitRecord;
            BusinessInfos = Model.BusinessInfo;
            ContractInfos = Model.ContractInfo;
        }

        /// <summary>
        /// Asks the hosting dialog to close this page.
        /// </summary>
        public void OnClose()
        {
            this.CloseDialog();
        }

        /// <summary>
        /// Business rows open BusinessDetails the same way, again passing the row's Guid as a
        /// string id.
        /// </summary>
        private async Task OnDetailsClick(wtmProject.ViewModel._Admin.WTM_BUSINESSVMs.WTM_BUSINESS_View item)
        {
            await OpenDialog<BusinessDetails>(WtmBlazor.Localizer["Sys.Details"],
                x => x.id == item.ID.ToString(), size: Size.ExtraExtraLarge);
        }

        /// <summary>
        /// Uses two separate forms: the first binds the search bar to SearchModel and the second
        /// binds the tabs to Model, so the two have separate edit contexts. Sequence numbers are
        /// fixed literals, which lets Blazor's diff match each frame across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", SearchModel);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildSearchBar);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "<br>");
            builder.OpenComponent<ValidateForm>(4);
            builder.AddAttribute(5, "Model", Model);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildTabs);
            builder.AddComponentReferenceCapture(7, form => vform = (ValidateForm)form);
            builder.CloseComponent();
        }

        private void BuildSearchBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Row>(0);
            builder.AddAttribute(1, "ItemsPerRow", ItemsPerRow.Two);
            builder.AddAttribute(2, "RowType", RowType.Inline);
            // The row holds the customer select and the search button side by side.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<Select<string>>(0);
                row.AddAttribute(1, "Items", AllWTM_CUSTOMs);
                row.AddAttribute(2, "ShowSearch", true);
                row.AddAttribute(3, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.All"]);
                row.AddAttribute(4, "Value", SearchModel.CustomAllName);
                // Choosing a customer only updates the search model. Nothing is fetched until the
                // button runs DoSearch.
                row.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchModel.CustomAllName = value));
                // The expression names the bound member, and the form uses it as the field
                // identity for validation.
                row.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => SearchModel.CustomAllName));
                row.CloseComponent();
                row.OpenComponent<Button>(7);
                row.AddAttribute(8, "Color", Color.Primary);
                row.AddAttribute(9, "Icon", "fa fa-search");
                row.AddAttribute(10, "Text", (string)WtmBlazor.Localizer["Sys.Search"]);
                row.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
                row.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildTabs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Tab>(0);
            builder.AddAttribute(1, "IsBorderCard", true);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(tabs =>
            {
                // Tab bases are ten apart because AddTabItem uses the base and the next two
                // numbers.
                AddTabItem(tabs, 0, "_Admin.BasicInfo", BuildBasicInfo);
                AddTabItem(tabs, 10, "_Admin.VisitRecord", BuildVisitRecords);
                AddTabItem(tabs, 20, "_Admin.BusinessInfo", BuildBusinessInfos);
                AddTabItem(tabs, 30, "_Admin.ContractInfo", BuildContractInfos);
            }));
            builder.CloseComponent();
        }

        private void AddTabItem(RenderTreeBuilder builder, int sequence, string textKey, RenderFragment content)
        {
            builder.OpenComponent<TabItem>(sequence);
            builder.AddAttribute(sequence + 1, "Text", (string)WtmBlazor.Localizer[textKey]);
            builder.AddAttribute(sequence + 2, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a two-column grid of labelled Display fields over Model.CustomInfo, then a table
        /// of the customer's contact persons.
        /// </summary>
        private void BuildBasicInfo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Row>(0);
            builder.AddAttribute(1, "ItemsPerRow", ItemsPerRow.Two);
            builder.AddAttribute(2, "RowType", RowType.Normal);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(row =>
            {
                // Each Display base is ten above the previous one, leaving room for AddDisplay's
                // block of base to base+7.
                AddDisplay(row, 0, Model.CustomInfo.CustomAllName, value => Model.CustomInfo.CustomAllName = value, () => Model.CustomInfo.CustomAllName);
                AddDisplay(row, 10, Model.CustomInfo.CustomClass, value => Model.CustomInfo.CustomClass = value, () => Model.CustomInfo.CustomClass);
                AddDisplay(row, 20, Model.CustomInfo.ParentUnit, value => Model.CustomInfo.ParentUnit = value, () => Model.CustomInfo.ParentUnit);
                AddDisplay(row, 30, Model.CustomInfo.EnterprisesType, value => Model.CustomInfo.EnterprisesType = value, () => Model.CustomInfo.EnterprisesType);
                // This is the only display with an extra attribute here. It takes slot 42, while
                // Value stays at 45.
                AddDisplay(row, 40, Model.CustomInfo.AreaId, value => Model.CustomInfo.AreaId = value, () => Model.CustomInfo.AreaId, ("Lookup", AllWTM_AREAs));
                AddDisplay(row, 50, Model.CustomInfo.CreditLevel, value => Model.CustomInfo.CreditLevel = value, () => Model.CustomInfo.CreditLevel);
                AddDisplay(row, 60, Model.CustomInfo.CreateBy, value => Model.CustomInfo.CreateBy = value, () => Model.CustomInfo.CreateBy);
                // The format string shows only the date part of the creation time.
                AddDisplay(row, 70, Model.CustomInfo.CreateTime, value => Model.CustomInfo.CreateTime = value, () => Model.CustomInfo.CreateTime, ("FormatString", "yyyy-MM-dd"));
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "<br>");
            // The table starts at 10 so that its block of 11 to 24 does not collide with the Row
            // at 0 to 3 or the <br> at 4 in the same builder.
            AddTable<WTM_CUSTOM_PERSON>(builder, 10, CustomPersons, value => CustomPersons = value,
                person => columns =>
                {
                    // The lambda parameter is the item the table passes when it asks for its
                    // columns. Field, FieldChanged and FieldExpression all point at that item's
                    // member, and that is how each column learns which property to show.
                    AddTableColumn<WTM_CUSTOM_PERSON, string>(columns, 0, person.PersonName, value => person.PersonName = value, () => person.PersonName);
                    AddTableColumn<WTM_CUSTOM_PERSON, string>(columns, 10, person.PersonPhone, value => person.PersonPhone = value, () => person.PersonPhone);
                    AddTableColumn<WTM_CUSTOM_PERSON, string>(columns, 20, person.PersonPost, value => person.PersonPost = value, () => person.PersonPost);
                });
        }

        private void BuildVisitRecords(RenderTreeBuilder builder)
        {
            AddTable<WTM_VISIT_PLAN_View>(builder, 0, VisitRecords, value => VisitRecords = value,
                visit => columns =>
                {
                    AddTableColumn<WTM_VISIT_PLAN_View, string>(columns, 0, visit.Name_view, value => visit.Name_view = value, () => visit.Name_view);
                    AddTableColumn<WTM_VISIT_PLAN_View, string>(columns, 10, visit.CustomAllName_view, value => visit.CustomAllName_view = value, () => visit.CustomAllName_view);
                    AddTableColumn<WTM_VISIT_PLAN_View, string>(columns, 20, visit.PersonName_view, value => visit.PersonName_view = value, () => visit.PersonName_view);
                    // Start and end times are shown as dates only, and the nullable type lets
                    // empty times pass through.
                    AddTableColumn<WTM_VISIT_PLAN_View, DateTime?>(columns, 30, visit.VisitStartTime, value => visit.VisitStartTime = value, () => visit.VisitStartTime, ("FormatString", "yyyy-MM-dd"));
                    AddTableColumn<WTM_VISIT_PLAN_View, DateTime?>(columns, 40, visit.VisitEndTime, value => visit.VisitEndTime = value, () => visit.VisitEndTime, ("FormatString", "yyyy-MM-dd"));
                    // TextEllipsis keeps long visit targets on one truncated line.
                    AddTableColumn<WTM_VISIT_PLAN_View, string>(columns, 50, visit.VisitTarget, value => visit.VisitTarget = value, () => visit.VisitTarget, ("TextEllipsis", true));
                    AddTableColumn<WTM_VISIT_PLAN_View, string>(columns, 60, visit.VisitPersons, value => visit.VisitPersons = value, () => visit.VisitPersons);
                    // Replaces the attachments cell with a template, and the header text is a
                    // fixed string rather than a localizer key. The two extra attributes take
                    // slots 71 and 72, and Field sits at 74.
                    AddTableColumn<WTM_VISIT_PLAN_View, List<WTM_VISIT_PLAN_FILE>>(columns, 70, visit.Files, value => visit.Files = value, () => visit.Files,
                        ("Text", "附件下载"),
                        ("Template", (RenderFragment<TableColumnContext<WTM_VISIT_PLAN_View, List<WTM_VISIT_PLAN_FILE>>>)(cell => upload =>
                        {
                            upload.OpenComponent<WTUploadFile<List<WTM_VISIT_PLAN_FILE>>>(0);
                            // Disabled, with no delete button, the upload control only lists the
                            // row's files for download.
                            upload.AddAttribute(1, "IsDisabled", true);
                            upload.AddAttribute(2, "ShowDeleteButton", false);
                            // Uses cell.Row rather than the column-definition item, so each row
                            // shows its own file list.
                            upload.AddAttribute(3, "Value", cell.Row.Files);
                            upload.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<List<WTM_VISIT_PLAN_FILE>>(this, value => cell.Row.Files = value));
                            upload.AddAttribute(5, "ValueExpression", (Expression<Func<List<WTM_VISIT_PLAN_FILE>>>)(() => cell.Row.Files));
                            upload.CloseComponent();
                        })));
                });
        }

        private void BuildBusinessInfos(RenderTreeBuilder builder)
        {
            // Passing hideDefaultButtons suppresses the table's default buttons, so the Details
            // button is the only row action.
            AddTable<WTM_BUSINESS_View>(builder, 0, BusinessInfos, value => BusinessInfos = value,
                business => columns =>
                {
                    // The ID column is hidden but still declared. The Details button reads ID from
                    // the same row object.
                    AddTableColumn<WTM_BUSINESS_View, Guid>(columns, 0, business.ID, value => business.ID = value, () => business.ID, ("Visible", false));
                    AddTableColumn<WTM_BUSINESS_View, string>(columns, 10, business.CustomAllName_view, value => business.CustomAllName_view = value, () => business.CustomAllName_view);
                    AddTableColumn<WTM_BUSINESS_View, string>(columns, 20, business.BusinessName, value => business.BusinessName = value, () => business.BusinessName);
                    AddTableColumn<WTM_BUSINESS_View, string>(columns, 30, business.PersonName_view, value => business.PersonName_view = value, () => business.PersonName_view);
                    AddTableColumn<WTM_BUSINESS_View, string>(columns, 40, business.ProjectName_view, value => business.ProjectName_view = value, () => business.ProjectName_view);
                    AddTableColumn<WTM_BUSINESS_View, BusinessStatusEnum?>(columns, 50, business.BusinessStatus, value => business.BusinessStatus = value, () => business.BusinessStatus);
                    AddTableColumn<WTM_BUSINESS_View, DateTime?>(columns, 60, business.UpdateTime, value => business.UpdateTime = value, () => business.UpdateTime, ("FormatString", "yyyy-MM-dd"));
                    AddTableColumn<WTM_BUSINESS_View, string>(columns, 70, business.UpdateBy, value => business.UpdateBy = value, () => business.UpdateBy);
                },
                business => buttons =>
                {
                    // The div adds right padding around the Details button.
                    buttons.OpenElement(0, "div");
                    buttons.AddAttribute(1, "style", "padding-right:10px;");
                    buttons.OpenComponent<TableCellButton>(2);
                    buttons.AddAttribute(3, "Size", Size.ExtraSmall);
                    buttons.AddAttribute(4, "Color", Color.Info);
                    buttons.AddAttribute(5, "Icon", "fa fa-info");
                    buttons.AddAttribute(6, "Text", (string)WtmBlazor.Localizer["Sys.Details"]);
                    // The closure captures this row's item, so each button opens the details for
                    // its own row.
                    buttons.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDetailsClick(business)));
                    buttons.CloseComponent();
                    buttons.CloseElement();
                },
                hideDefaultButtons: true);
        }

        private void BuildContractInfos(RenderTreeBuilder builder)
        {
            // Here hideDefaultButtons is not set, so the table's ShowDefaultButtons stays at the
            // component default.
            AddTable<WTM_CONTRACT_View>(builder, 0, ContractInfos, value => ContractInfos = value,
                contract => columns =>
                {
                    AddTableColumn<WTM_CONTRACT_View, Guid>(columns, 0, contract.ID, value => contract.ID = value, () => contract.ID, ("Visible", false));
                    AddTableColumn<WTM_CONTRACT_View, string>(columns, 10, contract.ContractCode, value => contract.ContractCode = value, () => contract.ContractCode);
                    AddTableColumn<WTM_CONTRACT_View, string>(columns, 20, contract.ContractName, value => contract.ContractName = value, () => contract.ContractName);
                    AddTableColumn<WTM_CONTRACT_View, string>(columns, 30, contract.ProjectName_view, value => contract.ProjectName_view = value, () => contract.ProjectName_view);
                    AddTableColumn<WTM_CONTRACT_View, decimal?>(columns, 40, contract.ContractAmount, value => contract.ContractAmount = value, () => contract.ContractAmount);
                    AddTableColumn<WTM_CONTRACT_View, string>(columns, 50, contract.RefundAmount, value => contract.RefundAmount = value, () => contract.RefundAmount);
                    AddTableColumn<WTM_CONTRACT_View, string>(columns, 60, contract.RefundCount, value => contract.RefundCount = value, () => contract.RefundCount);
                    AddTableColumn<WTM_CONTRACT_View, string>(columns, 70, contract.Name_view2, value => contract.Name_view2 = value, () => contract.Name_view2);
                    AddTableColumn<WTM_CONTRACT_View, string>(columns, 80, contract.Name_view, value => contract.Name_view = value, () => contract.Name_view);
                },
                contract => buttons =>
                {
                    buttons.OpenComponent<TableCellButton>(0);
                    buttons.AddAttribute(1, "Size", Size.ExtraSmall);
                    buttons.AddAttribute(2, "Color", Color.Success);
                    buttons.AddAttribute(3, "Icon", "fa fa-eye");
                    // The button caption is a fixed string, not passed through the localizer.
                    buttons.AddAttribute(4, "Text", "查看");
                    buttons.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDetailsClick(contract)));
                    buttons.CloseComponent();
                });
        }

        /// <summary>
        /// Emits one Display&lt;TValue&gt; in slots base to base+7. ShowLabel takes base+1, up to
        /// three extra attributes take base+2 to base+4, and Value, ValueChanged and
        /// ValueExpression take base+5 to base+7. A fourth extra attribute would share base+5 with
        /// Value. Example: base 40 with the Lookup pair gives ShowLabel 41, Lookup 42, Value 45,
        /// ValueChanged 46 and ValueExpression 47.
        /// </summary>
        private void AddDisplay<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, params (string Name, object Value)[] attributes)
        {
            builder.OpenComponent<Display<TValue>>(sequence);
            builder.AddAttribute(sequence + 1, "ShowLabel", (bool?)true);
            for (var i = 0; i < attributes.Length; i++)
            {
                builder.AddAttribute(sequence + 2 + i, attributes[i].Name, attributes[i].Value);
            }
            builder.AddAttribute(sequence + 5, "Value", value);
            // setValue runs through an EventCallback on this page, so any change also triggers a
            // re-render.
            builder.AddAttribute(sequence + 6, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddAttribute(sequence + 7, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one Table&lt;TItem&gt; in slots base to base+14. Optional attributes are skipped
        /// instead of renumbered, so each attribute keeps the same sequence number whichever
        /// options are used. Paging, striping, multi-select and the toolbar are turned off, and a
        /// non-null rowButtons turns on the extra button column.
        /// </summary>
        private void AddTable<TItem>(RenderTreeBuilder builder, int sequence, IEnumerable<TItem> items, Action<IEnumerable<TItem>> setItems, RenderFragment<TItem> columns, RenderFragment<TItem> rowButtons = null, bool hideDefaultButtons = false) where TItem : class, new()
        {
            builder.OpenComponent<Table<TItem>>(sequence);
            builder.AddAttribute(sequence + 1, "IsPagination", false);
            builder.AddAttribute(sequence + 2, "IsStriped", false);
            builder.AddAttribute(sequence + 3, "IsBordered", true);
            builder.AddAttribute(sequence + 4, "IsMultipleSelect", false);
            builder.AddAttribute(sequence + 5, "ShowToolbar", false);
            // The extra button column appears only when a row template is given. For example, the
            // contacts and visits tables pass none and get no button column.
            builder.AddAttribute(sequence + 6, "ShowExtendButtons", rowButtons != null);
            builder.AddAttribute(sequence + 7, "ShowSkeleton", true);
            // The default-buttons flag is only sent when hiding. Otherwise the table keeps its own
            // default.
            if (hideDefaultButtons)
            {
                builder.AddAttribute(sequence + 8, "ShowDefaultButtons", false);
            }
            if (rowButtons != null)
            {
                // Turns off the built-in edit and delete buttons, so only the template's buttons
                // fill the button column.
                builder.AddAttribute(sequence + 9, "ShowExtendEditButton", false);
                builder.AddAttribute(sequence + 10, "ShowExtendDeleteButton", false);
            }
            builder.AddAttribute(sequence + 11, "Items", items);
            // Item changes made by the table are written back through setItems into the page
            // property the caller chose.
            builder.AddAttribute(sequence + 12, "ItemsChanged", EventCallback.Factory.Create(this, setItems));
            builder.AddAttribute(sequence + 13, "TableColumns", columns);
            if (rowButtons != null)
            {
                builder.AddAttribute(sequence + 14, "RowButtonTemplate", rowButtons);
            }
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one TableColumn&lt;TItem, TType&gt; in slots base to base+6. Extra attributes
        /// start at base+1, and Field, FieldChanged and FieldExpression sit at base+4 to base+6, so
        /// at most three extra attributes fit. TItem only selects the column's generic type, while
        /// the column's value and member come from field and fieldExpression.
        /// </summary>
        private void AddTableColumn<TItem, TType>(RenderTreeBuilder builder, int sequence, TType field, Action<TType> setField, Expression<Func<TType>> fieldExpression, params (string Name, object Value)[] attributes) where TItem : class, new()
        {
            builder.OpenComponent<TableColumn<TItem, TType>>(sequence);
            for (var i = 0; i < attributes.Length; i++)
            {
                builder.AddAttribute(sequence + 1 + i, attributes[i].Name, attributes[i].Value);
            }
            builder.AddAttribute(sequence + 4, "Field", field);
            builder.AddAttribute(sequence + 5, "FieldChanged", EventCallback.Factory.Create(this, setField));
            builder.AddAttribute(sequence + 6, "FieldExpression", fieldExpression);
            builder.CloseComponent();
        }
    }
}
