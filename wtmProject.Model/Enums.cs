/*
 * Enumerations for the choice fields of the entities and searchers, with Display names giving each
 * member's label. No member sets an explicit value, so each is numbered from 0 in declaration
 * order; for example, CheckStatusEnum.No is 0 and Yes is 1. If these values are stored as
 * integers, reordering members changes what stored rows mean.
 */
using System.ComponentModel.DataAnnotations;

namespace wtmProject.Model
{
    public enum OutRecordTypeEnum
    {
        [Display(Name = "出差")] Trip,
        [Display(Name = "拜访")] Visit,
        [Display(Name = "其他")] Other
    }

    public enum CustomClassEnum
    {
        [Display(Name = "政府")] Government,
        [Display(Name = "企业")] Enterprise,
        [Display(Name = "个人")] Personal
    }

    public enum EnterprisesTypeEnum
    {
        [Display(Name = "国有企业")] State,
        [Display(Name = "民营企业")] Private,
        [Display(Name = "外资企业")] Foreign,
        [Display(Name = "事业单位")] Institution
    }

    public enum CreditLevelEnum
    {
        [Display(Name = "A级")] A,
        [Display(Name = "B级")] B,
        [Display(Name = "C级")] C
    }

    public enum CustomTypeEnum
    {
        [Display(Name = "新客户")] New,
        [Display(Name = "老客户")] Old,
        [Display(Name = "潜在客户")] Potential
    }

    public enum BusinessSourceEnum
    {
        [Display(Name = "客户来访")] Visit,
        [Display(Name = "招标公告")] Tender,
        [Display(Name = "转介绍")] Referral,
        [Display(Name = "其他")] Other
    }

    /// <summary>商机状态：三代页面各用五个名字，都保留</summary>
    public enum BusinessStatusEnum
    {
        /// <summary>
        /// With no Display attributes, the identifiers themselves serve as labels. Values run from
        /// 0 to 14 across the three rows, so 谈判 is 5 and 常规商机 is 10.
        /// </summary>
        新立项, 预签单, 已签约, 丢标, 暂缓,
        谈判, 匹配合同, 签署合同, 验收环节, 售后,
        常规商机, 立项商机, 跟踪商机, 报价商机, 谈判商机
    }

    public enum ContractCycleEnum
    {
        [Display(Name = "一年")] OneYear,
        [Display(Name = "两年")] TwoYears,
        [Display(Name = "三年")] ThreeYears,
        [Display(Name = "单次")] Once
    }

    public enum BillingCycleEnum
    {
        [Display(Name = "月度")] Month,
        [Display(Name = "季度")] Quarter,
        [Display(Name = "半年")] HalfYear,
        [Display(Name = "年度")] Year
    }

    public enum ReceivedStatusEnum
    {
        [Display(Name = "未回款")] No,
        [Display(Name = "部分回款")] Part,
        [Display(Name = "已回款")] Yes
    }

    public enum CheckStatusEnum
    {
        [Display(Name = "未审核")] No,
        [Display(Name = "已审核")] Yes
    }
}
