/*
 * Turns one condition into an expression string: either a comparison between a left and a right
 * element, or a range test over three elements. The constructor or the properties fill the fields.
 * GenerateCode reads them when it is called, uses opType to choose the operator, and renders each
 * element through GenerateIndexOrNumElement with the same dataType before joining the pieces.
 * Because the fields are read only at that moment, the properties can be changed between calls.
 */
using System;
using System.Text;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// K线图当前元素大小
    /// </summary>
    [Serializable]
    public class Condition1Node : AbstractStrategyNode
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
        /// 第三要素
        /// </summary>
        private string thirdElement;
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
        /// <summary>
        /// 第三要素
        /// </summary>
        public string ThirdElement
        {
            get
            {
                return thirdElement;
            }
            set
            {
                this.thirdElement = value;
            }
        }

        /// <summary>
        /// Every field keeps its default value: opType is 0, dataType is 0 and the elements are
        /// null. GenerateCode therefore takes the "&gt;" branch until the properties are set.
        /// </summary>
        public Condition1Node()
        {

        }

        /// <summary>
        /// 满足条件、不满足条件构造函數
        /// </summary>
        /// <param name="sType">K线类型</param>
        /// <param name="dType">数据类型</param>
        /// <param name="le">左方要素</param>
        /// <param name="oType">操作类型</param>
        /// <param name="re">右方要素</param>
        /// <param name="te">第三要素</param>
        public Condition1Node(int sType, int dType, string le, int oType, string re,string te)
        {
            this.stockType = sType;
            this.dataType = dType;
            this.leftElement = le;
            this.opType = oType;
            this.rightElement = re;
            // thirdElement is read only when opType is 5. For the other operators it may stay null
            // or empty and has no effect on the output.
            this.thirdElement = te;
        }

        /// <summary>
        /// The expression is built in a StringBuilder. Each comparison case appends the left
        /// element, then the operator with one space on each side, then the right element.
        /// </summary>
        public override string GenerateCode()
        {
            StringBuilder sb = new StringBuilder();
            // opType maps to an operator: 0 gives ">", 1 gives "<", 2 gives "=", 3 gives ">=", 4
            // gives "<=", and 5 gives the three-argument BETWEEN. For example, opType 3 with
            // elements rendered as A and B gives "A >= B".
            switch (OpType)
            {
                case 0:
                    sb.Append(GenerateIndexOrNumElement(leftElement, dataType));
                    sb.Append(" > ");
                    sb.Append(GenerateIndexOrNumElement(rightElement, dataType));
                    break;
                case 1:
                    sb.Append(GenerateIndexOrNumElement(leftElement, dataType));
                    sb.Append(" < ");
                    sb.Append(GenerateIndexOrNumElement(rightElement, dataType));
                    break;
                case 2:
                    sb.Append(GenerateIndexOrNumElement(leftElement, dataType));
                    sb.Append(" = ");
                    sb.Append(GenerateIndexOrNumElement(rightElement, dataType));
                    break;
                case 3:
                    sb.Append(GenerateIndexOrNumElement(leftElement, dataType));
                    sb.Append(" >= ");
                    sb.Append(GenerateIndexOrNumElement(rightElement, dataType));
                    break;
                case 4:
                    sb.Append(GenerateIndexOrNumElement(leftElement, dataType));
                    sb.Append(" <= ");
                    sb.Append(GenerateIndexOrNumElement(rightElement, dataType));
                    break;
                case 5:
                    // All three elements are rendered and passed to BETWEEN in the order left,
                    // right, third. The two bounds are not reordered here, so entering them the
                    // other way round changes the expression.
                    string s1 = GenerateIndexOrNumElement(leftElement, dataType);
                    string s2 = GenerateIndexOrNumElement(rightElement, dataType);
                    string s3 = GenerateIndexOrNumElement(thirdElement, dataType);
                    sb.Append(string.Format("BETWEEN({0}, {1}, {2})", s1, s2, s3));
                    break;
            }

            // For an opType outside 0 to 5, no case appends anything and an empty string is
            // returned. A LogicNode parent drops empty child codes when it joins conditions.
            return sb.ToString();
        }
    }
}
