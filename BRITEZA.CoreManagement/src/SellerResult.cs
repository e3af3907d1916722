/*
 * Holds one sell outcome: the date and price of the sell and whether it counted as a success. The
 * parameterless constructor leaves date and price at 0 and success false.
 */
namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 卖方计算结果
    /// </summary>
    public class SellerResult
    {
        public float SellerPrice;
        /// <summary>
        /// 卖方计算得到的卖点日期
        /// </summary>
        public long date;

        /// <summary>
        /// 指定八点是否合适
        /// </summary>
        public bool success;

        public SellerResult() { }
        public SellerResult(long date, bool success, float price) 
        {
            this.date = date;
            this.success = success;
            SellerPrice = price;
        }
    }
}
