/*
 * Combines the expressions of its child nodes with a logical AND or OR. Setting the node type also
 * sets Text to a label for that type. GenerateCode asks each child for its code, wraps every
 * non-empty result in parentheses and joins the results with the operator.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 逻辑节点
    /// </summary>
    [Serializable]
    public class LogicNode : AbstractStrategyNode
    {
        /// <summary>
        /// 节点类型
        /// </summary>
        private LogicNodeType nodeType;

        public LogicNode()
        {
            // The type is assigned through the property, not the field, so that Text is set at the
            // same time.
            this.NodeType = LogicNodeType.AND;
        }

        public LogicNode(LogicNodeType type)
        {
            this.nodeType = type;
            SetTextByType(type);
        }

        /// <summary>
        /// 节点类型
        /// </summary>
        public LogicNodeType NodeType
        {
            get
            {
                return nodeType;
            }
            set
            {
                this.nodeType = value;
                SetTextByType(this.nodeType);
            }
        }

        /// <summary>
        /// A type other than AND or OR leaves Text unchanged.
        /// </summary>
        private void SetTextByType(LogicNodeType type)
        {
            switch (type)
            {
                case LogicNodeType.AND:
                    Text = "且";
                    break;
                case LogicNodeType.OR:
                    Text = "或";
                    break;
            }
        }

        /// <summary>
        /// 生成代码
        /// </summary>
        /// <returns>生成的表达式</returns>
        public override string GenerateCode()
        {
            string logicSymbol = "";
            switch(NodeType)
            {
                case LogicNodeType.AND:
                    logicSymbol = " && ";
                    break;
                case LogicNodeType.OR:
                    logicSymbol = " || ";
                    break;
            }

            if (Children.Count == 0)
            {
                return "";
            }

            List<string> codes = new List<string>();
            foreach (IStrategyNode node in Children)
            {
                string code = node.GenerateCode();
                // Empty child codes are dropped, so a child whose settings produce no expression
                // does not leave a dangling operator.
                if(code != "")
                    codes.Add("(" + code + ")");
            }

            int count = codes.Count;
            // If every child produced an empty string, this node also returns empty, and its own
            // parent drops it in turn.
            if (count == 0) return "";

            StringBuilder sb = new StringBuilder();
            // The operator goes only between items. For example, AND over children that yield "A",
            // "" and "B" gives "(A) && (B)".
            for (int i = 0; i < count; i++)
            {
                sb.Append(codes[i]);
                if (i < count - 1)
                    sb.Append(logicSymbol);
            }

            return sb.ToString();
        }
    }
}
