/*
 * Hides the rank option and function id from the property browser as get-only parameters, then on
 * load clears the function id and selects rank (0, 2) by default; also lists rank type codes.
 */
using System;
using BRITEZA.RENRILIN.AddIn;

namespace BRITEZA.RENRILIN.AddIns
{


    /// <summary>
    ///  排行榜（简单模式）
    /// </summary>
    [AddInPart("排行榜[混合版]", "行情", "JRJC", "1.0", "")]
    public class SimpleRankView : RankView
    {
        #region 初始化

        /// <summary>
        /// 排行选项
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [AddInParameter()]
        new public RankId RankId
        {
            // No setter here, so the value changes only through the base property, as OnLoad does.
            get { return base.RankId; }
        }

        /// <summary>
        /// 排行方法功能号
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [AddInParameter()]
        new public string ItemFunctionId
        {
            get { return base.ItemFunctionId; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Runs first, so the defaults set below replace anything the base load assigned.
            base.OnLoad(e);
            base.ItemFunctionId = string.Empty;

            #region 默认排行
            //默认排行
            base.RankId = new RankId(0, 2);
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Codes are not in declaration order (TopFall is 4, after TopSwing's 5), so rely on the
    /// explicit values.
    /// </summary>
    public enum RankType
    {
        TopRise = 1,
        TopCapital = 2,
        TopVolChange = 3,
        TopSwing = 5,
        TopFall = 4,
        TopHandRate = 6,
        Top5MinRise = 7,
        LastDeal = 8,
        TopOrderDiff = 9,
        TopDealPrice = 11,
        Top5MinFall = 10,
        LastOrderDiff = 12
    }
}
