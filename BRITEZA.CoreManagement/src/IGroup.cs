using System.Collections.Generic;
using BRITEZA.IndexCenterCore.Common;
using BRITEZA.IndexCenterCore;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 分组接口
    /// </summary>
    public interface IGroup
    {
        /// <summary>
        /// 返回分组元素
        /// </summary>
        /// <returns></returns>
        List<IGroupNode> GetGroupNode();
        /// <summary>
        /// 保存分组
        /// </summary>
        /// <param name="type"></param>
        void Save(GroupType type);
        /// <summary>
        /// 查找指定名字的分组元素
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IGroupNode Find(string name);
        /// <summary>
        /// 查找一个指定类型的根元素
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        IGroupNode FindRoot(IndexType type);
    }
}
