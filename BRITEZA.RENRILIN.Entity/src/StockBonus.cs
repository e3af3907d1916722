/*
 * Holds one stock's ex-rights events and finds the event in force on a given date.
 */
using System;
using System.Collections.Generic;

namespace BRITEZA.RENRILIN.Entity
{
    /// <summary>
    /// 一次除权除息：每10股送转、配股（价格、比例）及每股派息
    /// </summary>
    public class StockBonusItem
    {
        public int ExDate;          //除权日 yyyyMMdd
        public float Bonus;         //每股派息
        public float ConvertRatio;  //每10股转增
        public float HandselRatio;  //每10股送股
        public float MixPrice;      //配股价
        public float MixRatio;      //每10股配股
    }

    /// <summary>
    /// 一只股票的除权除息记录，按除权日升序
    /// </summary>
    public class StockBonus
    {
        private List<StockBonusItem> items = new List<StockBonusItem>();

        public string StockId { get; set; }

        public List<StockBonusItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// 除权日不晚于date（yyyyMMdd）的最后一条记录的下标，没有则为-1
        /// </summary>
        public int FindIndex(int date)
        {
            int index = -1;
            // Scans every item and keeps the last index whose ExDate is not after date, so the
            // result depends on the list being in ascending order. For example, ExDates 20080601
            // and 20090601 with date 20090101 give 0, and a date before all entries gives -1.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ExDate <= date)
                    index = i;
            }
            return index;
        }
    }
}
