using System;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 指标之间的关系
    /// </summary>
    [Serializable]
    public class Condition9Node : AbstractStrategyNode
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
        /// 元素二
        /// </summary>
        private string element2;
        /// <summary>
        /// 操作类型
        /// </summary>
        private int opType;
        /// <summary>
        /// 对比的值
        /// </summary>
        private string value;
        /// <summary>
        /// 0代表数值 1代表百分比
        /// </summary>
        private int numorpercent;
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
        /// 对比的值
        /// </summary>
        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }
        /// <summary>
        /// 0代表数值 1代表百分比
        /// </summary>
        public int Numorpercent
        {
            get
            {
                return numorpercent;
            }
            set
            {
                this.numorpercent = value;
            }
        }

        public Condition9Node()
        {

        }

        /// <summary>
        /// 指标之间的关系构造函數
        /// </summary>
        /// <param name="sType">K线类型</param>
        /// <param name="dType">数据类型</param>
        /// <param name="e1">元素一</param>
        /// <param name="e2">元素二</param>
        /// <param name="oType">操作类型</param>
        /// <param name="v">对比的值</param>
        /// <param name="np">0代表数值 1代表百分比</param>
        public Condition9Node(int sType, int dType, string e1, string e2, int oType, string v, int np)
        {
            this.stockType = sType;
            this.dataType = dType;
            this.element1 = e1;
            this.element2 = e2;
            this.opType = oType;
            this.value = v;
            this.numorpercent = np;
        }

        public override string GenerateCode()
        {
            // isPercent is true only when numorpercent is 1. When isPercent is true, the value is
            // divided by 100 and compared with a difference divided by s2. When isPercent is false,
            // the raw value is compared with the plain difference.
            bool isPercent = false;
            string s1 = GenerateIndexOrNumElement(element1, dataType);
            string s2 = GenerateIndexOrNumElement(element2, dataType);
            float compareValue = 0;
            // An unparsable value becomes 0.
            float.TryParse(value,out compareValue);
            if (numorpercent == 1) isPercent = true;
            if (isPercent) compareValue /= 100;
            
            // Cases 0 and 1 require element1 above element2, with (s1 - s2) at most or at least
            // the value. Cases 2 and 3 require element1 below element2, with (s2 - s1) compared
            // the same way. For example, value "3" with numorpercent 1 gives 0.03, so case 1
            // becomes "(A > B) && (A - B)/B >= 0.03". Any other opType gives an empty string.
            switch (opType)
            {
                case 0:
                    if (isPercent)
                        return string.Format("({0} > {1}) && ({2} - {3})/{4} <= {5}", s1, s2, s1, s2, s2, compareValue);
                    return string.Format("({0} > {1}) && ({2} - {3}) <= {4}", s1, s2, s1, s2, compareValue);
                case 1:
                    if (isPercent)
                        return string.Format("({0} > {1}) && ({2} - {3})/{4} >= {5}", s1, s2, s1, s2, s2, compareValue);
                    return string.Format("({0} > {1}) && ({2} - {3}) >= {4}", s1, s2, s1, s2, compareValue);
                case 2:
                    if (isPercent)
                        return string.Format("({0} < {1}) && ({2} - {3})/{4} <= {5}", s1, s2, s2, s1, s2, compareValue);
                    return string.Format("({0} < {1}) && ({2} - {3}) <= {4}", s1, s2, s2, s1, compareValue);
                case 3:
                    if (isPercent)
                        return string.Format("({0} < {1}) && ({2} - {3})/{4} >= {5}", s1, s2, s2, s1, s2, compareValue);
                    return string.Format("({0} < {1}) && ({2} - {3}) >= {4}", s1, s2, s2, s1, compareValue);
                default:
                    return "";
            }
        }
    }
}
