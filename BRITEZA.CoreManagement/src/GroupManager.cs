/*
 * Loads the strategy or index group tree from a .grp file in the application base directory, or
 * builds one, and then reconciles it with RegisterTable. GetGroup deserializes the file, or builds
 * and saves a new group when the file is missing. It then runs the matching sync and stores the
 * result as CurrentGroup. Each sync first walks the tree recursively, deleting leaves whose names
 * are not registered and collecting the rest. It then adds a leaf for each registered name that
 * was not collected. The sync changes are not saved here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRITEZA.IndexCenterCore.Common;
using System.IO;

namespace BRITEZA.CoreManagement
{
    public class GroupManager:IGroupManager
    {
        /// <summary>
        /// Null until GetGroup first runs; each call to GetGroup replaces it.
        /// </summary>
        private IGroup currentGroup;

        public IGroup CurrentGroup
        {
            get { return currentGroup; }
        }
        

        public IGroup GetGroup(BRITEZA.IndexCenterCore.Common.GroupType gt)
        {
            
            string sysdir=System.AppDomain.CurrentDomain.BaseDirectory;
            string filename;

            // Strategy maps to strategy.grp; every other GroupType maps to index.grp.
            if (gt == GroupType.Strategy)
                filename = "\\strategy.grp";
            else
                filename = "\\index.grp";

            filename = sysdir + filename;
            if (File.Exists(filename))
            {
                
                Group g = Utility.DeserializeObject<Group>(filename);

                // When deserialization yields null, a freshly initialized group is used instead;
                // unlike the missing-file branch, it is not saved.
                if (g == null)
                {

                    g = new Group();
                    g.init(gt);

                }

                g.sysdir = System.AppDomain.CurrentDomain.BaseDirectory;

                if (gt == GroupType.Index)
                    SynWithRegisterTable(g);
                else
                    SynWithStyTable(g);

                currentGroup = g;

                return g;
            }
            else
            {
                Group g = new Group();
                g.init(gt);

                // The save happens before syncing, so the file holds the initialized tree without
                // the leaves the sync adds afterwards.
                g.Save(gt);
                if (gt == GroupType.Index)
                    SynWithRegisterTable(g);
                else
                    SynWithStyTable(g);

                currentGroup = g;

                return g;

            }
        }

        /// <summary>
        /// Registered strategies flagged true go under the first root node and false ones under the
        /// second. The Contains lookup grows linearly with the number of collected names.
        /// </summary>
        private void SynWithStyTable(IGroup g)
        {
            List<IGroupNode> root=g.GetGroupNode();
            List<string> exist = new List<string>();
            foreach (IGroupNode n in root)
            {                
                TraverseStyNode(n, exist);
            }            
            foreach(string s in RegisterTable.RegisterStyTable.Keys)
            {
                if (exist.Contains(s))
                    continue;
                else
                {
                    // With fewer than two root nodes, the loop stops at the first uncollected
                    // name, so nothing is added; the pruning done above still stands.
                    if (root.Count < 2)
                        break;
                    else
                    {
                        if (RegisterTable.RegisterStyTable[s])
                            root[0].AddAChild(GroupNodeType.Leaf, s, IndexType.Strategy, true);
                        else
                            root[1].AddAChild(GroupNodeType.Leaf, s, IndexType.Strategy, false);
                    }
                }
            }
        }

        /// <summary>
        /// A missing registered index is placed under the root named for its type. A system index
        /// goes into that root's first child; any other index goes directly under the root.
        /// </summary>
        private void SynWithRegisterTable(IGroup g)
        {
            List<IGroupNode> root = g.GetGroupNode();
            List<string> exist = new List<string>();
            foreach (IGroupNode n in root)
            {
                TraverseIdxNode(n, exist);
            }

            
            foreach (string s in RegisterTable.RegisterIndexTable.Keys)
            {
                if (exist.Contains(s))
                    continue;
                else
                {
                    IIndex idx = RegisterTable.RegisterIndexTable[s];
                    IGroupNode rootnode=FindRootNodeInGroup(g, idx.Type);
                    // Indexes with no matching root are skipped, as are types outside the three
                    // handled cases.
                    if (rootnode == null)
                        continue;
                    switch (idx.Type)
                    {
                        case IndexType.Technical:
                        case IndexType.Outer:
                        case IndexType.Horizontal:
                            if (idx.SystemIndex)
                                rootnode.Children[0].AddAChild(GroupNodeType.Leaf, s, idx.Type, true);
                            else
                                rootnode.AddAChild(GroupNodeType.Leaf, s, idx.Type, false);
                            break;
                            
                    }
                  
                }
            }
        }

        /// <summary>
        /// Returns the first root whose name equals the fixed string for Outer, Technical or
        /// Horizontal. For any other type, rootName stays empty, so only a root with an empty name
        /// could match.
        /// </summary>
        private IGroupNode FindRootNodeInGroup(IGroup g, IndexType type)
        {
            List<IGroupNode> root = g.GetGroupNode();
            string rootName="";
            switch (type)
            {
                case IndexType.Outer:
                    rootName = "外部指标";
                    break;
                case IndexType.Technical:
                    rootName= "技术指标";
                    break;
                case IndexType.Horizontal:
                    rootName= "横向指标";
                    break;
               
            }

            foreach (IGroupNode n in root)
            {
                if (n.Name == rootName)
                    return n;
            }
            return null;
 
            
        }

        /// <summary>
        /// Recurses only into ManageLevel1 and Predefined nodes; subtrees of other non-leaf node
        /// types are neither collected nor pruned.
        /// </summary>
        private void TraverseIdxNode(IGroupNode node, List<string> list)
        {
            if (node.NodeType == GroupNodeType.ManageLevel1 || node.NodeType == GroupNodeType.Predefined)
            {
                // The loop runs backwards so that a leaf deleted from this node's Children does
                // not shift the elements not yet visited.
                for (int i = node.Children.Count - 1; i >= 0; i--)
                {
                    IGroupNode child = node.Children[i];
                    TraverseIdxNode(child, list);
                }
            }
            else if (node.NodeType == GroupNodeType.Leaf)
            {
                if (RegisterTable.RegisterIndexTable.ContainsKey(node.Name))
                {
                    list.Add(node.Name);
                }
                else
                    node.Parent.DeleteAChild(node.Name);
            }
        }


        /// <summary>
        /// Mirrors TraverseIdxNode but checks leaves against RegisterStyTable, so strategy leaves
        /// that are not registered are removed.
        /// </summary>
        private void TraverseStyNode(IGroupNode node, List<string> list)
        {
            if (node.NodeType == GroupNodeType.ManageLevel1 || node.NodeType == GroupNodeType.Predefined)
            {
                for (int i = node.Children.Count - 1; i >= 0; i--)
                {
                    IGroupNode child = node.Children[i];
                    TraverseStyNode(child, list);
                }
            }
            else if (node.NodeType == GroupNodeType.Leaf)
            {
                if (RegisterTable.RegisterStyTable.ContainsKey(node.Name))
                {
                    list.Add(node.Name);
                }
                else
                    node.Parent.DeleteAChild(node.Name);
            }
        }
    }
}
