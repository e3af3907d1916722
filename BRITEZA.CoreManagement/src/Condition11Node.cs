/*
 * Builds a formula string for a stock-screening condition from seven settings. The settings are
 * plain properties, so the node can be created empty and filled in afterwards, or given every
 * value at once through the second constructor. GenerateCode parses the two periods and two
 * percentages and orders the periods. It then gets the element expression, its high and low, and a
 * span from the base class helpers, and nests these into ref, between and all calls.
 */
using System;
using System.Xml.Serialization;
using BRITEZA.CoreManagement;
using BRITEZA.IDataProvision;

namespace BRITEZA.CoreManagement
{
	/// <summary>
	/// 选股策略条件节点
	/// </summary>
	[Serializable]
	public class Condition11Node: AbstractStrategyNode
	{
		private int stockType;

		private int dataType;

		private string element;

		private string firstPeriod;

		private string secondPeriod;

		private string percent1;

		private string percent2;

		public int StockType
		{
			get { return stockType; }
			set { stockType = value; }
		}

		public int DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}

		public string Element
		{
			get { return element; }
			set { element = value; }
		}

		public string FirstPeriod
		{
			get { return firstPeriod; }
			set { firstPeriod = value; }
		}

		public string SecondPeriod
		{
			get { return secondPeriod; }
			set { secondPeriod = value; }
		}

		public string Percent1
		{
			get { return percent1; }
			set { percent1 = value; }
		}

		public string Percent2
		{
			get { return percent2; }
			set { percent2 = value; }
		}

		public Condition11Node()
		{}

		public Condition11Node(int sType, int dType, string el, string
			fp, string sp, string p1, string p2)
		{
			this.stockType = sType;
			this.dataType = dType;
			this.element = el;
			this.firstPeriod = fp;
			this.secondPeriod = sp;
			this.percent1 = p1;
			this.percent2 = p2;
		}

		public override string GenerateCode()
		{
			// float.TryParse sets its out value to 0 when parsing fails, so an empty or
			// non-numeric period becomes 0; the int casts below truncate, so "5.7" becomes 5.
			float fp = 0.0f, sp = 0.0f;                         //临时存储变长周期
			float.TryParse(firstPeriod, out fp);                  //字符串转换为float
			float.TryParse(secondPeriod, out sp);                  //字符串转换为float
			int periodElem1 = (int) fp;                       //周期1
			int periodElem2 = (int) sp;                       //周期2
			// Swaps the periods so that periodElem1 holds the smaller one; periods "20" and "5"
			// give 5 and 20. Only ref and GetSpan use this ordered pair, while the HHV and LLV
			// helpers below receive the raw strings.
			if (periodElem2 < periodElem1)
			{
				periodElem1 = (int) sp;
				periodElem2 = (int) fp;
			}
			string elemString = GenerateIndexOrNumElement(this.element, this.dataType);
			string elemHHV = GenerateHHV_LLV_MAString(elemString, 0, this.firstPeriod,
				this.secondPeriod);
			string elemLLV = GenerateHHV_LLV_MAString(elemString, 1, this.firstPeriod,
				this.secondPeriod);
			float tempPercent1 = 0.0f, tempPercent2 = 0.0f;
			float.TryParse(percent1, out tempPercent1);          //字符串转换为float
			float.TryParse(percent2, out tempPercent2);          //字符串转换为float
			// Percentages are given as whole numbers, so "20" becomes 0.2; a failed parse leaves
			// 0, which puts that level at the low.
			tempPercent1 /= 100.0f;
			tempPercent2 /= 100.0f;
			int span = GetSpan(periodElem1, periodElem2);       //Span
			// Level = low + range × fraction, the range being the span's high and low. With llv 10,
			// hhv 20 and Percent1 20, this is 10 + 10 × 0.2 = 12.
			string upLimit = string.Format("{0} + ({1} - {2}) * {3}", elemLLV, elemHHV, elemLLV,
				tempPercent1);               //上限
			string downLimit = string.Format("{0} + ({1} - {2}) * {3}", elemLLV, elemHHV, elemLLV,
				tempPercent2);             //下限
			// The tested value is shifted back by the smaller period; the levels already are,
			// through the span's HHV and LLV.
			string refElem = string.Format("ref({0}, {1})", elemString, periodElem1);
			string conditionString = string.Format("between({0}, {1}, {2})",
				refElem, upLimit, downLimit);
			// The between test is wrapped in all, together with the span computed above.
			return string.Format("all({0}, {1})", conditionString, span);
		}
	}
}
