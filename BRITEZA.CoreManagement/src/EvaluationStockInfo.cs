/*
 * Records one stock's trade in an evaluation: the stock with its buy and sell price and date.
 */
using System;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    [Serializable]
    public class EvaluationStockInfo
    {
        public StockInfo Stock;
        public float BuyPrice;
        public long BuyDate;
        public float SellPrice;
        public long SellDate;
    }
}
