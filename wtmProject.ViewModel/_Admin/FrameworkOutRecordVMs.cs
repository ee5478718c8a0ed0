/*
 * View models for out-of-office records. The searcher exposes the record's user, city, type,
 * customer and project as optional criteria, and the view type adds display names.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;

namespace wtmProject.ViewModel._Admin.FrameworkOutRecordVMs
{
    public class FrameworkOutRecordVM : BaseCRUDVM<Model.FrameworkOutRecord> { }

    public class FrameworkOutRecordSearcher : BaseSearcher
    {
        [Display(Name = "外出人")] public Guid? UserId { get; set; }
        [Display(Name = "城市")] public string City { get; set; }
        [Display(Name = "外出类型")] public OutRecordTypeEnum? OutRecordType { get; set; }
        [Display(Name = "客户")] public Guid? CustomId { get; set; }
        [Display(Name = "项目")] public Guid? ProjectId { get; set; }
    }

    /// <summary>
    /// The _view strings hold readable names for the user, customer and project that the record
    /// stores only as Guids. Nothing in this class fills them.
    /// </summary>
    public class FrameworkOutRecord_View : Model.FrameworkOutRecord
    {
        [Display(Name = "外出人")] public string Name_view { get; set; }
        [Display(Name = "客户")] public string CustomName_view { get; set; }
        [Display(Name = "项目")] public string ProjectName_view { get; set; }
    }

    public class FrameworkOutRecordImportVM : BaseImportVM { }
}
