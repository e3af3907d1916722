using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 分组管理接口
    /// </summary>
    public interface IGroupManager
    {
        /// <summary>
        /// 返回指定类型的分组
        /// </summary>
        /// <param name="gt"></param>
        /// <returns></returns>
        IGroup GetGroup(GroupType gt);
        /// <summary>
        /// 返回当前分组
        /// </summary>
        IGroup CurrentGroup
        {
            // Read-only; which group is current is decided by the implementation.
            get;
        }
    }
}
