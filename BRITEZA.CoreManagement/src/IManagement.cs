using System.Collections.Generic;
using System.Collections;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 大势核心管理集合
    /// </summary>
    public interface IManagement
    {
        /// <summary>
        /// 获取简单指标管理类
        /// </summary>
        /// <returns></returns>
        ISimpleIndexManager GetSimpleIndexManager();
        /// <summary>
        /// 获取自定义指标管理类
        /// </summary>
        /// <returns></returns>
        ICustomIndexManager GetCustomIndexManager();
        /// <summary>
        /// 获取横截面管理类
        /// </summary>
        /// <returns></returns>
        IHorizontalIndexManager GetHorizontalIndexManager();
        /// <summary>
        /// 获取策略管理类
        /// </summary>
        IStrategyManager GetStrategyManager();
        /// <summary>
        /// 获取分组管理类
        /// </summary>
        IGroupManager GetGroupManager();
        /// <summary>
        /// 获取指标概要信息
        /// </summary>
        IList<IIndex> IndexBriefInfoList
        {
            // A snapshot of every registered indicator of all kinds.
            get;
        }
        /// <summary>
        /// 获取指定名字的指标
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IIndex GetIndex(string name);
    }
}
