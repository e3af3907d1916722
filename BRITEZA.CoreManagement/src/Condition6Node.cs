/*
 * Compares one element with values derived from it over a period window, either with a single
 * operator or as a range test between two derived values. Each derived value comes from
 * GenerateHHV_LLV_MAString, which receives the rendered element, an operation type and a pair of
 * period strings. opType1 selects the form. opType2 with firstPeriod and secondPeriod builds the
 * first value; opType3 with firstPeriod2 and secondPeriod2 builds the second value, which only the
 * range form uses.
 */
using System;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 某元素与布林线数值关系
    /// </summary>
    [Serializable]
    public class Condition6Node : AbstractStrategyNode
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
        /// 第二次第一个周期
        /// </summary>
        private string firstPeriod2;
        /// <summary>
        /// 第二次第二个周期
        /// </summary>
        private string secondPeriod2;
        /// <summary>
        /// 运算类型三
        /// </summary>
        private int opType3;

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
        /// 第二次第一个周期
        /// </summary>
        public string FirstPeriod2
        {
            get
            {
                return firstPeriod2;
            }
            set
            {
                this.firstPeriod2 = value;
            }
        }
        /// <summary>
        /// 第二次第二个周期
        /// </summary>
        public string SecondPeriod2
        {
            get
            {
                return secondPeriod2;
            }
            set
            {
                this.secondPeriod2 = value;
            }
        }
        /// <summary>
        /// 运算类型三
        /// </summary>
        public int OpType3
        {
            get
            {
                return opType3;
            }
            set
            {
                this.opType3 = value;
            }
        }

        /// <summary>
        /// With every field at its default, opType1 is 0, so GenerateCode takes the
        /// single-comparison path.
        /// </summary>
        public Condition6Node()
        {

        }

        /// <summary>
        /// 某元素与布林线数值关系的构造函數
        /// </summary>
        /// <param name="sType">K线类型</param>
        /// <param name="dType">数据类型</param>
        /// <param name="el">元素</param>
        /// <param name="oType1">运算类型一</param>
        /// <param name="fp">第一个周期</param>
        /// <param name="sp">第二个周期</param>
        /// <param name="oType2">运算类型二</param>
        /// <param name="fp2">第二次第一个周期</param>
        /// <param name="sp2">第二次第二个周期</param>
        /// <param name="oType3">运算类型三</param>
        public Condition6Node(int sType, int dType, string el, int oType1, string fp, string sp,int oType2, 
                                string fp2,string sp2,int oType3)
        {
            this.stockType = sType;
            this.dataType = dType;
            this.element = el;
            this.opType1 = oType1;
            this.firstPeriod = fp;
            this.secondPeriod = sp;
            this.opType2 = oType2;
            this.firstPeriod2 = fp2;
            this.secondPeriod2 = sp2;
            // The period fields stay as strings and are passed to GenerateHHV_LLV_MAString without
            // being parsed.
            this.opType3 = oType3;
        }

        public override string GenerateCode()
        {
            // The symbol is looked up from opType1 before the switch, so it is computed on every
            // call but written only into the single-comparison form.
            string symbol = GetSymbal(opType1);
            string s1 = GenerateIndexOrNumElement(element, dataType);
            // Values 0 to 4 share one format and differ only in the operator GetSymbal returns for
            // opType1. Value 5 selects the range form, and any other value falls through to the
            // empty result.
            switch(opType1)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    // The element goes on the left and the derived value on the right. For
                    // example, an element rendered as X with opType1 0 gives X, then the symbol
                    // from GetSymbal(0), then the string from GenerateHHV_LLV_MAString(X, opType2,
                    // firstPeriod, secondPeriod).
                    return string.Format("{0} {1} {2}", s1, symbol,GenerateHHV_LLV_MAString(s1,opType2,firstPeriod,secondPeriod));
                case 5:
                    // The two bounds are built independently, each from its own operation type and
                    // period pair, and passed in the order first, second. Nothing here checks
                    // which bound is the smaller one.
                    return string.Format("BETWEEN({0}, {1}, {2})", s1,
                        GenerateHHV_LLV_MAString(s1,opType2,firstPeriod,secondPeriod),
                        GenerateHHV_LLV_MAString(s1,opType3,firstPeriod2,secondPeriod2));
            }
            // This is reached for opType1 below 0 or above 5. The empty string lets a LogicNode
            // parent leave this condition out.
            return "";
        }
    }
}
