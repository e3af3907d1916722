using System.Collections.Generic;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// Manages cross-sectional indicators, which are computed over many stocks across a date range.
    /// </summary>
    public interface IHorizontalIndexManager
    {
        /// <summary>
        /// 计算横截面查询指标
        /// </summary>
        /// <param name="indexname">指标名称</param>
        /// <param name="type">数据周期</param>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="rate">进度</param>
        /// <param name="running">横截面计算器运行状态</param>
        /// <returns></returns>
        HorizontalIndexResult CalcHorizontalIndex(string indexname, DATA_TYPE type, long beginDate, long endDate, ref float rate, ref bool running);

        /// <summary>
        /// 保存指标列表
        /// </summary>
        /// <returns></returns>
        bool SaveHorizontalIndex();
        /// <summary>
        /// 检查指标公式有效性
        /// </summary>
        /// <param name="conditionText">公式</param>
        /// <param name="err">错误信息</param>
        /// <returns></returns>
        bool CheckCondition(string conditionText, out string err);
        /// <summary>
        /// 添加一个指标
        /// </summary>
        /// <param name="index">指标</param>
        /// <param name="errmsg">错误信息</param>
        /// <returns></returns>
        bool AddHorizontalIndex(HorizontalIndex index, out string errmsg);
        /// <summary>
        /// 得到指定名字的指标
        /// </summary>
        /// <param name="name">指标名</param>
        /// <returns></returns>
        HorizontalIndex GetIndexByName(string name);
        /// <summary>
        /// 删除一个指定的指标
        /// </summary>
        /// <param name="name"></param>
        void DeleteHorizontalIndex(string name);
        /// <summary>
        /// 重置指定名称的横截面指标
        /// </summary>
        /// <param name="name"></param>
        void ResetHorizontalIndex(string name);
        /// <summary>
        /// 加载横截面指标列表
        /// </summary>
        void LoadHorizontalIndex();

        /// <summary>
        /// 横截面计算指标名称列表
        /// </summary>
        IList<string> IndexList { get;}

        /// <summary>
        /// 得到所有横截面指标
        /// </summary>
        IList<HorizontalIndex> Indexes { get; }

        /// <summary>
        /// Tells whether a cross-sectional indicator with this name already exists, so a new one
        /// does not clash with it.
        /// </summary>
        bool ContainIndexName(string name);

        /// <summary>
        /// Gives the display name of a counting method.
        /// </summary>
        string GetMethodName(CountingMethods method);

        /// <summary>
        /// System indicators are built in and are expected not to be deleted or overwritten by
        /// users.
        /// </summary>
        bool IsSystemIndex(string name);
    }
}
