using System;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 某元素在始终在某个周期下
    /// </summary>
    [Serializable]
    public class Condition4Node : AbstractStrategyNode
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
        /// 第几个周期
        /// </summary>
        private string firstPeriod;
        /// <summary>
        /// 第几个周期
        /// </summary>
        private string secondPeriod;
        /// <summary>
        /// 运算类型
        /// </summary>
        private int opType;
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
        /// 第几个周期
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
        /// 第几个周期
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

        public Condition4Node()
        {

        }

        /// <summary>
        /// 某元素在始终在某个周期下构造函數
        /// </summary>
        /// <param name="sType">K线类型</param>
        /// <param name="dType">数据类型</param>
        /// <param name="el">元素</param>
        /// <param name="fp">第一个周期</param>
        /// <param name="sp">第二个周期</param>
        /// <param name="oType">操作类型</param>
        public Condition4Node(int sType, int dType, string el, string fp, string sp, int oType)
        {
            this.stockType = sType;
            this.dataType = dType;
            this.element = el;
            this.opType = oType;
            this.firstPeriod = fp;
            this.secondPeriod = sp;
        }

        public override string GenerateCode()
        {
            string elemString = GenerateIndexOrNumElement(element, dataType);
            float first, second;
            // TryParse leaves 0 when parsing fails, so a blank or non-numeric period counts as 0.
            // Values are parsed as float and then truncated toward zero, so "2.9" becomes 2.
            float.TryParse(firstPeriod, out first);
            float.TryParse(secondPeriod, out second);
            int period1 = (int)first;
            int period2 = (int)second;

            // opType 1 selects ">". Any other value selects "<".
            String symbol = "<";
            if (opType == 1) symbol = ">";

            // The periods may be entered in either order. They are swapped so that
            // period1 <= period2.
            if (period2 < period1)
            {
                period1 = (int)second;
                period2 = (int)first;
            }

            // After the swap, only negative periods are left to reject. The empty result is
            // dropped by a parent LogicNode.
            if (period2 < period1 || period1 < 0 || period2 < 0)
                return "";

            // When period1 is 0 the window ends at the current bar, so no outer REF is needed.
            // Otherwise the whole ALL is shifted back period1 bars. For example, element X with
            // periods 3 and 10 and opType 0 gives "REF(ALL(REF(X, 1) < X, span), 3)", where span
            // comes from GetSpan(3, 10).
            if (period1 == 0)
                return string.Format("ALL(REF({0}, 1) {1} {2}, {3})", elemString, symbol, elemString, GetSpan(period1, period2));
            return string.Format("REF(ALL(REF({0}, 1) {1} {2}, {3}), {4})", elemString, symbol, elemString, GetSpan(period1, period2), period1);
        }
    }
}
