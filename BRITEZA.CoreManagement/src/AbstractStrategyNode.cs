/*
 * Base class for strategy tree nodes that render themselves as formula text through the abstract
 * GenerateCode. Each node owns a child list created in the constructor, a sibling link settable
 * only through the interface, and a free Text label. The protected helpers build formula fragments
 * that subclasses can combine: a max, min or average over a bar window with an optional REF
 * offset, a comparison operator chosen by numeric code, the window length, and a quoted index name
 * tagged with a data-period suffix.
 */
using System;
using BRITEZA.IndexCenterCore;
using System.Collections.Generic; 

namespace BRITEZA.CoreManagement
{
    [Serializable]
    public abstract class AbstractStrategyNode : IStrategyNode
    {

        /// <summary>
        /// Created empty by the constructor and handed out as-is by Children, so callers add and
        /// remove children on this same list instance.
        /// </summary>
        protected List<IStrategyNode> nodeList;
        #region IStrategyNode Members

        /// <summary>
        /// Reachable from outside only through IStrategyNode, because Sibling is implemented
        /// explicitly; subclasses use the field directly.
        /// </summary>
        protected IStrategyNode sibling;
        private string text;

        public abstract string GenerateCode();

        /// <summary>
        /// 获取节点的子节点集合。
        /// </summary>
        public List<IStrategyNode> Children
        {
            get { return nodeList; }
        }

        /// <summary>
        /// 获取或设置节点的兄弟节点。
        /// </summary>
        IStrategyNode IStrategyNode.Sibling
        {
            get
            {
                return sibling;
            }
            set
            {
                sibling = value;
            }
        }

        #endregion
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }
        public AbstractStrategyNode()
        {
            nodeList = new List<IStrategyNode>();
        }
        /// <summary>
        /// 生成现在(type == 0)前多少时间(period1)和之后多少时间(period2)的最大值、最小值、均值的字符串
        /// Type == 0,现在前多少时间(period1)和之后多少时间(period2)的最大值
        /// Type == 1,现在前多少时间(period1)和之后多少时间(period2)的最小值
        /// Type == 2,现在前多少时间(period1)和之后多少时间(period2)的均值
        /// </summary>
        protected string GenerateHHV_LLV_MAString(string s, int type,string firstPeriod,string secondPeriod)
        {
            float first;
            // TryParse leaves 0 when the text does not parse, so an empty or bad period acts as 0,
            // and the int cast truncates, so "2.7" becomes 2.
            float.TryParse(firstPeriod,out first);

            float second;
            float.TryParse(secondPeriod,out second);

            int period1=(int)first;
            int period2 = (int)second;

            // Swap so period1 is never above period2, making the order of the two periods
            // irrelevant; e.g. "5" and "2" give period1 = 2, period2 = 5.
            if(!( period2 >= period1 ))
            {
                period1=(int)second;
                period2 = (int)first;
            }

            // All three strings are built though only one is returned; GetSpan gives the inclusive
            // window length, so periods 2 and 5 give 4.
            string HHVString = string.Format("HHV({0}, {1})", s,GetSpan(period1,period2));
            string LLVString = string.Format("LLV({0}, {1})", s, GetSpan(period1, period2));
            string MAString = string.Format("MA({0}, {1})", s, GetSpan(period1, period2));
                     
            // A start of 0 means the window ends at the current bar, so the aggregate is returned
            // without a REF shift.
            if (period1 == 0)
            {
                if (type == 0) return HHVString;
                if (type == 1) return LLVString;
                if (type == 2) return MAString;
            }
            else
            {
                string windowString = "";
                if (type == 0) windowString = HHVString;
                else
                    if (type == 1) windowString = LLVString;
                    else
                        if (type == 2) windowString = MAString;
                // A nonzero start shifts the window back period1 bars; periods 2 and 5 with type 0
                // give REF(HHV(s, 4), 2).
                return string.Format("REF({0}, {1})", windowString, period1);
            }

            // Reached only when period1 is 0 and type is outside 0 to 2.
            return "";
        }

        protected string GetSymbal(int type)
        {
            string s = "";
            // Codes outside 0 to 4 match no case and return the empty string.
            switch (type)
            {
                case 0:
                    s = ">";
                    break;
                case 1:
                    s = "<";
                    break;
                case 2:
                    s = "=";
                    break;
                case 3:
                    s = ">=";
                    break;
                case 4:
                    s = "<=";
                    break;
            }
            return s;
        }

        protected int GetSpan(int period1, int period2)
        {
            // A reversed pair or a negative period gives 0 rather than a negative length; equal
            // periods such as 3 and 3 give 1.
            if (!(period2 >= period1 && period1 >= 0 && period2 >= 0)) return 0;

            return period2 - period1+1;
        }


        /// <summary>
        /// 拼凑指数数组元素和数字元素
        /// 0:日线;1:周线;2:月线;3:年线;4:5分钟;5:15分钟;6:30分钟;7:60分钟
        /// </summary>
        protected string GenerateIndexOrNumElement(string s, int datatype)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            string[] txtResult = s.Split('.');
            float sValue = 0;
            // Numeric text such as "12.5" is returned unquoted and never gets a period suffix,
            // since this check runs before the quoting and the switch.
            if (float.TryParse(s, out sValue)) return s;  //如果是数字就返回原来的字符串
            // Either branch yields s wrapped in double quotes, with or without a dot in it.
            if (txtResult.Length == 1)
            {
                strBuilder.Append(txtResult[0]);
                strBuilder.Insert(0, '"');
                strBuilder.Append('"');
            }
            else
            {
                strBuilder.Append('"');
                strBuilder.Append(s);
                strBuilder.Append('"');
            }
            // Suffixes are inserted before the closing quote, so "ABC" with datatype 1 becomes
            // "ABCWEEK" in quotes; datatype 0 or any code not listed leaves the quoted name
            // unchanged.
            int closingQuoteIndex = strBuilder.Length - 1;

            switch (datatype)
            {
                case 0:
                    //不添加任何字符串
                    break;
                case 1:
                    strBuilder.Insert(closingQuoteIndex, "WEEK");
                    break;
                case 2:
                    strBuilder.Insert(closingQuoteIndex, "MONTH");
                    break;
                case 3:
                    strBuilder.Insert(closingQuoteIndex, "YEAR");
                    break;
                case 4:
                    strBuilder.Insert(closingQuoteIndex, "MIN5");
                    break;
                case 5:
                    strBuilder.Insert(closingQuoteIndex, "MIN15");
                    break;
                case 6:
                    strBuilder.Insert(closingQuoteIndex, "MIN30");
                    break;
                case 7:
                    strBuilder.Insert(closingQuoteIndex, "MIN60");
                    break;
            }

            return strBuilder.ToString();
        }
    }
}
