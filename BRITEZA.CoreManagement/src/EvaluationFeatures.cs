/*
 * Serializable summary of one evaluation run. It records how many stocks were selected, tested and
 * produced signals, how the signals split into success, failure and unfinished, and the highest,
 * lowest and mean yield of the successful stocks. No constructor runs, so every counter and yield
 * starts at 0 until assigned.
 */
using System;

namespace BRITEZA.CoreManagement
{
    [Serializable]
    public class EvaluationFeatures
    {
        private int selected_num;//选中的股票数
        private int test_num;//测试的股票数
        private int stock_num_with_signal;//成功股票数
        /// <summary>
        /// The total is a separate field and is not computed from the success, fail and unfinished
        /// counts, so keeping them consistent is up to the caller.
        /// </summary>
        private int total_signal;//总信号数
        private int success_signal;//成功信号的数量
        private int fail_signal;//失败信号的数量
        private int unfinished_signal;//未完成信号的数量
        private float maxYield;//成功股票的最大收益率
        private float minYield;//成功股票的最小收益率
        private float averageYield;//成功股票的平均收益率

        public int SelectedStockNum
        {
            get { return selected_num; }
            set { selected_num = value; }
        }
        public int StockNumInTest
        {
            get { return test_num; }
            set { test_num = value; }
        }
        public int StockNumWithSignal
        {
            get { return stock_num_with_signal; }
            set { stock_num_with_signal = value; }
        }
        public int TotalSignalNum
        {
            get { return total_signal; }
            set { total_signal = value; }
        }
        public int SuccessSignalNum
        {
            get { return success_signal; }
            set { success_signal = value; }
        }
        public int FailSignalNum
        {
            get { return fail_signal; }
            set { fail_signal = value; }
        }
        public int UnfinishedSignalNum
        {
            get { return unfinished_signal; }
            set { unfinished_signal = value; }
        }
        public float MaxYield
        {
            get { return maxYield; }
            set { maxYield = value; }
        }
        public float MinYield
        {
            get { return minYield; }
            set { minYield = value; }
        }
        public float AverageYield
        {
            get { return averageYield; }
            set { averageYield = value; }
        }
    }

}
