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
            string s0 = GenerateIndexOrNumElement(element, dataType);
            float f1, f2;
            // Periods that fail to parse become 0 and are truncated toward zero. They are swapped
            // so that i1 <= i2.
            float.TryParse(firstPeriod, out f1);
            float.TryParse(secondPeriod, out f2);
            int i1 = (int)f1;
            int i2 = (int)f2;
            if (i2 < i1)
            {
                i1 = (int)f2;
                i2 = (int)f1;
            }

            float num1 = 0;
            float num2 = 0;
            // Non-numeric bounds become 0. secondElement matters only when opType is 5.
            float.TryParse(firstElement, out num1);
            float.TryParse(secondElement, out num2);
            string s1 = GetSymbal(opType);
            // All candidate expressions are built before the range check. They are returned only
            // after the negative-period test passes.
            string s2 = string.Format("ALL({0} {1} {2}, {3})", s0, s1, num1, GetSpan(i1, i2));
            string s3 = string.Format("BETWEEN({0}, {1}, {2})", s0, num1, num2);
            string s4 = string.Format("ALL({0}, {1})", s3, GetSpan(i1, i2));

            // Negative periods give an empty string, which a parent LogicNode drops.
            if (i2 < i1 || i1 < 0 || i2 < 0)
                return "";

            // opType 5 requires every bar in the window to lie between num1 and num2. Other opType
            // values compare every bar with num1 using the symbol from GetSymbal. When i1 is 0 the
            // window ends at the current bar; otherwise the result is shifted back i1 bars. For
            // example, element X with periods 2 and 8, opType 5 and bounds 10 and 20 gives
            // "REF(ALL(BETWEEN(X, 10, 20), span), 2)".
            if (i1 == 0)
            {
                if (opType != 5)
                    return s2;
                return s4;
            }
            else
            {
                if (opType != 5)
                    return string.Format("REF({0}, {1})", s2, i1);
                return string.Format("REF({0}, {1})", s4, i1);
            }
        }
    }
}
