/*
 * Enumerations shared by the engine and its callers for K-line period, price-adjustment mode,
 * report period, plate combination, index kind and statistics options. Several members are aliases
 * that reuse an earlier member's value, so code comparing them cannot tell the alias from the
 * original.
 */
using System;

namespace BRITEZA.IndexCenterCore.Common
{
    //K线周期
    public enum DATA_TYPE
    {
        /// <summary>
        /// Declaration order fixes the numeric values only. The evaluator ranks periods short to
        /// long with its own Order table, not by these numbers.
        /// </summary>
        DAY,
        WEEK,
        MONTH,
        YEAR,
        MIN_5,
        MIN_10,
        MIN_15,
        MIN_30,
        MIN_60,
        /// <summary>
        /// DATA_TYPE_20MIN has its own value, 9, directly after MIN_60. The DATA_TYPE_xMIN names
        /// below it are aliases.
        /// </summary>
        DATA_TYPE_20MIN,
        DATA_TYPE_5MIN = MIN_5,
        DATA_TYPE_10MIN = MIN_10,
        DATA_TYPE_15MIN = MIN_15,
        DATA_TYPE_30MIN = MIN_30
    }

    //复权方式
    public enum StockBonusType
    {
        None,
        Price,
        FORWARD,
        FORWARD_ADJUST,
        BACKWARD_ADJUST
    }

    //财务报告期
    public enum REPORT_TYPE
    {
        FIRST_QUARTER_REPORT,
        SECOND_QUARTER_REPORT,
        THIRD_QUARTER_REPORT,
        FOURTH_QUARTER_REPORT,
        HALF_YEAR_REPORT,
        FIRST_THREE_REPORT,
        YERA_REPORT
    }

    //多个板块的合并方式
    public enum PlateSets
    {
        UNION,          //并集
        INTERSECTION,   //交集
        DIFFERENCE,     //差集
        /// <summary>
        /// SW and the member after it have the same value as UNION, not new combination modes.
        /// </summary>
        SW = UNION,
        自选股 = UNION
    }

    //指标类型
    public enum IndexType
    {
        TIMELINEINDEX,  //技术指标
        QUOTINGINDEX,   //外部指标
        VERTICLEINDEX,  //横向指标
        Custom,
        Strategy,
        UNKOWNINDEX,
        /// <summary>
        /// Technical, Outer and Horizontal are alternate names for the first three values, not
        /// additional kinds.
        /// </summary>
        Technical = TIMELINEINDEX,
        Outer = QUOTINGINDEX,
        Horizontal = VERTICLEINDEX
    }

    //分组树
    public enum GroupType
    {
        Index,
        Strategy,
        Indicator = Index
    }

    //自定义数据类型
    public enum CustomDataType
    {
        Value
    }

    //自定义指标取值方式
    public enum CustomIndexValueType
    {
        AllIndexValue
    }

    //评价方法
    public enum EvaluationMethods
    {
    }

    //横向统计方法
    public enum CountingMethods
    {
        AVERAGE,
        MAX,
        MIN,
        NUM_PERCENT,
        NUM_TOTAL,
        TOTAL,
        算术平均 = AVERAGE
    }

    //缺失值处理
    public enum EmptyValue
    {
        CUT_PROCESSING,
        RETAIN_PROCESSING,
        CLEAR_PROCESSING,
        默认值
    }

    //策略显示方式
    public enum StrategyShow
    {
    }

    //策略显示位置
    public enum StrategyShowPos
    {
    }
}
