/*
 * Builds a strictly descending chain of comparisons over three or four elements, each rendered
 * with GenerateIndexOrNumElement and dataType. GenerateCode joins each adjacent pair with &&, so
 * every element must be greater than the one after it. The fourth element is optional: when it is
 * null or empty, the chain stops at the third.
 */
using System;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 三连线条件节点
    /// </summary>
    [Serializable]
    public class Condition3Node : AbstractStrategyNode
    {
        /// <summary>
        /// K线类型
        /// </summary>
        private int stockType;
        /// <summary>
        /// 数据类型
        /// </summary>
        private int dataType;
        /// <summary>
        /// 操作类型
        /// </summary>
        private int opType;
        /// <summary>
        /// 元素一
        /// </summary>
        private string element1;
        /// <summary>
        /// 元素二
        /// </summary>
        private string element2;
        /// <summary>
        /// 元素三
        /// </summary>
        private string element3;
        /// <summary>
        /// 元素四
        /// </summary>
        private string element4;
        /// <summary>
        /// K线类型
        /// </summary>
        public int StockType
        {
            get
            {
                return stockType;
            }
            set
            {
                this.stockType = value;
            }
        }
        /// <summary>
        /// 数据类型
        /// </summary>
        public int DataType
        {
            get
            {
                return dataType;
            }
            set
            {
                this.dataType = value;
            }
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        public int OpType
        {
            get
            {
                return opType;
            }
            set
            {
                opType = value;
            }
        }
        /// <summary>
        /// 元素一
        /// </summary>
        public string Element1
        {
            get
            {
                return element1;
            }
            set
            {
                this.element1 = value;
            }
        }
        /// <summary>
        /// 元素二
        /// </summary>
        public string Element2
        {
            get
            {
                return element2;
            }
            set
            {
                this.element2 = value;
            }
        }
        /// <summary>
        /// 元素三
        /// </summary>
        public string Element3
        {
            get
            {
                return element3;
            }
            set
            {
                this.element3 = value;
            }
        }
        /// <summary>
        /// 元素四
        /// </summary>
        public string Element4
        {
            get
            {
                return element4;
            }
            set
            {
                this.element4 = value;
            }
        }

        public Condition3Node()
        {

        }

        /// <summary>
        /// 三连线条件节点
        /// </summary>
        /// <param name="sType">K线类型</param>
        /// <param name="dType">数据类型</param>
        /// <param name="oType">操作类型</param>
        /// <param name="e1">元素一</param>
        /// <param name="e2">元素二</param>
        /// <param name="e3">元素三</param>
        /// <param name="e4">元素四</param>
        public Condition3Node(int sType, int dType, int oType, string e1, string e2, string e3, string e4)
        {
            this.stockType = sType;
            this.dataType = dType;
            this.opType = oType;
            this.element1 = e1;
            this.element2 = e2;
            this.element3 = e3;
            // element4 may be left null or empty. GenerateCode treats either value as no fourth
            // element.
            this.element4 = e4;
        }

        /// <summary>
        /// Elements are compared in the order one, two, three, four, with no sorting. Swapping two
        /// elements therefore reverses part of the condition.
        /// </summary>
        public override string GenerateCode()
        {
            string s1 = GenerateIndexOrNumElement(element1, dataType);
            string s2 = GenerateIndexOrNumElement(element2, dataType);
            string s3 = GenerateIndexOrNumElement(element3, dataType);

            // Both null and the empty string count as absent. A whitespace-only string does not
            // count as absent and is passed on to GenerateIndexOrNumElement.
            if (element4 == null || element4 == "")
            {
                // Three elements give two links. For example, elements rendered as A, B and C give
                // "(A > B) && (B > C)". The middle element appears twice because it closes one
                // link and opens the next.
                return string.Format("({0} > {1}) && ({2} > {3})", s1, s2, s2, s3);
            }
            string s4 = GenerateIndexOrNumElement(element4, dataType);
            // Four elements give three links. With D as the fourth element, the result is "(A > B)
            // && (B > C) && (C > D)".
            return string.Format("({0} > {1}) && ({2} > {3}) && ({4} > {5})", s1, s2, s2, s3, s3, s4);
        }
    }
}
