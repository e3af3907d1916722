/*
 * Holds one buy signal: its date and price, the sell results tied to it, summary sell prices, an
 * unfinished flag and a count of matched conditions. The constructors chain down to the
 * parameterless one, so the sell list always exists and starts empty.
 */
using System.Collections.Generic;

namespace BRITEZA.CoreManagement
{
    public class BuyerResult
    {
        public float BuyerPrice;
        /// <summary>
        /// 买点计算得到的买点日期
        /// </summary>
        public long BuyerDate;
        private List<SellerResult> dependentSellerDates;
        /// <summary>
        /// 最高卖点价格
        /// </summary>
        public float MaxSellerPrice;
        /// <summary>
        /// No constructor sets MinSellerPrice, MaxSellerPrice or LastSellerPrice, so they stay 0
        /// until a caller fills them.
        /// </summary>
        public float MinSellerPrice;
        public float LastSellerPrice;
        /// <summary>
        /// 是否有未完成的卖点
        /// </summary>
        public bool Unfinished;
        /// <summary>
        /// 信号符合的条件的数量
        /// </summary>
        public int FitPointNum;

        public BuyerResult() 
        {
            Unfinished = false;
            dependentSellerDates=new List<SellerResult>();
            FitPointNum = 0;
        }
        public BuyerResult(long date) 
            : this()
        {
            BuyerDate = date;
        }
        public BuyerResult(long date, float price)
            : this(date)
        {
            BuyerPrice = price;
        }

        /// <summary>
        /// 计算得到的卖点数组
        /// </summary>
        public List<SellerResult> DependentSellerDates
        {
            // This property has no setter, so callers add sell results to the returned list rather
            // than replace it.
            get { return dependentSellerDates; }
        }
    }
}
