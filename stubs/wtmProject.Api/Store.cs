// 替身后端的内存数据：各表、上传的文件、用户，以及按 id 取名字的下拉数据。
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Support.FileHandlers;
using wtmProject.Model;

namespace wtmProject.Api
{
    public class User
    {
        public Guid ID { get; set; }
        public string ITCode { get; set; }
        public string Name { get; set; }
        public string Role { get; set; }
    }

    public class Store
    {
        private readonly Dictionary<Type, System.Collections.IList> sets = new();
        public Dictionary<Guid, FileAttachment> Files { get; } = new();
        /// <summary>拜访计划的拜访人员（用户 id）</summary>
        public Dictionary<Guid, List<string>> Visitors { get; } = new();
        public List<User> Users { get; }

        public Store(IConfiguration config)
        {
            Users = config.GetSection("Users").Get<List<User>>() ?? new();
            Set<WTM_PROJECT>().AddRange(config.GetSection("Projects").Get<List<WTM_PROJECT>>() ?? new());
        }

        private static readonly object Sync = new();

        /// <summary>所有接口共用的锁</summary>
        public static IResult Locked(Func<IResult> action)
        {
            lock (Sync)
            {
                return action();
            }
        }

        public List<T> Set<T>()
        {
            if (!sets.TryGetValue(typeof(T), out var set))
            {
                sets[typeof(T)] = set = new List<T>();
            }
            return (List<T>)set;
        }

        public T Find<T>(Guid? id) where T : TopBasePoco => Set<T>().FirstOrDefault(x => x.ID == id);

        public static ComboSelectListItem Item(Guid id, string text) => new() { Value = id.ToString(), Text = text };

        public IEnumerable<ComboSelectListItem> Customers() => Set<WTM_CUSTOM>().Select(x => Item(x.ID, x.CustomAllName));
        public IEnumerable<ComboSelectListItem> Persons(Guid? customId = null) => Set<WTM_CUSTOM>().Where(x => customId == null || x.ID == customId).SelectMany(x => x.CustomPerson).Select(x => Item(x.ID, x.PersonName));
        public IEnumerable<ComboSelectListItem> Projects() => Set<WTM_PROJECT>().Select(x => Item(x.ID, x.ProjectName));
        public IEnumerable<ComboSelectListItem> Areas() => Set<WTM_AREA>().Select(x => Item(x.ID, x.AreaName));
        public IEnumerable<ComboSelectListItem> UserItems() => Users.Select(x => Item(x.ID, x.Name));
        public IEnumerable<ComboSelectListItem> Contracts(Guid? customId = null) => Set<WTM_CONTRACT>().Where(x => customId == null || x.CustomId == customId).Select(x => Item(x.ID, x.ContractName));
        public IEnumerable<ComboSelectListItem> FrameworkCustoms() => Set<FrameworkCustom>().Select(x => Item(x.ID, x.CustomName));
        public IEnumerable<ComboSelectListItem> Years() => Set<WTM_BILLING_LIST_YEAR>().OrderBy(x => x.YEAR).Select(x => Item(x.ID, x.YEAR));

        /// <summary>各 id 字段对应的下拉数据，用于显示名字和导入时按名字找 id</summary>
        public Func<IEnumerable<ComboSelectListItem>> LookupOf(string property) => property switch
        {
            "CustomId" => Customers,
            "VisitObjectId" => () => Persons(),
            "ProjectId" => Projects,
            "AreaId" => Areas,
            "UserId" or "MarkManageId" or "ProjectManageId" => UserItems,
            "ContractId" => () => Contracts(),
            _ => null
        };

        public string Name(string property, Guid? id) => id == null ? null : LookupOf(property)?.Invoke().FirstOrDefault(x => x.Value == id.ToString())?.Text;

        public string UserName(Guid? id) => Users.FirstOrDefault(x => x.ID == id)?.Name;

        /// <summary>把 source 的各属性（按 TSource 的声明）抄到 target 上</summary>
        public static TTarget Copy<TSource, TTarget>(TSource source, TTarget target) where TTarget : TSource
        {
            foreach (var p in typeof(TSource).GetProperties().Where(p => p.CanWrite))
            {
                p.SetValue(target, p.GetValue(source));
            }
            return target;
        }

        /// <summary>属性上 Display 的名字，枚举值亦然</summary>
        public static string DisplayName(MemberInfo member) => member.GetCustomAttribute<DisplayAttribute>()?.Name ?? member.Name;

        public static string EnumText(object value) => value == null ? null : DisplayName(value.GetType().GetField(value.ToString()));
    }
}
