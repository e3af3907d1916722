/*
 * Produces a crossing test between two elements. Both elements are rendered with
 * GenerateIndexOrNumElement and the shared dataType, and opType decides which element is the first
 * argument of CROSS. The fields are set by the constructor or the properties and are read only
 * when GenerateCode runs.
 */
using System;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 突破条件节点
    /// </summary>
    [Serializable]
    public class Condition2Node : AbstractStrategyNode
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
        /// 左边要素
        /// </summary>
        private string leftElement;
        /// <summary>
        /// 运算类型
        /// </summary>
        private int opType;
        /// <summary>
        /// 右边要素
        /// </summary>
        private string rightElement;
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
        /// 左边要素
        /// </summary>
        public string LeftElement
        {
            get
            {
                return leftElement;
            }
            set
            {
                this.leftElement = value;
            }
        }
        /// <summary>
        /// 运算类型
        /// </summary>
        public int OpType
        {
            get
            {
                return opType;
            }
            set
            {
                this.opType = value;
            }
        }
        /// <summary>
        /// 右边要素
        /// </summary>
        public string RightElement
        {
            get
            {
                return rightElement;
            }
            set
            {
                this.rightElement = value;
            }
        }

        public Condition2Node()
        {

        }

        /// <summary>
        /// 突破条件节点构造函數
        /// </summary>
        /// <param name="sType">K线类型</param>
        /// <param name="dType">数据类型</param>
        /// <param name="le">左方要素</param>
        /// <param name="oType">操作类型</param>
        /// <param name="re">右方要素</param>
        public Condition2Node(int sType, int dType, string le, int oType, string re)
        {
            this.stockType = sType;
            this.dataType = dType;
            // leftElement and rightElement are stored as raw strings. They are converted only when
            // GenerateCode runs, not here.
            this.leftElement = le;
            this.opType = oType;
            this.rightElement = re;
        }

        public override string GenerateCode()
        {
            // Both elements are rendered before the switch, so they are converted even when opType
            // matches no case.
            string s1 = GenerateIndexOrNumElement(leftElement, dataType);
            string s2 = GenerateIndexOrNumElement(rightElement, dataType);
            // opType 0 puts the left element first and opType 1 swaps the arguments, so the same
            // two fields can express the cross in either direction. For example, left A and right
            // B give "CROSS(A, B)" for 0 and "CROSS(B, A)" for 1.
            switch(OpType)
            {
                case 0:
                    return string.Format("CROSS({0}, {1})", s1, s2);
                case 1:
                    return string.Format("CROSS({0}, {1})", s2, s1);
                // Any other opType yields an empty string, which a LogicNode parent skips when it
                // joins its children.
                default:
                    return "";
            }
        }

    }
}
