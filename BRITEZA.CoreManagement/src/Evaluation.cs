/*
 * Holds the settings of one strategy evaluation: the strategy name, a start and end time stored as
 * long values, the industries to evaluate, the date type of horizontal indexes and the evaluation
 * methods. The data sits in private fields behind plain properties. Both constructors make sure
 * the method list exists, and callers fill it through the read-only Methods property.
 */
using System;
using System.Collections.Generic;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// Marked serializable so a binary formatter can write or copy it. Every field type, including
    /// IndustryInfo, EvaluationMethods and DATA_TYPE, must then be serializable as well.
    /// </summary>
    [Serializable()]
    public class Evaluation
    {
        #region [ 私有成员 ]
        /// <summary>
        /// 策略名
        /// </summary>
        private string styName;

        /// <summary>
        /// 评价起始时间
        /// </summary>
        private long evaluateStartTime;

        /// <summary>
        /// 评价结束时间
        /// </summary>
        private long evaluateEndTime;

        /// <summary>
        /// 评价的行业列表
        /// </summary>
        private List<IndustryInfo> plateList;

        /// <summary>
        /// 横向指标日期类型
        /// </summary>
        private DATA_TYPE type;

        /// <summary>
        /// 评价方法列表
        /// </summary>
        private List<EvaluationMethods> methods;
        #endregion

        #region [ 公有成员 ]
        /// <summary>
        /// 策略名
        /// </summary>
        public string StrategyName
        {
            get { return styName; }
            set { styName = value; }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public long EvaluateStartTime
        {
            get { return evaluateStartTime; }
            set { evaluateStartTime = value; }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public long EvaluateEndTime
        {
            get { return evaluateEndTime; }
            set { evaluateEndTime = value; }
        }

        /// <summary>
        /// 评价的行业列表
        /// </summary>
        public List<IndustryInfo> IndustryList
        {
            get { return plateList; }
            set { plateList = value; }
        }

        /// <summary>
        /// 横向指标日期类型
        /// </summary>
        public DATA_TYPE DataType
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// 评价方法枚举列表
        /// </summary>
        public List<EvaluationMethods> Methods
        {
            // There is only a getter, so the list object is fixed at construction and callers add
            // or remove methods on the returned list itself.
            get { return methods; }
        }
        #endregion

        #region [ 构造函数 ]
        /// <summary>
        /// 评价结构体默认构造函数
        /// </summary>
        public Evaluation()
        {
            // Both lists start empty, so a default-built instance does not return null from
            // IndustryList or Methods unless a caller later assigns null to IndustryList.
            plateList = new List<IndustryInfo>();
            methods = new List<EvaluationMethods>();
        }

        /// <summary>
        /// 评价结构体构造函数，带参数
        /// </summary>
        /// <param name="name">策略名称</param>
        /// <param name="st">开始时间</param>
        /// <param name="et">结束时间</param>
        /// <param name="list">行业列表</param>
        /// <param name="dtype">横向指标日期类型</param>
        public Evaluation(string name, long st, long et, List<IndustryInfo> list, DATA_TYPE dtype)
            : this()
        {
            styName = name;
            evaluateStartTime = st;
            evaluateEndTime = et;
            // The caller's list is stored by reference and replaces the empty one made by this().
            // Later changes to that list show up here, and a null argument leaves IndustryList
            // null.
            plateList = list;
            type = dtype;
        }

        #endregion
    }
}
