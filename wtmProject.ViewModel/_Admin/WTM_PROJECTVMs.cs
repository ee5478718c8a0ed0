/*
 * View models for projects: CRUD model, a searcher with code and name criteria, a view type
 * identical to the entity, and an empty import model.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;

namespace wtmProject.ViewModel._Admin.WTM_PROJECTVMs
{
    public class WTM_PROJECTVM : BaseCRUDVM<WTM_PROJECT> { }

    public class WTM_PROJECTSearcher : BaseSearcher
    {
        [Display(Name = "项目编号")] public string ProjectCode { get; set; }
        [Display(Name = "项目名称")] public string ProjectName { get; set; }
    }

    public class WTM_PROJECT_View : WTM_PROJECT { }

    public class WTM_PROJECTImportVM : BaseImportVM { }
}
