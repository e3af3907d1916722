using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 添加卖点的委派
    /// </summary>
    /// <param name="buy"></param>
    /// <param name="date"></param>
    /// <param name="success"></param>
    /// <param name="price"></param>
    internal delegate void AddSellPoint(BuyerResult buy, long date, bool success, float price);

    /// <summary>
    /// 判断指标是否已经计算过委派
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public delegate bool Match(IndexInfo info);
}
