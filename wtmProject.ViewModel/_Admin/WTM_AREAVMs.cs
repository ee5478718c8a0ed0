/*
 * View models for areas: a CRUD model, a searcher with code and name criteria, a view type
 * identical to the entity, and an empty import model.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;

namespace wtmProject.ViewModel._Admin.WTM_AREAVMs
{
    public class WTM_AREAVM : BaseCRUDVM<WTM_AREA> { }

    public class WTM_AREASearcher : BaseSearcher
    {
        [Display(Name = "片区编号")] public string AreaCode { get; set; }
        [Display(Name = "片区名称")] public string AreaName { get; set; }
    }

    public class WTM_AREA_View : WTM_AREA { }

    public class WTM_AREAImportVM : BaseImportVM { }
}
