/*
 * Bundles the outcome of an evaluation: per-day profit statistics, a list of signal counts for
 * charting, a summary, and one buy/sell record per stock. SignalGraghElement orders by date only,
 * so sorting the chart list puts it in time order. ProfitStatistic is first filled with running
 * totals through the arrays its properties expose. CalcAll then turns those totals into averages
 * and shares in place.
 */
using System;
using System.Collections.Generic;


namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 求某天交易信号的个数
    /// </summary>
    [Serializable]
    public class SignalGraghElement : IComparable<SignalGraghElement>
    {
        public long SignalDate;
        public int Num;
        public SignalGraghElement() { }

        public SignalGraghElement(long date, int num)
        {
            SignalDate = date;
            Num = num;
        }

        #region IComparable 成员

        public int CompareTo(SignalGraghElement other)
        {
            // Num is ignored, so two elements with the same date compare as equal; a null other
            // throws NullReferenceException.
            return SignalDate.CompareTo(other.SignalDate);
        }

        #endregion
    }

    [Serializable]
    public class ProfitStatistic
    {
        private float[] averageProfit;//均盈
        private float[] averageLoss;//均损
        private float[] proportionOfBest;//成为冠军比率
        private float[] proportionOfWorst;//成为垫底比率
        private float[] averageResult;//均差
        private int[] count;//盈亏次数统计

        private int days;//天数
        private int stockNum;//股票总数

        /// <summary>
        /// Every array has one slot per day, indexed 0 to days-1. A negative days makes the
        /// allocation throw.
        /// </summary>
        public ProfitStatistic(int days)
        {
            averageProfit = new float[days];
            averageLoss = new float[days];
            proportionOfBest = new float[days];
            proportionOfWorst = new float[days];
            averageResult = new float[days];
            count = new int[days];

            this.days = days;
            stockNum = 0;
        }

        /// <summary>
        /// The getters return the live arrays, so callers accumulate totals by writing into them
        /// directly.
        /// </summary>
        public float[] ProportionOfBest
        {
            get { return proportionOfBest; }
        }
        public float[] ProportionOfWorst
        {
            get { return proportionOfWorst; }
        }
        public float[] AverageProfit
        {
            get { return averageProfit; }
        }
        public float[] AverageLoss
        {
            get { return averageLoss; }
        }
        public float[] AverageResult
        {
            get { return averageResult; }
        }
        public int[] Count
        {
            get { return count; }
        }
        public int StockNum
        {
            get { return stockNum; }
            set { stockNum = value; }
        }

        /// <summary>
        /// 对收集好的统计量进行计算，得到统计结果
        /// </summary>
        public void CalcAll()
        {
            // Example for one day: a profit total of 12, a loss total of 8 and a count of 4 give
            // averages of 3 and 2 and an average result of 1. A best count of 5 out of 20 stocks
            // gives 0.25. Each call divides again, so CalcAll must run once, after all totals are
            // in.
            for (int i = 0, length = days; i < length; ++i)
            {
                // This is float division, so a zero count gives NaN or infinity rather than an
                // exception. Profit and loss share the same count as divisor, and the best and
                // worst shares share stockNum.
                averageLoss[i] /= count[i];
                averageProfit[i] /= count[i];

                proportionOfBest[i] /= stockNum;
                proportionOfWorst[i] /= stockNum;

                averageResult[i] = averageProfit[i] - averageLoss[i];
            }
        }
    }

    [Serializable]
    public class EvaluationResult
    {
        private Evaluation ev;//指标
        private ProfitStatistic pst;//统计量
        private List<SignalGraghElement> list;//画图时用的信号量对象列表
        private  EvaluationFeatures ef;//概要信息
        private List<EvaluationStockInfo> eStockList;

        public EvaluationResult()
        {
            // The parameterless form leaves the evaluation, statistics and summary null and starts
            // both lists empty.
            ev = null;
            pst = null;
            list = new List<SignalGraghElement>();
            ef = null;
            eStockList = new List<EvaluationStockInfo>();
        }
        public EvaluationResult(Evaluation evaluation,ProfitStatistic statistic, 
                                List<SignalGraghElement> sList, 
                                EvaluationFeatures eFeature, 
                                List<EvaluationStockInfo> stockList)
        {
            ev = evaluation;
            pst = statistic;
            // References are kept as passed, not copied, and null lists are stored as null.
            list = sList;
            ef = eFeature;
            eStockList = stockList;
        }

        public ProfitStatistic ProfitStatistic
        {
            get { return pst; }
            set { pst = value; }
        }

        /// <summary>
        /// Neither list has a setter, so the chart list and the stock list are changed only through
        /// their contents.
        /// </summary>
        public List<SignalGraghElement> SignList
        {
            get { return list; }
        }

        public EvaluationFeatures EvaluationFeature
        {
            get { return ef; }
            set { ef = value; }
        }

        public List<EvaluationStockInfo> EvaluationStockList
        {
            get { return eStockList; }
        }

        public Evaluation EvaluationObject
        {
            get { return ev; }
            set { ev = value; }
        }
    }

}
