using System.Collections.Generic;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 分组节点类型
    /// </summary>
    public enum GroupNodeType
    {
        /// <summary>
        /// 目录
        /// </summary>
        Dir,
        /// <summary>
        /// 叶元素
        /// </summary>
        Leaf,
        /// <summary>
        /// 预定义
        /// </summary>
        Predefined,
        ManageLevel1 = Dir
    }

    /// <summary>
    /// 分组接口
    /// </summary>
    public interface IGroupNode
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        string Name
        {
            // Used as the key for Find and DeleteAChild, so sibling names are expected to be
            // distinct.
            get;
            set;
        }
        /// <summary>
        /// 节点类型
        /// </summary>
        GroupNodeType NodeType
        {
            // Dir nodes hold children, Leaf nodes are single entries, and Predefined marks
            // built-in entries.
            get;
            set;
        }
        /// <summary>
        /// 是否系统定义节点
        /// </summary>
        bool IsSystem
        {
            // Tells system-defined nodes from user-created ones.
            get;
            set;
        }
        /// <summary>
        /// 指标类型
        /// </summary>
        IndexType IndexType
        {
            get;
            set;
        }
        /// <summary>
        /// 子孩子集合
        /// </summary>
        List<IGroupNode> Children
        {
            // Settable, so a caller can swap out the whole child list; the Parent links of its
            // nodes are not updated by this setter.
            get;
            set;
        }
        /// <summary>
        /// 父类元素
        /// </summary>
        IGroupNode Parent
        {
            // The root's parent is expected to be null.
            get;
            set;
        }
        /// <summary>
        /// 添加孩子节点
        /// </summary>
        /// <param name="gnt">孩子类型</param>
        /// <param name="name">孩子名称</param>
        /// <param name="idxtype">孩子指标类型</param>
        /// <param name="isSystem">是否是系统分组</param>
        /// <returns></returns>
        IGroupNode AddAChild(GroupNodeType gnt, string name, IndexType idxtype, bool isSystem);
        /// <summary>
        /// 插入指定位置的孩子
        /// </summary>
        /// <param name="index"></param>
        /// <param name="node"></param>
        void InsertAChild(int index, IGroupNode node);
        /// <summary>
        /// 删除指定名称的节点
        /// </summary>
        /// <param name="name"></param>
        bool DeleteAChild(string name);
    }
}
