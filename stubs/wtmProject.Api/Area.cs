// 替身后端的通用增删改查：每张表一组 /api/{表名}/… 接口，查询、导出、模板和导入都在这里。
using System.Collections;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using MiniExcelLibs;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;
using WalkingTec.Mvvm.Core.Support.FileHandlers;

namespace wtmProject.Api
{
    /// <summary>
    /// Rows live only in the in-memory Store rather than in a database as in a WalkingTec.Mvvm
    /// backend, so every change is lost when the process stops.
    /// </summary>
    public class Area<TE, TV, TS> where TE : TopBasePoco, new() where TV : TE, new() where TS : BaseSearcher
    {
        public const string Xlsx = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        public string Name { get; init; }
        /// <summary>列表的列（导出用）</summary>
        public string[] Columns { get; init; }
        /// <summary>导入模板的列，缺省为实体的全部简单字段</summary>
        public string[] ImportColumns { get; init; }
        /// <summary>不能重复的字段</summary>
        public string[] Unique { get; init; } = [];
        /// <summary>补上列表行的 _view 名字</summary>
        public Action<TV> Complete { get; init; } = _ => { };
        /// <summary>查询条件 SelectedItemsID（逗号分隔）的含义</summary>
        public Func<TV, string[], bool> Selected { get; init; }
        /// <summary>id 字段对应的下拉数据，缺省取 Store.LookupOf</summary>
        public Func<string, Func<IEnumerable<ComboSelectListItem>>> Lookup { get; init; }
        /// <summary>保存前处理，参数为实体和提交的整个 VM</summary>
        public Action<TE, JsonElement> OnSave { get; init; } = (_, _) => { };
        /// <summary>按 id 取数据时返回的 VM</summary>
        public Func<TE, object> ToVM { get; init; }

        private Store store;
        private JsonSerializerOptions json;

        private static readonly PropertyInfo[] EntityProps = typeof(TE).GetProperties().Where(p => p.Name != "ID" && p.DeclaringType != typeof(BasePoco) && IsSimple(p.PropertyType) && p.CanWrite).ToArray();

        private static bool IsSimple(Type t) => (Nullable.GetUnderlyingType(t) ?? t) is var u && (u.IsPrimitive || u.IsEnum || u == typeof(string) || u == typeof(decimal) || u == typeof(DateTime) || u == typeof(Guid));

        public void Map(WebApplication app)
        {
            store = app.Services.GetRequiredService<Store>();
            json = app.Services.GetRequiredService<Microsoft.Extensions.Options.IOptions<Microsoft.AspNetCore.Http.Json.JsonOptions>>().Value.SerializerOptions;
            var g = app.MapGroup("/api/" + Name);
            g.MapPost("/Search", (TS s) => Store.Locked(() =>
            {
                var rows = Query(s).ToList();
                var page = s.Limit > 0 ? rows.Skip((Math.Max(s.Page, 1) - 1) * s.Limit).Take(s.Limit) : rows;
                return Results.Ok(new { Data = page, Count = rows.Count });
            }));
            g.MapGet("/{id:guid}", (Guid id) => Store.Locked(() => store.Find<TE>(id) is TE e ? Results.Ok(ToVM?.Invoke(e) ?? new { Entity = e }) : Results.NotFound()));
            g.MapPost("/add", (JsonElement vm) => Store.Locked(() => Save(vm, true)));
            g.MapPut("/edit", (JsonElement vm) => Store.Locked(() => Save(vm, false)));
            g.MapPost("/batchdelete", (List<string> ids) => Store.Locked(() => Results.Text(store.Set<TE>().RemoveAll(x => ids.Contains(x.ID.ToString())).ToString())));
            g.MapPost("/ExportExcel", (TS s) => Store.Locked(() => Export(Query(s))));
            g.MapPost("/ExportExcelByIds", (List<string> ids) => Store.Locked(() => Export(store.Set<TE>().Where(x => ids.Contains(x.ID.ToString())).Select(ToView))));
            g.MapMethods("/GetExcelTemplate", ["GET", "POST"], () => Excel(Table(ImportProps), Name + "导入模板.xlsx"));
            g.MapPost("/import", (JsonElement vm) => Store.Locked(() => Import(vm.GetProperty("UploadFileId").GetString())));
        }

        public TV ToView(TE e)
        {
            var v = Store.Copy(e, new TV());
            Complete(v);
            return v;
        }

