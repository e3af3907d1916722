/*
 * Keeps a list of top-level group nodes and builds the predefined roots for either indicator or
 * strategy grouping. init fills in the roots for one GroupType. Find and FindRoot search only that
 * top level. Save writes the whole object through Utility.SerializeObject to a file chosen by the
 * GroupType. sysdir is set to the application base directory at construction and, being a field of
 * a serializable object, is stored along with it.
 */
using System;
using System.Collections.Generic;
using BRITEZA.IndexCenterCore.Common;
namespace BRITEZA.CoreManagement
{
    [Serializable]
    public class Group : IGroup
    {
        /// <summary>
        /// Holds only the top-level nodes; deeper nodes are reached through each node's Children.
        /// </summary>
        private List<IGroupNode> nodes;
        public string sysdir;
        public Group()
        {
            nodes = new List<IGroupNode>();
            sysdir = System.AppDomain.CurrentDomain.BaseDirectory;
        }
        public List<IGroupNode> GetGroupNode()
        {
            return nodes;
        }
        /// <summary>
        /// Each call appends roots without clearing the list, so calling it twice gives duplicate
        /// roots. For Indicator, each of the three roots is non-system and gets one system child of
        /// the same IndexType.
        /// </summary>
        public void init(GroupType type)
        {
            //Root node for index group
            if (type == GroupType.Indicator) 
            {
                GroupNode n = new GroupNode(GroupNodeType.Predefined, "技术指标", null, false,IndexType.TIMELINEINDEX);
                nodes.Add(n);
                n.AddAChild(GroupNodeType.Predefined, "大本赢指标", IndexType.TIMELINEINDEX, true);
                
                n = new GroupNode(GroupNodeType.Predefined, "外部指标", null, false, IndexType.QUOTINGINDEX);
                nodes.Add(n);
                n.AddAChild(GroupNodeType.Predefined, "系统外部指标", IndexType.QUOTINGINDEX, true);

                n = new GroupNode(GroupNodeType.Predefined, "横向指标", null, false, IndexType.VERTICLEINDEX);
                nodes.Add(n);
                n.AddAChild(GroupNodeType.Predefined, "系统横向指标", IndexType.VERTICLEINDEX, true);
            }
            else //Root node for strategy group
            {
                //the strategies under  predefined group are predefined 
                nodes.Add(new GroupNode(GroupNodeType.Predefined,"系统策略组", null,true,IndexType.UNKOWNINDEX));
                nodes.Add(new GroupNode(GroupNodeType.Predefined, "用户策略组", null,false,IndexType.UNKOWNINDEX));
            }
        }
        public IGroupNode Find(string name)
        {
            foreach (IGroupNode node in nodes)
            {
                if (node.Name == name) return node;
            }
            return null;
        }
        public void Save(GroupType gt)
        {
            string path;
            if (gt == GroupType.Strategy) path = "\\strategy.grp";
            else path = "\\index.grp";
            path = sysdir + path;
                Utility.SerializeObject(path, this);
        }

        /// <summary>
        /// Returns the first top-level predefined root of the given type whose IsSystem is false.
        /// For Indicator groups built by init this is one of the three roots, never their system
        /// children.
        /// </summary>
        public IGroupNode FindRoot(IndexType type)
        {
            foreach (IGroupNode node in nodes)
            {
                if (node.NodeType == GroupNodeType.Predefined && node.IndexType == type && node.IsSystem == false)
                    return node;
            }
            return null;
        }

    }
}
