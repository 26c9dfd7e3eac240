/*
 * Builds a fixed table of the product types a setup wizard can offer, keyed by display name. Each
 * entry's default database, registry item and registry value names are derived from its product
 * code in Add, so only the code and the name are given per product. GetProjectList builds a new
 * dictionary on every call, so a caller that changes the returned list does not affect any other
 * caller.
 */
using System.Collections.Generic;

namespace ZenroRen.Tools
{
    /// <summary>
    /// 产品类型：产品代码（即运行参数中的产品名）、名称、缺省数据库及注册表项
    /// </summary>
    public class ProjectType
    {
        public const string POS95ProgrameCode = "POS95";
        public const string POS8ProgrameCode = "POS8";
        public const string ISSZMBALV3ProgrameCode = "ISSZMBALV3";
        public const string STOREV8ProgrameCode = "STOREV8";
        public const string POS9ProgrameCode = "POS9";
        public const string YYTV3ProgrameCode = "YYTV3";
        public const string YYTV2017ProgrameCode = "YYTV2017";
        public const string ISSCYMS3ProgrameCode = "ISSCYMS3";
        public const string ISSRESTV6ProgrameCode = "ISSRESTV6";
        public const string ISSFOODV6ProgrameCode = "ISSFOODV6";
        public const string ISSKYV6ProgrameCode = "ISSKYV6";
        public const string ESHOP4ProgrameCode = "ESHOP4";
        public const string ESHOP5ProgrameCode = "ESHOP5";
        public const string EBEAUTY5ProgrameCode = "EBEAUTY5";
        public const string EWEIGHT5ProgrameCode = "EWEIGHT5";

        public string ProjectCode { get; set; }
        public string ProjectName { get; set; }
        /// <summary>
        /// 缺省数据库名
        /// </summary>
        public string ProjectDB { get; set; }
        /// <summary>
        /// 产品在注册表中的项（HKEY_LOCAL_MACHINE\SOFTWARE 下）
        /// </summary>
        public string RegeditItem { get; set; }
        /// <summary>
        /// 数据库IP的注册表值名
        /// </summary>
        public string RegeditDBIPKey { get; set; }
        /// <summary>
        /// 总部/分店标志的注册表值名（"0" 为总部）
        /// </summary>
        public string RegeditBranchKey { get; set; }

        /// <summary>
        /// 产品列表，按产品名称（设置向导下拉框中的文字）索引
        /// </summary>
        public static Dictionary<string, ProjectType> GetProjectList()
        {
            // Insertion order matches the wizard's order, but Dictionary does not guarantee that
            // enumeration follows insertion order.
            Dictionary<string, ProjectType> list = new Dictionary<string, ProjectType>();
            Add(list, POS95ProgrameCode, "商锐9.5");
            Add(list, POS8ProgrameCode, "商云8");
            Add(list, ISSZMBALV3ProgrameCode, "称心3");
            Add(list, STOREV8ProgrameCode, "便利店8");
            Add(list, POS9ProgrameCode, "专卖9");
            Add(list, YYTV3ProgrameCode, "孕婴童3");
            Add(list, YYTV2017ProgrameCode, "孕婴童专业版2017");
            Add(list, ISSCYMS3ProgrameCode, "星食客3");
            Add(list, ISSRESTV6ProgrameCode, "食通天6.5");
            Add(list, ISSFOODV6ProgrameCode, "快餐王6");
            Add(list, ISSKYV6ProgrameCode, "快饮6.5");
            Add(list, ESHOP4ProgrameCode, "eshop4");
            Add(list, ESHOP5ProgrameCode, "eshop5");
            Add(list, EBEAUTY5ProgrameCode, "美丽管家");
            Add(list, EWEIGHT5ProgrameCode, "小象称重");
            return list;
        }

        /// <summary>
        /// Keys the entry by display name rather than by code. Dictionary.Add throws
        /// ArgumentException on a duplicate key, so two products sharing a name would make
        /// GetProjectList fail. Example: code "ESHOP5" gives ProjectDB "eshop5", RegeditItem
        /// "ESHOP5", and the shared value names "DBIP" and "BranchType".
        /// </summary>
        private static void Add(Dictionary<string, ProjectType> list, string code, string name)
        {
            list.Add(name, new ProjectType()
            {
                ProjectCode = code,
                ProjectName = name,
                ProjectDB = code.ToLower(),
                RegeditItem = code,
                RegeditDBIPKey = "DBIP",
                RegeditBranchKey = "BranchType"
            });
        }
    }
}
