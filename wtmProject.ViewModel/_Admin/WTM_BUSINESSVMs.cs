/*
 * View models for opportunities. The searcher mixes a free-text stage criterion with Guid and enum
 * criteria, and the view type adds readable names for the customer, area, manager, project and
 * contact, which the entity stores only as ids.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;

namespace wtmProject.ViewModel._Admin.WTM_BUSINESSVMs
{
    public class WTM_BUSINESSVM : BaseCRUDVM<WTM_BUSINESS> { }

    public class WTM_BUSINESSSearcher : BaseSearcher
    {
        /// <summary>
        /// Stage criterion kept as a single string, labelled 商机阶段, with no format set here.
        /// </summary>
        [Display(Name = "商机阶段")] public string SelectedItemsID { get; set; }
        /// <summary>
        /// Year is a string, matching the entity's string Year field.
        /// </summary>
        [Display(Name = "年份")] public string Year { get; set; }
        [Display(Name = "客户")] public Guid? CustomId { get; set; }
        [Display(Name = "片区")] public Guid? AreaId { get; set; }
        [Display(Name = "商机来源")] public BusinessSourceEnum? BusinessSource { get; set; }
        [Display(Name = "项目")] public Guid? ProjectId { get; set; }
        [Display(Name = "市场负责人")] public Guid? MarkManageId { get; set; }
    }

    public class WTM_BUSINESS_View : WTM_BUSINESS
    {
        [Display(Name = "客户名称")] public string CustomAllName_view { get; set; }
        [Display(Name = "片区")] public string AreaName_view { get; set; }
        [Display(Name = "市场负责人")] public string Name_view { get; set; }
        [Display(Name = "项目")] public string ProjectName_view { get; set; }
        [Display(Name = "拜访对象")] public string PersonName_view { get; set; }
    }

    public class WTM_BUSINESSImportVM : BaseImportVM { }
}