        public IEnumerable<TV> Query(TS s)
        {
            var rows = store.Set<TE>().Select(ToView);
            foreach (var p in typeof(TS).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                var value = p.GetValue(s);
                var vp = typeof(TV).GetProperty(p.Name);
                if (value == null || value as string == "" || value is DateRange { StartTime: null, EndTime: null })
                {
                    continue;
                }
                if (p.Name == "SelectedItemsID" && Selected != null)
                {
                    var selected = ((string)value).Split(',', StringSplitOptions.RemoveEmptyEntries);
                    rows = rows.Where(v => Selected(v, selected));
                }
                else if (vp == null)
                {
                    continue;
                }
                else if (value is string text)
                {
                    rows = rows.Where(v => vp.GetValue(v) is string x && x.Contains(text, StringComparison.OrdinalIgnoreCase));
                }
                else if (value is DateRange range)
                {
                    rows = rows.Where(v => range.Contains((DateTime?)vp.GetValue(v)));
                }
                else
                {
                    rows = rows.Where(v => Equals(vp.GetValue(v), value));
                }
            }
            if (typeof(TV).GetProperty(s.SortInfo?.Property ?? "") is PropertyInfo sort)
            {
                var comparer = Comparer<object>.Create(Comparer.Default.Compare);
                rows = s.SortInfo.Descending ? rows.OrderByDescending(sort.GetValue, comparer) : rows.OrderBy(sort.GetValue, comparer);
            }
            return rows;
        }

        private IResult Save(JsonElement vm, bool add)
        {
            var e = vm.GetProperty("Entity").Deserialize<TE>(json);
            var old = store.Find<TE>(e.ID);
            if (!add && old == null)
            {
                return Results.NotFound();
            }
            var errors = Check(e);
            if (errors.Count > 0)
            {
                return Results.BadRequest(new ErrorObj { Form = errors });
            }
            if (add)
            {
                e.ID = Guid.NewGuid();
            }
            Prepare(e, old as BasePoco);
            OnSave(e, vm);
            var set = store.Set<TE>();
            set.Insert(add ? set.Count : set.IndexOf(old), e);
            set.Remove(old);
            return Results.Ok(e);
        }

        /// <summary>重复的字段，键为 Entity.字段名</summary>
        private Dictionary<string, string> Check(TE e)
        {
            var rv = new Dictionary<string, string>();
            foreach (var p in Unique.Select(typeof(TE).GetProperty))
            {
                var value = p.GetValue(e) as string;
                if (!string.IsNullOrEmpty(value) && store.Set<TE>().Any(x => x.ID != e.ID && p.GetValue(x) as string == value))
                {
                    rv["Entity." + p.Name] = $"{Store.DisplayName(p)}已存在";
                }
            }
            return rv;
        }

        /// <summary>子表行补上 id，记录创建、修改人和时间</summary>
        private void Prepare(TE e, BasePoco old)
        {
            foreach (var list in typeof(TE).GetProperties().Select(p => p.GetValue(e)).OfType<IList>())
            {
                foreach (var child in list.OfType<TopBasePoco>().Where(c => c.ID == Guid.Empty))
                {
                    child.ID = Guid.NewGuid();
                }
            }
            if (e is BasePoco poco)
            {
                var user = store.Users.FirstOrDefault(u => u.ITCode == Program.LoginUser)?.Name;
                poco.CreateTime = old?.CreateTime ?? DateTime.Now;
                poco.CreateBy = old?.CreateBy ?? user;
                poco.UpdateTime = DateTime.Now;
                poco.UpdateBy = user;
            }
        }

        private PropertyInfo[] ImportProps => ImportColumns?.Select(typeof(TE).GetProperty).ToArray() ?? EntityProps;

        private Func<IEnumerable<ComboSelectListItem>> LookupOf(string property) => Lookup?.Invoke(property) ?? store.LookupOf(property);

        /// <summary>以 Display 名为列的表；asText 时各列都存原文</summary>
        private static DataTable Table(IEnumerable<PropertyInfo> props, bool asText = false)
        {
            var table = new DataTable();
            foreach (var p in props)
            {
                var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                table.Columns.Add(Store.DisplayName(p), !asText && (t == typeof(decimal) || t == typeof(int) || t == typeof(DateTime)) ? t : typeof(string));
            }
            return table;
        }

