/*
 * Pairs one date with the stocks chosen for it, and orders such pairs by date so that a list of
 * them can be sorted into time order.
 */
using System;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    public class SelectedStockItem : IComparable<SelectedStockItem>
    {
        #region [ 私有成员 ]

        private long date;
        private StockInfo[] stockList;

        #endregion


        #region [ 公有成员 ]
        
        /// <summary>
        /// 横向指标对应的股票代码列表
        /// </summary>
        public StockInfo[] StockList
        {
            get { return stockList; }
            set { stockList = value; }
        }

        /// <summary>
        /// 日期
        /// </summary>
        public long Date
        {
            get { return date; }
        }

        #endregion

        #region [ 构造函数 ]
        
        
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public SelectedStockItem()

        {
            date = 0;
        }
        /// <summary>
        /// 构造函数，带日期参数
        /// </summary>
        /// <param name="d">日期</param>
        public SelectedStockItem(long d)

           
        {
            date = d;
        }
        #endregion

        #region IComparable<SelectedStockItem> 成员

        /// <summary>
        /// Orders ascending by date, and items with the same date compare as equal. other must not
        /// be null, since its field is read directly.
        /// </summary>
        public int CompareTo(SelectedStockItem other)
        {
            return date.CompareTo(other.date);
        }

        #endregion
}
}
