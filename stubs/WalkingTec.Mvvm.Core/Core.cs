// 替身：WalkingTec.Mvvm.Core 的最小替代（没有任何源提供该包），只含页面与后端替身调用到的成员。
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core.Support.Json;

namespace WalkingTec.Mvvm.Core
{
    public class TopBasePoco
    {
        public Guid ID { get; set; }
    }

    public class BasePoco : TopBasePoco
    {
        [Display(Name = "创建时间")]
        public DateTime? CreateTime { get; set; }
        [Display(Name = "创建人")]
        public string CreateBy { get; set; }
        [Display(Name = "修改时间")]
        public DateTime? UpdateTime { get; set; }
        [Display(Name = "修改人")]
        public string UpdateBy { get; set; }
    }

    public class BaseVM
    {
    }

    public class BaseCRUDVM<TModel> : BaseVM where TModel : TopBasePoco, new()
    {
        public TModel Entity { get; set; } = new TModel();
    }

    public class BaseSearcher : BaseVM
    {
        public int Page { get; set; } = 1;
        public int Limit { get; set; } = 20;
        public SortInfo SortInfo { get; set; }
    }

    public class SortInfo
    {
        public string Property { get; set; }
        public bool Descending { get; set; }
    }

    public class BaseImportVM : BaseVM
    {
        [Display(Name = "上传文件")]
        public string UploadFileId { get; set; }
    }

    public class ComboSelectListItem
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActionDescriptionAttribute : Attribute
    {
        public string Description { get; }
        public ActionDescriptionAttribute(string desc) => Description = desc;
        /// <summary>
        /// This stub drops classFullName, while WalkingTec.Mvvm's attribute keeps it in a
        /// ClassFullName property.
        /// </summary>
        public ActionDescriptionAttribute(string desc, string classFullName) : this(desc) { }
    }

    public enum HttpMethodEnum { GET, POST, PUT }

    public class ApiResult<T>
    {
        public T Data { get; set; }
    }

    public class DateRange
    {
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
    }

    public class LoginUserInfo
    {
        public string RemoteToken { get; set; }
        public List<SimpleRole> Roles { get; set; } = new();
        /// <summary>授予的操作地址，IsAccessable 据此判断</summary>
        public List<string> Actions { get; set; } = new();
    }

    public class ErrorObj
    {
        public Dictionary<string, string> Form { get; set; } = new();
        public List<string> Message { get; set; } = new();

        public string GetFirstError() => Message.FirstOrDefault() ?? Form.Values.FirstOrDefault() ?? "";
    }

    /// <summary>附件中间表（合同、开票、拜访的附件列表元素）</summary>
    public interface ISubFile
    {
        Guid FileId { get; set; }
    }
}

namespace WalkingTec.Mvvm.Core.Support.Json
{
    public class SimpleRole
    {
        public string RoleName { get; set; }
    }
}

namespace WalkingTec.Mvvm.Core.Support.FileHandlers
{
    /// <summary>上传的文件</summary>
    public class FileAttachment : TopBasePoco
    {
        public string FileName { get; set; }
        public byte[] FileData { get; set; }
    }
}

namespace WalkingTec.Mvvm.Core.Extensions
{
    public static class DateRangeExtensions
    {
        /// <summary>日期是否落在区间内（结束日期含当天）</summary>
        public static bool Contains(this DateRange range, DateTime? date)
        {
            if (range == null || (range.StartTime == null && range.EndTime == null)) return true;
            if (date == null) return false;
            return (range.StartTime == null || date >= range.StartTime.Value.Date)
                && (range.EndTime == null || date < range.EndTime.Value.Date.AddDays(1));
        }
    }
}