        private static object Cell(object value) => value switch
        {
            null => DBNull.Value,
            Enum => Store.EnumText(value),
            Guid => value.ToString(),
            _ => value
        };

        private IResult Export(IEnumerable<TV> rows)
        {
            var props = Columns.Select(typeof(TV).GetProperty).ToArray();
            var table = Table(props);
            foreach (var row in rows)
            {
                table.Rows.Add(props.Select(p => Cell(p.GetValue(row))).ToArray());
            }
            return Excel(table, Name + ".xlsx");
        }

        private static IResult Excel(DataTable table, string fileName) => Results.File(Bytes(table), Xlsx, fileName);

        private static byte[] Bytes(DataTable table)
        {
            var stream = new MemoryStream();
            stream.SaveAs(table);
            return stream.ToArray();
        }

        /// <summary>导入上传的表格：全部无误才保留，有错的行写进错误文件并以 400 返回其 id</summary>
        private IResult Import(string fileId)
        {
            if (!Guid.TryParse(fileId, out var id) || !store.Files.TryGetValue(id, out var file))
            {
                return Results.BadRequest(new ErrorObj { Form = { ["UploadFileId"] = "请先上传文件" }, Message = { "请先上传文件" } });
            }
            var props = ImportProps;
            var rows = new MemoryStream(file.FileData).Query(useHeaderRow: true).Cast<IDictionary<string, object>>().ToList();
            var errorTable = Table(props, true);
            errorTable.Columns.Add("错误", typeof(string));
            var good = new List<TE>();
            foreach (var (row, index) in rows.Select((r, i) => (r, i + 2)))
            {
                if (row.Values.All(v => string.IsNullOrWhiteSpace(v?.ToString())))
                {
                    continue;
                }
                var e = new TE { ID = Guid.NewGuid() };
                var errors = new List<string>();
                foreach (var p in props)
                {
                    var header = Store.DisplayName(p);
                    row.TryGetValue(header, out var cell);
                    if (Parse(p, cell, out var value))
                    {
                        p.SetValue(e, value);
                    }
                    else
                    {
                        errors.Add($"{header}“{cell}”无法识别");
                    }
                }
                errors.AddRange(Check(e).Values);
                if (errors.Count > 0)
                {
                    errorTable.Rows.Add(props.Select(p => (object)(row.TryGetValue(Store.DisplayName(p), out var cell) ? cell : null)?.ToString() ?? DBNull.Value).Append($"第{index}行：{string.Join("；", errors)}").ToArray());
                    continue;
                }
                Prepare(e, null);
                store.Set<TE>().Add(e);
                good.Add(e);
            }
            if (errorTable.Rows.Count == 0)
            {
                return Results.Text(good.Count.ToString());
            }
            store.Set<TE>().RemoveAll(good.Contains);
            var errorFile = new FileAttachment { ID = Guid.NewGuid(), FileName = Name + "导入错误.xlsx", FileData = Bytes(errorTable) };
            store.Files[errorFile.ID] = errorFile;
            return Results.BadRequest(new ErrorObj { Form = { ["Entity.ErrorFileId"] = errorFile.ID.ToString() }, Message = { $"{errorTable.Rows.Count} 行有错误，未导入" } });
        }

        private bool Parse(PropertyInfo p, object cell, out object value)
        {
            var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
            var text = cell?.ToString()?.Trim();
            value = string.IsNullOrEmpty(text) && t.IsValueType && Nullable.GetUnderlyingType(p.PropertyType) == null ? Activator.CreateInstance(t) : null;
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }
            if (t == typeof(string))
            {
                value = text;
            }
            else if (t == typeof(Guid))
            {
                value = LookupOf(p.Name)?.Invoke().FirstOrDefault(x => x.Text == text) is ComboSelectListItem item ? Guid.Parse(item.Value) : null;
            }
            else if (t.IsEnum)
            {
                value = Enum.GetValues(t).Cast<object>().FirstOrDefault(v => Store.EnumText(v) == text || v.ToString() == text);
            }
            else if (t == typeof(DateTime))
            {
                value = cell is DateTime d ? d : cell is double oa ? DateTime.FromOADate(oa) : DateTime.TryParse(text, out var parsed) ? parsed : null;
            }
            else if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var number))
            {
                value = t == typeof(int) ? (object)(int)number : number;
            }
            return value != null;
        }
    }
}
