/*
 * View models for visit plans. The CRUD model adds a list of visitor ids, a time-range string and
 * an area id that the entity does not have. The view type adds readable names and a city, and
 * WTM_VISIT_PLAN_Temp holds only an area id.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;

namespace wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs
{
    public class WTM_VISIT_PLANVM : BaseCRUDVM<WTM_VISIT_PLAN>
    {
        /// <summary>
        /// Visitor ids are strings in a list that starts empty, so having no visitors means an
        /// empty list, not null.
        /// </summary>
        [Display(Name = "拜访人员")] public List<string> SelectedItemsID { get; set; } = new();
        /// <summary>
        /// Time range kept as one string beside the entity's separate start and end times; nothing
        /// here converts between them.
        /// </summary>
        [Display(Name = "拜访时间")] public string VisitTimerange { get; set; }
        public Guid? AreaId { get; set; }
    }

    public class WTM_VISIT_PLANSearcher : BaseSearcher
    {
        [Display(Name = "客户")] public Guid? CustomId { get; set; }
        [Display(Name = "拜访时间")] public DateRange VisitStartTime { get; set; }
        [Display(Name = "市场负责人")] public Guid? MarkManageId { get; set; }
    }

    public class WTM_VISIT_PLAN_View : WTM_VISIT_PLAN
    {
        [Display(Name = "拜访人员")] public List<string> SelectedItemsID { get; set; } = new();
        [Display(Name = "拜访人员")] public string VisitPersons { get; set; }
        [Display(Name = "拜访时间")] public string VisitTimerange { get; set; }
        [Display(Name = "客户名称")] public string CustomAllName_view { get; set; }
        [Display(Name = "拜访对象")] public string PersonName_view { get; set; }
        [Display(Name = "市场负责人")] public string Name_view { get; set; }
        /// <summary>
        /// City appears on the view only, since the visit plan entity has no city field.
        /// </summary>
        [Display(Name = "城市")] public string City { get; set; }
    }

    public class WTM_VISIT_PLANImportVM : BaseImportVM { }

    /// <summary>客户所属片区</summary>
    public class WTM_VISIT_PLAN_Temp
    {
        /// <summary>
        /// Area id on its own, labelled by its summary as the customer's area.
        /// </summary>
        public Guid? AreaId { get; set; }
    }
}
