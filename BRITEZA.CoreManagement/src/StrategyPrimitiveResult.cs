/*
 * Raw strategy output for one stock: its buy results, each carrying its own dependent sells, and a
 * separate array of sell dates tied to no buy. The parameterless constructor leaves all three
 * null, so readers must check before use.
 */
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    public class StrategyPrimitiveResult
    {
        public StockInfo Stock;
        /// <summary>
        /// 计算得到的买点数
        /// </summary>
        public BuyerResult[] BuyerDates;
        /// <summary>
        /// 计算得到的独立卖点数
        /// </summary>
        public long[] IndependentSellerDates;

        public StrategyPrimitiveResult()
        {
            Stock = null;
            BuyerDates = null; 
            IndependentSellerDates = null; 
        }
        public StrategyPrimitiveResult(StockInfo info, BuyerResult[] buyer, long[] iseller)
        {
            Stock = info;
            BuyerDates = buyer;
            IndependentSellerDates = iseller;
        }
    }
}
