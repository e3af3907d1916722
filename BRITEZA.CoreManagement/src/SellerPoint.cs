/*
 * Serializable sell-rule settings: a winner threshold, a loser threshold, a day count and a flag
 * that chooses whether prices are used. Both constructors leave UsePrice false. The three-argument
 * constructor chains to the parameterless one first and then sets the thresholds and days. The
 * parameterless constructor leaves those values at 0.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 卖方策略均差的百分比的策略判定比较点
    /// </summary>
    [Serializable]
    public class SellerPoint
    {
        /// <summary>
        /// 是否使用使用价格
        /// </summary>
        private bool usePrice;

        private float winner_Val;
        private float loser_Val;
        private int days;

        /// <summary>
        /// 是否使用使用价格
        /// </summary>
        public bool UsePrice
        {
            get { return usePrice; }
            set { usePrice = value; }
        }

        /// <summary>
        /// 价格
        /// </summary>
        public float WinnerValue
        {
            get { return winner_Val; }
            set { winner_Val = value; }
        }

        /// <summary>
        /// 涨幅
        /// </summary>
        public float LoserValue
        {
            get { return loser_Val; }
            set { loser_Val = value; }
        }

        /// <summary>
        /// 天数
        /// </summary>
        public int Days
        {
            get { return days; }
            set { days = value; }
        }
        
        public SellerPoint()
        {
            usePrice = false;
        }
        /// <summary>
        /// The arguments are taken in the order winner, loser, days.
        /// </summary>
        public SellerPoint(float winner,float loser,int days):this()
        {
            winner_Val = winner;
            loser_Val = loser;
            this.days = days;
        }
    }
}
