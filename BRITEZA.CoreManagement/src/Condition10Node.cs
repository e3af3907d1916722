using System;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 指标出现次数
    /// </summary>
    [Serializable]
    public class Condition10Node : AbstractStrategyNode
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
        /// 元素一
        /// </summary>
        private string element1;
        /// <summary>
        /// 第一个要素
        /// </summary>
        private string firstPeriod;
        /// <summary>
        /// 第二个要素
        /// </summary>
        private string secondPeriod;
        /// <summary>
        /// 操作类型
        /// </summary>
        private int opType1;
        /// <summary>
        /// 操作类型
        /// </summary>
        private int opType2;
        /// <summary>
        /// 要素二
        /// </summary>
        private string element2;
        /// <summary>
        /// 周期几
        /// </summary>
        private string period;
        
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
                element1 = value;
            }
        }
        /// <summary>
        /// 第一个要素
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
        /// 第二个要素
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
        /// 操作类型一
        /// </summary>
        public int OpType1
        {
            get
            {
                return opType1;
            }
            set
            {
                opType1 = value;
            }
        }
        /// <summary>
        /// 操作类型二
        /// </summary>
        public int OpType2
        {
            get
            {
                return opType2;
            }
            set
            {
                opType2 = value;
            }
        }

        /// <summary>
        /// 要素二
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
        /// 周期几
        /// </summary>
        public string Period
        {
            get
            {
                return period;
            }
            set
            {
                this.period = value;
            }
        }

        public Condition10Node()
        {

        }

        /// <summary>
        /// 指标出现次数构造函數
        /// </summary>
        /// <param name="sType">K线类型</param>
        /// <param name="dType">数据类型</param>
        /// <param name="e1">元素一</param>
        /// <param name="oType1">操作类型一</param>
        /// <param name="fp">第一个要素</param>
        /// <param name="sp">第二个要素</param>
        /// <param name="oType2">操作类型二</param>
        /// <param name="e2">要素二</param>
        /// <param name="p">周期几</param>
        public Condition10Node(int sType, int dType, string e1,int oType1 ,string fp, string sp, 
                                    int oType2,string e2, string p)
        {
            this.stockType = sType;
            this.dataType = dType;
            this.element1 = e1;
            this.element2 = e2;
            this.opType1 = oType1;
            this.opType2 = oType2;
            this.firstPeriod = fp;
            this.secondPeriod = sp;
            this.period = p;
        }

        public override string GenerateCode()
        {
            float first, second, thresholdValue;
            // Unparsable periods become 0 and are truncated toward zero. The two window periods
            // are swapped so that period1 <= period2.
            float.TryParse(firstPeriod, out first);
            float.TryParse(secondPeriod, out second);
            float.TryParse(period, out thresholdValue);
            int period1 = (int)first;
            int period2 = (int)second;
            int threshold = (int)thresholdValue;
            if (period2 < period1)
            {
                period1 = (int)second;
                period2 = (int)first;
            }
            string elemString1 = GenerateIndexOrNumElement(element1, dataType);
            string elemString2 = GenerateIndexOrNumElement(element2, dataType);
            // symbol compares element1 with element2 on each bar. thresholdSymbol is the threshold
            // operator: opType2 0 gives ">=", 1 gives "<=" and 2 gives "<>". Any other value keeps
            // the default ">=".
            string symbol = GetSymbal(opType1);
            string thresholdSymbol = ">=";
            switch (opType2)
            {
                case 0:
                    thresholdSymbol = ">=";
                    break;
                case 1:
                    thresholdSymbol = "<=";
                    break;
                case 2:
                    thresholdSymbol = "<>";
                    break;
            }
            // countString counts the bars in the window on which element1 relates to element2 by
            // symbol.
            string countString = string.Format("COUNT({0} {1} {2}, {3})", elemString1, symbol, elemString2, GetSpan(period1, period2));

            // Negative periods give an empty string, which a parent LogicNode drops.
            if (period2 < period1 || period1 < 0 || period2 < 0)
                return "";

            // When period is 0, the bare count is returned with no threshold and no shift.
            // Otherwise the count is shifted back period1 bars and compared with period using
            // thresholdSymbol. For example, periods 3 and 10, opType2 1 and period 4 give
            // "REF(COUNT(A op B, span), 3) <= 4".
            if (threshold == 0)
            {
                return countString;
            }
            else
            {
                return string.Format("REF({0}, {1}) {2} {3}", countString, period1, thresholdSymbol, threshold);
            }
        }

    }
}
