/*
 * Tree node for the group hierarchy. Each node holds its type, name, system flag and IndexType,
 * its parent, and a list of children. AddAChild creates children and sets their parent link, and
 * Leaf nodes refuse new children.
 */
using System;
using System.Collections.Generic;
using BRITEZA.IndexCenterCore.Common;
namespace BRITEZA.CoreManagement
{
    [Serializable]
    public class GroupNode:IGroupNode
    {
        private GroupNodeType nodeType;
        private string name;
       
        //树的结构将在子分支，父分支中得到体现
        private List<IGroupNode> children;
        private IGroupNode parent;
        private bool isSystem;
        private IndexType idxtype;
        public GroupNode(GroupNodeType gnt, string name,IGroupNode pparent,bool pIsSystem,IndexType pidxtype)
        {
            nodeType = gnt;
            this.Name = name;
            this.parent = pparent;
            this.IsSystem = pIsSystem;
            this.IndexType = pidxtype;
            children = new List<IGroupNode>();
        }
        public bool IsSystem
        {
            get
            {
                return isSystem;
            }
            set
            {
                isSystem = value;
            }
        }
        public IndexType IndexType
        {
            get
            {
                return idxtype;
            }
            set
            {
                idxtype = value;
            }
        }
        public string Name
        {
            get{return name;}
            set{name = value;}
        }
        public GroupNodeType NodeType
        {
            get{return nodeType;}
            set{nodeType = value;}
        }
        
        public List<IGroupNode> Children
        {
            get{return children;}
            set{children = value;}
        }
        public IGroupNode Parent
        {
            get{return this.parent;}
            set{this.parent = value;}
        }
        /// <summary>
        /// Returns null instead of a child when this node is a Leaf. Otherwise the new node is
        /// created with this node as its parent and appended to the end.
        /// </summary>
        public IGroupNode AddAChild(GroupNodeType gnt,string name,IndexType idxtype,bool isSystem)
        {
            if (nodeType == GroupNodeType.Leaf) return null;
            GroupNode child= new GroupNode(gnt, name, this,isSystem,idxtype);
            children.Add(child);
            return child;
        }
        /// <summary>
        /// Does nothing on a Leaf node. The inserted node's Parent is not changed here, and an
        /// index outside 0..Count makes List.Insert throw.
        /// </summary>
        public void InsertAChild(int index, IGroupNode node)
        {
            if (nodeType == GroupNodeType.Leaf) return;
            children.Insert(index, node);
        }
        /// <summary>
        /// Removes only the first child with a matching name and returns at once, so the loop never
        /// continues over the list after it has changed. False means no child had that name.
        /// </summary>
        public bool DeleteAChild(string name)
        {
            foreach (IGroupNode node in children)
            {
                if (node.Name == name)
                {
                    children.Remove(node);
                    return true;
                }
            }
            return false;
        }

    }
}
