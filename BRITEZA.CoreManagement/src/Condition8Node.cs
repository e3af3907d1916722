using System;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 某元素波动区间
    /// </summary>
    [Serializable]
    public class Condition8Node : AbstractStrategyNode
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
        /// 操作类型
        /// </summary>
        private int opType;
        /// <summary>
        /// 第一个周期
        /// </summary>
        private string firstPeriod;
        /// <summary>
        /// 第二个周期
        /// </summary>
        private string secondPeriod;
        /// <summary>
        /// 第一个要素
        /// </summary>
        private string firstElement;
        /// <summary>
        /// 第二个要素
        /// </summary>
        private string secondElement;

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
                this.opType = value;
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
        /// 第一个要素
        /// </summary>
        public string FirstElement
        {
            get
            {
                return firstElement;
            }
            set
            {
                this.firstElement = value;
            }
        }
        /// <summary>
        /// 第二个要素
        /// </summary>
        public string SecondElement
        {
            get
            {
                return secondElement;
            }
            set
            {
                this.secondElement = value;
            }
        }

        public Condition8Node()
        {

        }

        /// <summary>
        /// 某元素波动区间构造函數
        /// </summary>
        /// <param name="sType">K线类型</param>
        /// <param name="dType">数据类型</param>
        /// <param name="el">元素</param>
        /// <param name="oType">操作类型</param>
        /// <param name="fp">第一个周期</param>
        /// <param name="sp">第二个周期</param>
        /// <param name="fe">第一个要素</param>
        /// <param name="se">第二个要素</param>
        public Condition8Node(int sType, int dType, string el, int oType, string fp, string sp, string fe, string se)
        {
            this.stockType = sType;
            this.dataType = dType;
            this.element = el;
            this.opType = oType;
            this.firstPeriod = fp;
            this.secondPeriod = sp;
            this.firstElement = fe;
            this.secondElement = se;
        }

        public override string GenerateCode()
        {
            string elemString = GenerateIndexOrNumElement(element, dataType);
            float first, second;
            // Periods that fail to parse become 0 and are truncated toward zero. They are swapped
            // so that period1 <= period2.
            float.TryParse(firstPeriod, out first);
            float.TryParse(secondPeriod, out second);
            int period1 = (int)first;
            int period2 = (int)second;
            if (period2 < period1)
            {
                period1 = (int)second;
                period2 = (int)first;
            }

            float firstValue = 0;
            float secondValue = 0;
            // Non-numeric bounds become 0. secondElement matters only when opType is 5.
            float.TryParse(firstElement, out firstValue);
            float.TryParse(secondElement, out secondValue);
            string symbol = GetSymbal(opType);
            // All candidate expressions are built before the range check. They are returned only
            // after the negative-period test passes.
            string allCompareString = string.Format("ALL({0} {1} {2}, {3})", elemString, symbol, firstValue, GetSpan(period1, period2));
            string betweenString = string.Format("BETWEEN({0}, {1}, {2})", elemString, firstValue, secondValue);
            string allBetweenString = string.Format("ALL({0}, {1})", betweenString, GetSpan(period1, period2));

            // Negative periods give an empty string, which a parent LogicNode drops.
            if (period2 < period1 || period1 < 0 || period2 < 0)
                return "";

            // opType 5 requires every bar in the window to lie between firstValue and secondValue.
            // Other opType values compare every bar with firstValue using the symbol from GetSymbal.
            // When period1 is 0 the window ends at the current bar; otherwise the result is shifted
            // back period1 bars. For example, element X with periods 2 and 8, opType 5 and bounds
            // 10 and 20 gives "REF(ALL(BETWEEN(X, 10, 20), span), 2)".
            if (period1 == 0)
            {
                if (opType != 5)
                    return allCompareString;
                return allBetweenString;
            }
            else
            {
                if (opType != 5)
                    return string.Format("REF({0}, {1})", allCompareString, period1);
                return string.Format("REF({0}, {1})", allBetweenString, period1);
            }
        }
    }
}
