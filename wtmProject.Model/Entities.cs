/*
 * Entity classes for the project, area, customer, out-of-office, visit, opportunity, contract and
 * billing data that the view models here extend or wrap. Every class derives from
 * WalkingTec.Mvvm's TopBasePoco or BasePoco, so each row gets its Guid ID from the base, and the
 * Display names are the labels shown for each field. Links to single records are kept as nullable
 * Guid ids such as CustomId, AreaId and ProjectId. The only reference property is
 * WTM_BILLING_LIST.Contract, which sits beside its ContractId. Attachments are child lists of
 * small classes that implement ISubFile and carry only a FileId.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;

namespace wtmProject.Model
{
    /// <summary>
    /// Project record holding a code and a name as free text. No attribute here requires them or
    /// makes them unique.
    /// </summary>
    public class WTM_PROJECT : TopBasePoco
    {
        [Display(Name = "项目编号")] public string ProjectCode { get; set; }
        [Display(Name = "项目名称")] public string ProjectName { get; set; }
    }

    /// <summary>
    /// Area record with the same shape as the project: nothing in this class rejects an empty or
    /// repeated code.
    /// </summary>
    public class WTM_AREA : TopBasePoco
    {
        [Display(Name = "片区编号")] public string AreaCode { get; set; }
        [Display(Name = "片区名称")] public string AreaName { get; set; }
    }

    /// <summary>
    /// Customer record with just a code and a name, separate from WTM_CUSTOM, which keeps full and
    /// short names and many more fields.
    /// </summary>
    public class FrameworkCustom : TopBasePoco
    {
        [Display(Name = "客户编号")] public string CustomCode { get; set; }
        [Display(Name = "客户名称")] public string CustomName { get; set; }
    }

    /// <summary>
    /// Out-of-office record. Every field is nullable, so a partly filled row can be built. Nothing
    /// here checks that the end time comes after the start time.
    /// </summary>
    public class FrameworkOutRecord : TopBasePoco
    {
        [Display(Name = "外出人")] public Guid? UserId { get; set; }
        [Display(Name = "城市")] public string City { get; set; }
        [Display(Name = "开始时间")] public DateTime? OutStartTime { get; set; }
        [Display(Name = "结束时间")] public DateTime? OutEndTime { get; set; }
        /// <summary>
        /// Null means no type was chosen. Otherwise the value is one of Trip, Visit or Other.
        /// </summary>
        [Display(Name = "外出类型")] public OutRecordTypeEnum? OutRecordType { get; set; }
        [Display(Name = "客户")] public Guid? CustomId { get; set; }
        [Display(Name = "项目")] public Guid? ProjectId { get; set; }
        [Display(Name = "备注")] public string Remark { get; set; }
    }

    /// <summary>
    /// Customer master record. It derives from BasePoco, which in WalkingTec.Mvvm adds created and
    /// updated audit fields on top of the ID.
    /// </summary>
    public class WTM_CUSTOM : BasePoco
    {
        [Display(Name = "客户全称")] public string CustomAllName { get; set; }
        /// <summary>
        /// The only property in this class without a Display label.
        /// </summary>
        public string CustomName { get; set; }
        [Display(Name = "客户简称")] public string CustomShortName { get; set; }
        [Display(Name = "客户类别")] public CustomClassEnum? CustomClass { get; set; }
        [Display(Name = "片区")] public Guid? AreaId { get; set; }
        /// <summary>
        /// CustomId and ParentUnit share the label 上级单位. CustomId holds the parent as a Guid and
        /// ParentUnit holds it as text, and nothing here keeps the two in step.
        /// </summary>
        [Display(Name = "上级单位")] public Guid? CustomId { get; set; }
        [Display(Name = "上级单位")] public string ParentUnit { get; set; }
        [Display(Name = "企业性质")] public EnterprisesTypeEnum? EnterprisesType { get; set; }
        [Display(Name = "信用等级")] public CreditLevelEnum? CreditLevel { get; set; }
        [Display(Name = "所在城市")] public string CustomCity { get; set; }
        [Display(Name = "客户类型")] public CustomTypeEnum? CustomType { get; set; }
        [Display(Name = "开票资料")] public string BillingFile { get; set; }
        /// <summary>
        /// WTM_CUSTOM_PERSON declares no key back to the customer, so this list alone defines which
        /// contacts belong to it. It starts empty, so adding a contact needs no null check.
        /// </summary>
        public List<WTM_CUSTOM_PERSON> CustomPerson { get; set; } = new();
    }

    /// <summary>
    /// Contact person. The phone is a string, so leading zeros and separators are kept as typed.
    /// </summary>
    public class WTM_CUSTOM_PERSON : TopBasePoco
    {
        [Display(Name = "联系人")] public string PersonName { get; set; }
        [Display(Name = "联系电话")] public string PersonPhone { get; set; }
        [Display(Name = "职务")] public string PersonPost { get; set; }
    }

    /// <summary>
    /// Planned customer visit. Start and end times are separate nullable values, and the attachment
    /// list starts empty.
    /// </summary>
    public class WTM_VISIT_PLAN : TopBasePoco
    {
        [Display(Name = "客户")] public Guid? CustomId { get; set; }
        [Display(Name = "拜访对象")] public Guid? VisitObjectId { get; set; }
        [Display(Name = "市场负责人")] public Guid? MarkManageId { get; set; }
        [Display(Name = "片区")] public Guid? AreaId { get; set; }
        [Display(Name = "拜访开始时间")] public DateTime? VisitStartTime { get; set; }
        [Display(Name = "拜访结束时间")] public DateTime? VisitEndTime { get; set; }
        [Display(Name = "拜访目的")] public string VisitTarget { get; set; }
        [Display(Name = "附件")] public List<WTM_VISIT_PLAN_FILE> Files { get; set; } = new();
    }

    /// <summary>
    /// Sales opportunity, also built on BasePoco. Year and Month are strings, so when compared as
    /// text "10" sorts before "9".
    /// </summary>
    public class WTM_BUSINESS : BasePoco
    {
        [Display(Name = "年份")] public string Year { get; set; }
        [Display(Name = "月份")] public string Month { get; set; }
        [Display(Name = "客户")] public Guid? CustomId { get; set; }
        [Display(Name = "拜访对象")] public Guid? VisitObjectId { get; set; }
        [Display(Name = "项目")] public Guid? ProjectId { get; set; }
        [Display(Name = "市场负责人")] public Guid? MarkManageId { get; set; }
        [Display(Name = "片区")] public Guid? AreaId { get; set; }
        [Display(Name = "商机名称")] public string BusinessName { get; set; }
        [Display(Name = "商机来源")] public BusinessSourceEnum? BusinessSource { get; set; }
        /// <summary>
        /// Takes any of the fifteen BusinessStatusEnum names, across all three naming sets.
        /// </summary>
        [Display(Name = "商机状态")] public BusinessStatusEnum? BusinessStatus { get; set; }
        [Display(Name = "项目目标")] public string ProjectTarget { get; set; }
        /// <summary>
        /// Rate, money and cycle are free text, so any arithmetic on them must parse the string
        /// first.
        /// </summary>
        [Display(Name = "成交率")] public string DealRate { get; set; }
        [Display(Name = "预计签约")] public DateTime? PreSignDate { get; set; }
        [Display(Name = "实际签约")] public DateTime? ActSignDate { get; set; }
        [Display(Name = "成交金额")] public string DealMoney { get; set; }
        [Display(Name = "成交周期")] public string DealCycle { get; set; }
        /// <summary>
        /// The process, requirement, proposal, project-setup, follow-up and negotiation notes are
        /// each kept as a separate free-text field.
        /// </summary>
        [Display(Name = "跟进过程")] public string ProcessStr { get; set; }
        [Display(Name = "需求")] public string Requirement { get; set; }
        [Display(Name = "方案")] public string Proposal { get; set; }
        [Display(Name = "立项")] public string BusinessProject { get; set; }
        [Display(Name = "跟进")] public string Follow { get; set; }
        [Display(Name = "谈判")] public string Negotiation { get; set; }
    }

    /// <summary>
    /// Signed contract. Amounts are nullable decimals, while the gross profit margin is text.
    /// </summary>
    public class WTM_CONTRACT : TopBasePoco
    {
        [Display(Name = "年份")] public string Year { get; set; }
        [Display(Name = "客户")] public Guid? CustomId { get; set; }
        /// <summary>
        /// Customer class is stored on the contract itself as well as being reachable through
        /// CustomId.
        /// </summary>
        [Display(Name = "客户类别")] public CustomClassEnum? CustomClass { get; set; }
        [Display(Name = "拜访对象")] public Guid? VisitObjectId { get; set; }
        [Display(Name = "市场负责人")] public Guid? MarkManageId { get; set; }
        [Display(Name = "项目负责人")] public Guid? ProjectManageId { get; set; }
        [Display(Name = "项目")] public Guid? ProjectId { get; set; }
        [Display(Name = "片区")] public Guid? AreaId { get; set; }
        [Display(Name = "合同名称")] public string ContractName { get; set; }
        [Display(Name = "合同编号")] public string ContractCode { get; set; }
        [Display(Name = "ERP编号")] public string ERPCode { get; set; }
        [Display(Name = "ERP名称")] public string ERPName { get; set; }
        [Display(Name = "签约日期")] public DateTime? SignDate { get; set; }
        [Display(Name = "合同金额")] public decimal? ContractAmount { get; set; }
        [Display(Name = "合同周期")] public ContractCycleEnum? ContractCycle { get; set; }
        /// <summary>
        /// Planned invoicing is held in five fixed nullable slots rather than a list. Null means no
        /// amount is set for that round.
        /// </summary>
        [Display(Name = "第一次开票")] public decimal? FirstBillingAmount { get; set; }
        [Display(Name = "第二次开票")] public decimal? SecondBillingAmount { get; set; }
        [Display(Name = "第三次开票")] public decimal? ThreeBillingAmount { get; set; }
        [Display(Name = "第四次开票")] public decimal? FourthBillingAmount { get; set; }
        [Display(Name = "第五次开票")] public decimal? FifthBillingAmount { get; set; }
        [Display(Name = "成本金额")] public decimal? CostAmount { get; set; }
        [Display(Name = "第三方成本")] public decimal? DsfCostAmount { get; set; }
        [Display(Name = "毛利率")] public string GrossProfitMargin { get; set; }
        [Display(Name = "附件")] public List<WTM_CONTRACT_FILE> Files { get; set; } = new();
    }

    /// <summary>
    /// One invoice line. It repeats several contract fields beside ContractId and the Contract
    /// reference, and nothing in this class keeps those copies in step with the linked contract.
    /// </summary>
    public class WTM_BILLING_LIST : TopBasePoco
    {
        [Display(Name = "合同")] public Guid? ContractId { get; set; }
        public WTM_CONTRACT Contract { get; set; }
        [Display(Name = "客户")] public Guid? CustomId { get; set; }
        [Display(Name = "拜访对象")] public Guid? VisitObjectId { get; set; }
        [Display(Name = "片区")] public Guid? AreaId { get; set; }
        [Display(Name = "合同金额")] public decimal? ContractAmount { get; set; }
        [Display(Name = "合同编号")] public string ContractCode { get; set; }
        [Display(Name = "项目")] public Guid? ProjectId { get; set; }
        [Display(Name = "合同周期")] public ContractCycleEnum? ContractCycle { get; set; }
        [Display(Name = "项目负责人")] public Guid? ProjectManageId { get; set; }
        [Display(Name = "市场负责人")] public Guid? MarkManageId { get; set; }
        [Display(Name = "开票周期")] public BillingCycleEnum? BillingCycle { get; set; }
        [Display(Name = "开票金额")] public decimal? BillingAmount { get; set; }
        [Display(Name = "开票日期")] public DateTime? BillingDate { get; set; }
        /// <summary>
        /// Receipt state and review state are separate nullable enums, so a line can be reviewed
        /// whatever its receipt state is.
        /// </summary>
        [Display(Name = "回款状态")] public ReceivedStatusEnum? ReceivedStatus { get; set; }
        [Display(Name = "回款日期")] public DateTime? ReceivedDate { get; set; }
        [Display(Name = "审核状态")] public CheckStatusEnum? CheckStatus { get; set; }
        /// <summary>
        /// Invoice and receipt attachments use two different classes, so the two lists stay apart.
        /// </summary>
        [Display(Name = "开票附件")] public List<WTM_BILLING_LIST_BILLING_FILE> BillingFiles { get; set; } = new();
        [Display(Name = "回款附件")] public List<WTM_BILLING_LIST_RECEIVED_FILE> ReceivedFiles { get; set; } = new();
    }

    /// <summary>
    /// Yearly revenue target. YEAR is a string, and by its label the target is in units of ten
    /// thousand yuan, so 150 means 1,500,000 yuan.
    /// </summary>
    public class WTM_BILLING_LIST_YEAR : TopBasePoco
    {
        [Display(Name = "年份")] public string YEAR { get; set; }
        [Display(Name = "目标金额(万元)")] public decimal? TargetAmount { get; set; }
    }

    /// <summary>
    /// Flat staging row for contract import. Customer, managers and project type arrive as names
    /// rather than Guids, and each of the five rounds has its own invoice amount and date and
    /// receipt amount and date.
    /// </summary>
    public class WTM_CONTRACT_IMPORT_TEMP : TopBasePoco
    {
        [Display(Name = "合同编号")] public string ContractCode { get; set; }
        [Display(Name = "合同名称")] public string ContractName { get; set; }
        [Display(Name = "年份")] public string Year { get; set; }
        [Display(Name = "ERP编号")] public string ERPCode { get; set; }
        [Display(Name = "ERP名称")] public string ERPName { get; set; }
        /// <summary>
        /// NUM is not nullable, so a row with no number set holds 0.
        /// </summary>
        [Display(Name = "序号")] public int NUM { get; set; }
        [Display(Name = "客户名称")] public string CustomName { get; set; }
        [Display(Name = "项目类型")] public string ProjectType { get; set; }
        [Display(Name = "客户类别")] public string CustomType { get; set; }
        [Display(Name = "签约日期")] public DateTime? SignDate { get; set; }
        [Display(Name = "合同金额")] public decimal? ContractAmount { get; set; }
        [Display(Name = "项目负责人")] public string ProjectManage { get; set; }
        [Display(Name = "市场负责人")] public string MarkManage { get; set; }
        [Display(Name = "第一次开票金额")] public decimal? FirstBillingAmount { get; set; }
        [Display(Name = "第一次开票日期")] public DateTime? FirstBillingDate { get; set; }
        [Display(Name = "第一次回款金额")] public decimal? FirstReceivedAmount { get; set; }
        [Display(Name = "第一次回款日期")] public DateTime? FirstReceivedDate { get; set; }
        [Display(Name = "第二次开票金额")] public decimal? SecondBillingAmount { get; set; }
        [Display(Name = "第二次开票日期")] public DateTime? SecondBillingDate { get; set; }
        [Display(Name = "第二次回款金额")] public decimal? SecondReceivedAmount { get; set; }
        [Display(Name = "第二次回款日期")] public DateTime? SecondReceivedDate { get; set; }
        [Display(Name = "第三次开票金额")] public decimal? ThreeBillingAmount { get; set; }
        [Display(Name = "第三次开票日期")] public DateTime? ThreeBillingDate { get; set; }
        [Display(Name = "第三次回款金额")] public decimal? ThreeReceivedAmount { get; set; }
        [Display(Name = "第三次回款日期")] public DateTime? ThreeReceivedDate { get; set; }
        [Display(Name = "第四次开票金额")] public decimal? FourthBillingAmount { get; set; }
        [Display(Name = "第四次开票日期")] public DateTime? FourthBillingDate { get; set; }
        [Display(Name = "第四次回款金额")] public decimal? FourthReceivedAmount { get; set; }
        [Display(Name = "第四次回款日期")] public DateTime? FourthReceivedDate { get; set; }
        [Display(Name = "第五次开票金额")] public decimal? FifthBillingAmount { get; set; }
        [Display(Name = "第五次开票日期")] public DateTime? FifthBillingDate { get; set; }
        [Display(Name = "第五次回款金额")] public decimal? FifthReceivedAmount { get; set; }
        [Display(Name = "第五次回款日期")] public DateTime? FifthReceivedDate { get; set; }
    }

    /// <summary>
    /// These four attachment classes each hold only the Guid of a stored file. Each one serves one
    /// owner list: visit plan, contract, invoice or receipt.
    /// </summary>
    public class WTM_VISIT_PLAN_FILE : TopBasePoco, ISubFile
    {
        public Guid FileId { get; set; }
    }

    public class WTM_CONTRACT_FILE : TopBasePoco, ISubFile
    {
        public Guid FileId { get; set; }
    }

    public class WTM_BILLING_LIST_BILLING_FILE : TopBasePoco, ISubFile
    {
        public Guid FileId { get; set; }
    }

    public class WTM_BILLING_LIST_RECEIVED_FILE : TopBasePoco, ISubFile
    {
        public Guid FileId { get; set; }
    }
}
