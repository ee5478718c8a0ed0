/*
 * This Blazor page lets a user enter several visit plans in one editable table and then submit
 * them row by row to the add endpoint. On start it loads customer, customer-person and user
 * lookups and seeds one blank row. OnSaveAsync checks an edited row, fills in its display names
 * and its area from those lookups and from the API, writes the row into Items, and appends a fresh
 * blank row once the last row is saved. Items holds the rows and list is the sequence the table
 * shows. Submit posts each non-blank row and removes the ones the server accepts, so rows that
 * fail stay on screen to be fixed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WtmBlazorUtils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BootstrapBlazor.Components;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_VISIT_PLAN
{
    [Route("/_Admin/WTM_VISIT_PLAN/Create")]
    public class Create : BasePage
    {

        [Inject]
        MessageService MessageService { get; set; }
        /// <summary>
        /// Starts with an empty SelectedItemsID list. Submit replaces it with a new instance for
        /// each posted row, and OnCascadeBindSelectClick writes AreaId onto whichever instance is
        /// current at the time.
        /// </summary>
        WTM_VISIT_PLANVM Model = new WTM_VISIT_PLANVM() { SelectedItemsID = new List<string>() };
        /// <summary>
        /// Filled in OnInitializedAsync. OnSaveAsync looks up a row's CustomId here, comparing the
        /// Guid's string form with Value, to get the customer display name.
        /// </summary>
        public List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        public List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
        /// <summary>
        /// Serves as the Lookup for the manager column, so a Guid shows as the user's text.
        /// OnSaveAsync also uses it to turn SelectedItemsID values into names for VisitPersons.
        /// </summary>
        public List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();
        /// <summary>
        /// The rows themselves: OnSaveAsync adds or updates them, OnDeleteAsync removes them, and
        /// Submit drops them once posted.
        /// </summary>
        private List<WTM_VISIT_PLAN_View> Items { get; set; } = new List<WTM_VISIT_PLAN_View>();
        private ValidateForm vform { get; set; }
        /// <summary>
        /// This is what the table renders through Items/ItemsChanged. It usually refers to the same
        /// object as Items, but ItemsChanged and OnClick can set it to a different sequence.
        /// </summary>
        private IEnumerable<WTM_VISIT_PLAN_View> list;

        /// <summary>
        /// Builds a table without paging and with in-cell editing and a toolbar, followed by a
        /// centered save button that runs Submit. The sequence numbers are fixed constants per
        /// source position, which Blazor's diffing relies on.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Table<WTM_VISIT_PLAN_View>>(0);
            builder.AddAttribute(1, "IsPagination", false);
            builder.AddAttribute(2, "IsTracking", false);
            builder.AddAttribute(3, "ShowRefresh", false);
            builder.AddAttribute(4, "ShowEditButton", false);
            builder.AddAttribute(5, "ShowDeleteButton", false);
            builder.AddAttribute(6, "ShowAddButton", false);
            builder.AddAttribute(7, "IsStriped", false);
            builder.AddAttribute(8, "IsBordered", true);
            builder.AddAttribute(9, "IsMultipleSelect", false);
            builder.AddAttribute(10, "EditMode", EditMode.InCell);
            builder.AddAttribute(11, "SaveButtonToastResultContent", "已添加");
            builder.AddAttribute(12, "SaveButtonText", "添加");
            builder.AddAttribute(13, "EditButtonText", "");
            builder.AddAttribute(14, "DeleteButtonText", "");
            builder.AddAttribute(15, "DeleteButtonToastResultContent", "已删除");
            builder.AddAttribute(16, "ShowToolbar", true);
            builder.AddAttribute(17, "ShowExtendButtons", true);
            builder.AddAttribute(18, "ShowSkeleton", true);
            // New rows are inserted at the end. This matches OnSaveAsync, which adds a blank row
            // only when the row just saved is the last one.
            builder.AddAttribute(19, "InsertRowMode", InsertRowMode.Last);
            builder.AddAttribute(20, "OnAddAsync", new Func<Task<WTM_VISIT_PLAN_View>>(OnAddAsync));
            builder.AddAttribute(21, "OnSaveAsync", new Func<WTM_VISIT_PLAN_View, ItemChangedType, Task<bool>>(OnSaveAsync));
            builder.AddAttribute(22, "OnDeleteAsync", new Func<IEnumerable<WTM_VISIT_PLAN_View>, Task<bool>>(OnDeleteAsync));
            builder.AddAttribute(23, "Items", list);
            // Writes the table's current sequence back into list, which completes the two-way
            // binding of Items.
            builder.AddAttribute(24, "ItemsChanged", EventCallback.Factory.Create<IEnumerable<WTM_VISIT_PLAN_View>>(this, value => { list = value; }));
            builder.AddAttribute(25, "TableColumns", (RenderFragment<WTM_VISIT_PLAN_View>)(context => columns =>
            {
                // Manager column: the Lookup maps the stored Guid to a user's display text.
                columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, Guid?>>(26);
                columns.AddAttribute(27, "Lookup", AllFrameworkUsers);
                columns.AddAttribute(28, "Width", (int?)100);
                columns.AddAttribute(29, "Field", context.MarkManageId);
                columns.AddAttribute(30, "FieldChanged", EventCallback.Factory.Create<Guid?>(this, value => { context.MarkManageId = value; }));
                columns.AddAttribute(31, "FieldExpression", (Expression<Func<Guid?>>)(() => context.MarkManageId));
                columns.CloseComponent();

                // Customer column: while editing, the TablesNameCustom component gets the whole
                // row. For display, OnCellRenderHandler may replace the value with the customer
                // and person names combined.
                columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, string>>(33);
                columns.AddAttribute(34, "Width", (int?)200);
                columns.AddAttribute(35, "OnCellRender", new Action<TableCellArgs>(OnCellRenderHandler));
                columns.AddAttribute(36, "Text", "客户名称-拜访对象");
                columns.AddAttribute(37, "Field", context.CustomAllName_view);
                columns.AddAttribute(38, "FieldChanged", EventCallback.Factory.Create<string>(this, value => { context.CustomAllName_view = value; }));
                columns.AddAttribute(39, "FieldExpression", (Expression<Func<string>>)(() => context.CustomAllName_view));
                columns.AddAttribute(40, "EditTemplate", (RenderFragment<WTM_VISIT_PLAN_View>)(v => cell =>
                {
                    cell.OpenComponent<TablesNameCustom>(41);
                    cell.AddAttribute(42, "Model", v);
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                // Shows the preformatted VisitTimerange text, while TablesVisitTime edits the row.
                // OnSaveAsync rebuilds this text only on its update branch.
                columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, string>>(44);
                columns.AddAttribute(45, "Field", context.VisitTimerange);
                columns.AddAttribute(46, "FieldChanged", EventCallback.Factory.Create<string>(this, value => { context.VisitTimerange = value; }));
                columns.AddAttribute(47, "FieldExpression", (Expression<Func<string>>)(() => context.VisitTimerange));
                columns.AddAttribute(48, "EditTemplate", (RenderFragment<WTM_VISIT_PLAN_View>)(v => cell =>
                {
                    cell.OpenComponent<TablesVisitTime>(49);
                    cell.AddAttribute(50, "Model", v);
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                // Visit target is free text that wraps, shown as a single-row editor.
                columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, string>>(52);
                columns.AddAttribute(53, "TextWrap", true);
                columns.AddAttribute(54, "Rows", 1);
                columns.AddAttribute(55, "Field", context.VisitTarget);
                columns.AddAttribute(56, "FieldChanged", EventCallback.Factory.Create<string>(this, value => { context.VisitTarget = value; }));
                columns.AddAttribute(57, "FieldExpression", (Expression<Func<string>>)(() => context.VisitTarget));
                columns.CloseComponent();

                // TablesVisitPersons edits the row. Whenever SelectedItemsID resolves to at least
                // one user, OnSaveAsync overwrites VisitPersons with the joined names.
                columns.OpenComponent<TableColumn<WTM_VISIT_PLAN_View, string>>(59);
                columns.AddAttribute(60, "Field", context.VisitPersons);
                columns.AddAttribute(61, "FieldChanged", EventCallback.Factory.Create<string>(this, value => { context.VisitPersons = value; }));
                columns.AddAttribute(62, "FieldExpression", (Expression<Func<string>>)(() => context.VisitPersons));
                columns.AddAttribute(63, "EditTemplate", (RenderFragment<WTM_VISIT_PLAN_View>)(v => cell =>
                {
                    cell.OpenComponent<TablesVisitPersons>(64);
                    cell.AddAttribute(65, "Model", v);
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(66, "<br>");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "style", "display:flex;justify-content:center;align-items:center;");
            builder.OpenComponent<Button>(69);
            builder.AddAttribute(70, "Color", Color.Primary);
            builder.AddAttribute(71, "ButtonType", ButtonType.Button);
            builder.AddAttribute(72, "Icon", "fa fa-save");
            builder.AddAttribute(73, "Text", (string)WtmBlazor.Localizer["Sys.Save"]);
            builder.AddAttribute(74, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            builder.AddAttribute(75, "IsAsync", true);
            builder.AddAttribute(76, "style", "width:120px;");
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // The three lookups run one after another. Each call passes the localized "please
            // select" text.
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

            // Seed row with its own new ID, so the last-row check in OnSaveAsync and the removal
            // by ID in Submit can find it. Because all its ids are null, Submit skips it.
            Items.Add(new WTM_VISIT_PLAN_View { ID = Guid.NewGuid(), CustomId = null, MarkManageId = null, VisitObjectId = null, AreaId = null, VisitStartTime = null, VisitEndTime = null, SelectedItemsID = null, VisitTarget = "", VisitPersons = "", PersonName_view = "", CustomAllName_view = "", VisitTimerange = "" });
            list = Items;
            await base.OnInitializedAsync();
        }
        /// <summary>
        /// Affects only the CustomAllName_view column. When both the customer name and the person
        /// name are non-empty, the cell shows them joined, e.g. "A" and "B" become "A - B".
        /// Otherwise the cell keeps its default value.
        /// </summary>
        private static void OnCellRenderHandler(TableCellArgs args)
        {
            if (args.Row is WTM_VISIT_PLAN_View row)
            {

                if (args.ColumnName == "CustomAllName_view")
                {
                    if (!string.IsNullOrEmpty(row.CustomAllName_view) && !string.IsNullOrEmpty(row.PersonName_view))
                    {
                        args.Value = row.CustomAllName_view + " - " + row.PersonName_view;
                    }
                }

            }
        }
        /// <summary>
        /// Reloads the person list filtered by the chosen customer, then fetches that customer's
        /// area into Model and re-renders.
        /// </summary>
        private async Task OnCascadeBindSelectClick(SelectedItem item)
        {

            AllWTM_CUSTOM_PERSONs =
                   await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId=" + item.Value, HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

            var temps = await this.WtmBlazor.Api.CallAPI<WTM_VISIT_PLAN_Temp>($"/api/WTM_VISIT_PLAN/GetCustomArea?CustomId={item.Value}");
            // Data?. leaves AreaId null when the response carries no data.
            this.Model.AreaId = temps.Data?.AreaId;
            StateHasChanged();
        }
        /// <summary>
        /// Posts rows one at a time rather than as a batch, so some rows can succeed while others
        /// fail.
        /// </summary>
        private async Task Submit()
        {
            if (list != null && list.Any() == true)
            {
                var saved = true;
                // ToList takes a snapshot. The loop removes entries from Items, and list usually
                // refers to Items, so looping over it directly would fail once it was changed.
                foreach (WTM_VISIT_PLAN_View item in list.ToList())
                {
                    // A row whose four ids are all null counts as blank, such as the trailing
                    // empty row, and is neither posted nor removed.
                    if (item.AreaId == null && item.CustomId == null && item.VisitObjectId == null && item.MarkManageId == null) continue;

                    // A fresh form and view model for each row, so no values carry over from the
                    // row before; PostsForm then posts the form's Model to the add endpoint.
                    vform = new ValidateForm();
                    Model = new WTM_VISIT_PLANVM();
                    Model.Entity.AreaId = item.AreaId;
                    Model.Entity.CustomId = item.CustomId;
                    Model.Entity.VisitObjectId = item.VisitObjectId;
                    Model.Entity.MarkManageId = item.MarkManageId;
                    Model.Entity.VisitStartTime = item.VisitStartTime;
                    Model.Entity.VisitEndTime = item.VisitEndTime;
                    Model.Entity.VisitTarget = item.VisitTarget;
                    Model.SelectedItemsID = item.SelectedItemsID;
                    vform.Model = Model;
                    //已保存的行移出表格，未保存的行留下
                    if (await PostsForm(vform, "/api/WTM_VISIT_PLAN/add"))
                    {
                        Items.RemoveAll(i => i.ID == item.ID);
                    }
                    else
                    {
                        // A failed row stays in Items and stops the success toast.
                        saved = false;
                    }

                }
                // Makes the table show what is left in Items.
                list = Items;

                // saved starts as true, so the toast also appears when every row was skipped. For
                // example, a table holding only the blank row shows success even though nothing
                // was posted.
                if (saved)
                {
                    await WtmBlazor.Toast.Success(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.OprationSuccess"]);
                }
            }

        }

        public void OnClose()
        {
            // Closes the hosting dialog with a No result.
            this.CloseDialog(DialogResult.No);
        }

        /// <summary>
        /// Appends the item to a new list, which leaves list no longer pointing at Items. When list
        /// is null or empty, the new list holds just this item.
        /// </summary>
        private Task OnClick(WTM_VISIT_PLAN_View item)
        {
            if (list == null || list.Any() == false)
            {
                list = new List<WTM_VISIT_PLAN_View>();
            }
            list = list.Append(item).ToList();
            return Task.FromResult(list);
        }

        private Task<WTM_VISIT_PLAN_View> OnAddAsync()
        {
            // No ID is set here, so the row has the default Guid until OnSaveAsync gives it one on
            // Add.
            var model = new WTM_VISIT_PLAN_View() { CustomId = null, MarkManageId = null, VisitObjectId = null, VisitStartTime = null, VisitEndTime = null, VisitTarget = "", VisitPersons = "" };

            return Task.FromResult(model);
        }

        /// <summary>
        /// Throws when the manager, customer, visit object, or either visit time is missing, and
        /// the table shows the exception as a failed save. Names and the area are resolved before
        /// the row is stored.
        /// </summary>
        private async Task<bool> OnSaveAsync(WTM_VISIT_PLAN_View item, ItemChangedType changedType)
        {
            List<string> names = new List<string>();

            if (item.MarkManageId == null)
                throw new Exception("营销经理不能为空");
            if (item.CustomId == null)
                throw new Exception("客户名称不能为空");
            if (item.VisitObjectId == null)
                throw new Exception("拜访对象不能为空");
            if (item.VisitStartTime == null || item.VisitEndTime == null)
                throw new Exception("拜访时间不能为空");

            // Every non-empty id must match a user's Value, or the save throws. Matches are joined
            // with commas, e.g. users "X" and "Y" give "X,Y". Empty ids are skipped.
            if (item.SelectedItemsID != null && item.SelectedItemsID.Count != 0)
            {

                foreach (var id in item.SelectedItemsID)
                {
                    if (!string.IsNullOrEmpty(id))
                    {
                        var user = AllFrameworkUsers.FirstOrDefault(t => t.Value == id);
                        if (user != null)
                            names.Add(user.Text);
                        else
                            throw new Exception($"系统未找到人员：{id},请先到用户列表新增");
                    }

                }
                if (names.Count != 0)
                    item.VisitPersons = string.Join(",", names);
            }
            // After the checks above, CustomId is never null here. The area is fetched again from
            // the API on every save.
            if (item.CustomId != null)
            {
                var custom = AllWTM_CUSTOMs.FirstOrDefault(t => t.Value == item.CustomId.ToString());
                if (custom != null)
                    item.CustomAllName_view = custom.Text;

                var res = await this.WtmBlazor.Api.CallAPI<WTM_VISIT_PLAN_Temp>($"/api/WTM_VISIT_PLAN/GetCustomArea?CustomId={item.CustomId}");
                item.AreaId = res.Data?.AreaId;
            }
            if (item.VisitObjectId != null)
            {
                // The person name comes from the list as it was last loaded.
                // OnCascadeBindSelectClick may have narrowed it to one customer.
                var person = AllWTM_CUSTOM_PERSONs.FirstOrDefault(t => t.Value == item.VisitObjectId.ToString());
                if (person != null)
                    item.PersonName_view = person.Text;
            }



            // On Add the row gets a new ID before being appended, so later updates and deletes can
            // find it.
            if (changedType == ItemChangedType.Add)
            {
                item.ID = Guid.NewGuid();
                Items.Add(item);
            }
            else
            {
                // Copies the edited values onto the stored row with the same ID. If no row
                // matches, nothing changes and the save still reports success.
                var t = Items!.FirstOrDefault(i => i.ID == item.ID);
                if (t != null)
                {
                    t.ID = item.ID;
                    t.PersonName_view = item.PersonName_view;
                    t.CustomAllName_view = item.CustomAllName_view;
                    t.VisitStartTime = item.VisitStartTime;
                    t.VisitEndTime = item.VisitEndTime;
                    t.CustomId = item.CustomId;
                    t.VisitObjectId = item.VisitObjectId;
                    t.MarkManageId = item.MarkManageId;
                    t.VisitTarget = item.VisitTarget;
                    t.SelectedItemsID = item.SelectedItemsID;
                    t.AreaId = item.AreaId;
                    t.VisitPersons = item.VisitPersons;
                    // The range text uses the yyyy-MM-dd format for both dates, joined by " - ".
                    // It is rebuilt only here, on the update branch.
                    if (item.VisitStartTime != null && item.VisitEndTime != null)
                        t.VisitTimerange = $"{item.VisitStartTime:yyyy-MM-dd} - {item.VisitEndTime:yyyy-MM-dd}";
                }
            }

            //填好最后一行后再添一个空行
            if (Items.LastOrDefault()?.ID == item.ID)
            {
                // Each blank row gets its own new ID, so this runs only once per filled-in last
                // row and does not keep adding rows.
                Items.Add(new WTM_VISIT_PLAN_View { ID = Guid.NewGuid(), CustomId = null, MarkManageId = null, VisitObjectId = null, AreaId = null, VisitStartTime = null, VisitEndTime = null, SelectedItemsID = null, VisitTarget = "", VisitPersons = "", PersonName_view = "", CustomAllName_view = "", VisitTimerange = "" });
            }
            // Pointing list back at Items and re-rendering makes the table show the added blank
            // row.
            list = Items;
            StateHasChanged();

            // Always reports success, because every failure was raised as an exception earlier.
            return await Task.FromResult(true);
        }
        private Task<bool> OnDeleteAsync(IEnumerable<WTM_VISIT_PLAN_View> items)
        {
            // Takes a snapshot before removing, since items may be the same sequence as Items.
            // List.Remove finds each row by equality, and list is not reassigned here.
            items.ToList().ForEach(i => Items!.Remove(i));

            return Task.FromResult(true);
        }
    }
}
