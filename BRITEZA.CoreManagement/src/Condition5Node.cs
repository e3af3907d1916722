using System;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 某元素在某个周期段内出现几次
    /// </summary>
    [Serializable]
    public class Condition5Node : AbstractStrategyNode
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
        /// 次数
        /// </summary>
        private string times;
        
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
        /// 次数
        /// </summary>
        public string Times
        {
            get
            {
                return times;
            }
            set
            {
                this.times = value;
            }
        }

        public Condition5Node()
        {

        }

        /// <summary>
        /// 某元素在某个周期段内出现几次构造函數
        /// </summary>
        /// <param name="sType">K线类型</param>
        /// <param name="dType">数据类型</param>
        /// <param name="el">元素</param>
        /// <param name="fp">第一个周期</param>
        /// <param name="sp">第二个周期</param>
        /// <param name="ts">次数</param>
        public Condition5Node(int sType, int dType, string el, string fp, string sp, string ts)
        {
            this.stockType = sType;
            this.dataType = dType;
            this.element = el;
            this.firstPeriod = fp;
            this.secondPeriod = sp;
            this.times = ts;
        }

        public override string GenerateCode()
        {
            string elemString = GenerateIndexOrNumElement(element, dataType);
            
            float first, second, timesValue;
            // A period or count that fails to parse becomes 0. Parsed values are truncated toward
            // zero, so "4.7" times becomes 4.
            float.TryParse(firstPeriod, out first);
            float.TryParse(secondPeriod,out second);
            float.TryParse(times, out timesValue);

            int period1 = (int)first;
            int period2 = (int)second;
            int count = (int)timesValue;
            
            // The periods are swapped so that period1 <= period2, whichever order they were
            // entered in.
            if (period2 < period1)
            {
                period1 = (int)second;
                period2 = (int)first;
            }

            // Negative periods produce an empty string, which a parent LogicNode leaves out.
            if (period2 < period1 || period1 < 0 || period2 < 0)
                return "";

            // When period1 is 0 the count runs up to the current bar. Otherwise the count is shifted
            // back period1 bars, and in both cases it must equal the count exactly. For example,
            // element X with periods 5 and 20 and times 3 gives "REF(COUNT(X, span), 5) = 3".
            if(period1==0)
                return string.Format("COUNT({0}, {1}) = {2}", elemString, GetSpan(period1, period2), count);
            return string.Format("REF(COUNT({0}, {1}), {2}) = {3}", elemString, GetSpan(period1, period2), period1, count);
        }
    }
}
