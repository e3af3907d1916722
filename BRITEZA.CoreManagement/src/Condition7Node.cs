/*
 * Tests how far an element has moved relative to a reference value derived from it, measured as a
 * fraction of that reference. The reference comes from GenerateHHV_LLV_MAString using opType1 and
 * the two period strings. opType2 chooses whether the element must be above or below the
 * reference, and whether the relative gap has an upper or a lower limit. percent is entered in
 * whole percent and converted to a fraction before it is written into the expression.
 */
using System;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 某元素与之前数值上涨下跌百分比情况
    /// </summary>
    [Serializable]
    public class Condition7Node : AbstractStrategyNode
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
        /// 元素
        /// </summary>
        private string element;
        /// <summary>
        /// 运算类型一
        /// </summary>
        private int opType1;
        /// <summary>
        /// 第一个周期
        /// </summary>
        private string firstPeriod;
        /// <summary>
        /// 第二个周期
        /// </summary>
        private string secondPeriod;
        /// <summary>
        /// 运算类型二
        /// </summary>
        private int opType2;
        /// <summary>
        /// 百分比
        /// </summary>
        private string percent;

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
        /// 元素
        /// </summary>
        public string Element
        {
            get
            {
                return element;
            }
            set
            {
                this.element = value;
            }
        }
        /// <summary>
        /// 运算类型一
        /// </summary>
        public int OpType1
        {
            get
            {
                return opType1;
            }
            set
            {
                this.opType1 = value;
            }
        }
        /// <summary>
        /// 第一个周期
        /// </summary>
        public string FirstPeriod
        {
            get
            {
                return firstPeriod;
            }
            set
            {
                this.firstPeriod = value;
            }
        }
        /// <summary>
        /// 第二个周期
        /// </summary>
        public string SecondPeriod
        {
            get
            {
                return secondPeriod;
            }
            set
            {
                this.secondPeriod = value;
            }
        }

        /// <summary>
        /// 运算类型二
        /// </summary>
        public int OpType2
        {
            get
            {
                return opType2;
            }
            set
            {
                this.opType2 = value;
            }
        }
        /// <summary>
        /// 百分比
        /// </summary>
        public string Percent
        {
            get
            {
                return percent;
            }
            set
            {
                this.percent = value;
            }
        }

        /// <summary>
        /// With the defaults, opType2 is 0 and percent is null, and GenerateCode parses a null
        /// percent as 0.
        /// </summary>
        public Condition7Node()
        {

        }

        /// <summary>
        /// 某元素与之前数值上涨下跌百分比情况的构造函數
        /// </summary>
        /// <param name="sType">K线类型</param>
        /// <param name="dType">数据类型</param>
        /// <param name="el">元素</param>
        /// <param name="oType1">运算类型一</param>
        /// <param name="fp">第一个周期</param>
        /// <param name="sp">第二个周期</param>
        /// <param name="oType2">运算类型二</param>
        /// <param name="pcent">百分比</param>
        public Condition7Node(int sType, int dType, string el, int oType1, string fp, string sp, int oType2, string pcent)
        {
            this.stockType = sType;
            this.dataType = dType;
            this.element = el;
            this.opType1 = oType1;
            this.firstPeriod = fp;
            this.secondPeriod = sp;
            this.opType2 = oType2;
            // percent stays a string here and is parsed only in GenerateCode.
            this.percent = pcent;
        }

        public override string GenerateCode()
        {
            // s1 is the rendered element and s2 is the reference built from it. Both are embedded
            // as text, so each can appear several times in the result.
            string s1 = GenerateIndexOrNumElement(element, dataType);
            string s2 = GenerateHHV_LLV_MAString(s1, opType1, firstPeriod, secondPeriod);
            float ratio = 0;
            // TryParse leaves ratio at 0 when percent is null or not a number, so a bad entry
            // gives a 0 threshold instead of an exception. Dividing by 100 turns "5" into 0.05.
            float.TryParse(percent, out ratio);
            ratio /= 100;
            // Cases 0 and 1 require the element above the reference and measure (s1 - s2)/s2.
            // Cases 2 and 3 require it below and measure (s2 - s1)/s2, so the measured gap is
            // positive in every case. Cases 0 and 2 set an upper limit with <=, and cases 1 and 3
            // set a lower limit with >=.
            switch(opType2)
            {
                case 0:
                    // For example, element X, reference R and percent "5" give "(X > R) && (X -
                    // R)/R <= 0.05".
                    return string.Format("({0} > {1}) && ({2} - {3})/{4} <= {5}", s1, s2, s1, s2, s2, ratio);
                case 1:
                    return string.Format("({0} > {1}) && ({2} - {3})/{4} >= {5}", s1, s2, s1, s2, s2, ratio);
                case 2:
                    // The subtraction order flips for the falling cases. With percent "10", case 2
                    // gives "(X < R) && (R - X)/R <= 0.1".
                    return string.Format("({0} < {1}) && ({2} - {3})/{4} <= {5}", s1, s2, s2, s1, s2, ratio);
                case 3:
                    return string.Format("({0} < {1}) && ({2} - {3})/{4} >= {5}", s1, s2, s2, s1, s2, ratio);
                default:
                    // Any opType2 outside 0 to 3 yields an empty string.
                    return "";
            }
        }

    }
}
