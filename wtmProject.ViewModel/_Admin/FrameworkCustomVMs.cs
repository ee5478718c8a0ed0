/*
 * View models for FrameworkCustom: a CRUD model over the entity, a searcher carrying code and name
 * criteria, a list view type that adds nothing, and an empty import model.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;

namespace wtmProject.ViewModel._Admin.FrameworkCustomVMs
{
    public class FrameworkCustomVM : BaseCRUDVM<Model.FrameworkCustom> { }

    public class FrameworkCustomSearcher : BaseSearcher
    {
        [Display(Name = "客户编号")] public string CustomCode { get; set; }
        [Display(Name = "客户名称")] public string CustomName { get; set; }
    }

    public class FrameworkCustom_View : Model.FrameworkCustom { }

    public class FrameworkCustomImportVM : BaseImportVM { }
}
