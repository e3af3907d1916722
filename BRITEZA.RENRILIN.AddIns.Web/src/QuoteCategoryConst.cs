using System.Collections.Generic;
using BRITEZA.RENRILIN.MVC;

namespace BRITEZA.RENRILIN.AddIns
{
    public class QuoteCategoryConst
    {
        /// <summary>
        /// One shared instance backs every read, and callers receive this same object rather than a
        /// copy.
        /// </summary>
        private static Dictionary<string, string> category = new Dictionary<string, string>();
        public static Dictionary<string, string> Category
        {
            get
            {
                // The table is filled on first read. If a caller empties the returned dictionary,
                // the next read fills it again, but any entry a caller adds stops the fill.
                if (category.Count == 0)
                {
                    //沪市
                    category.Add("上证指数", "报价 0.Category=Instrument-CNIndex-1;0.ItemFunctionId=分时");
                    category.Add("上证A股", "报价 0.Category=Instrument-CNAEquity-1;0.ItemFunctionId=分时");
                    category.Add("上证B股", "报价 0.Category=Instrument-CNBEquity-1;0.ItemFunctionId=分时");
                    category.Add("上证基金", "报价 0.Category=Instrument-CNFund-1;0.ItemFunctionId=分时");
                    category.Add("上证权证", "报价 0.Category=Instrument-CNAWarrant-1;0.ItemFunctionId=分时");
                    category.Add("上证可转债", "报价 0.Category=Instrument-CNConvertableBond-1;0.ItemFunctionId=分时");
                    category.Add("上证国债", "报价 0.Category=Instrument-CNGovBond-1;0.ItemFunctionId=分时");
                    category.Add("上证企债", "报价 0.Category=Instrument-CNEnterpriceBond-1;0.ItemFunctionId=分时");
                    //深市
                    category.Add("深证指数", "报价 0.Category=Instrument-CNIndex-2;0.ItemFunctionId=分时");
                    category.Add("深证A股", "报价 0.Category=Instrument-CNAEquity-2;0.ItemFunctionId=分时");
                    category.Add("中小板", "报价 0.Category=Instrument-CNGrowingEquity-2;0.ItemFunctionId=分时");
                    category.Add("创业板", "报价 0.Category=Instrument-GEM-2;0.ItemFunctionId=分时");
                    category.Add("深证B股", "报价 0.Category=Instrument-CNBEquity-2;0.ItemFunctionId=分时");
                    category.Add("深证基金", "报价 0.Category=Instrument-CNFund-2;0.ItemFunctionId=分时");
                    category.Add("深证权证", "报价 0.Category=Instrument-CNAWarrant-2;0.ItemFunctionId=分时");
                    category.Add("深证可转债", "报价 0.Category=Instrument-CNConvertableBond-2;0.ItemFunctionId=分时");
                    category.Add("深证国债", "报价 0.Category=Instrument-CNGovBond-2;0.ItemFunctionId=分时");
                    category.Add("深证企债", "报价 0.Category=Instrument-CNEnterpriceBond-2;0.ItemFunctionId=分时");
                    //沪深
                    category.Add("沪深指数", "报价 0.Category=Instrument-CNIndex-0;0.ItemFunctionId=分时");
                    category.Add("沪深A股", "报价 0.Category=Instrument-CNAEquity-0;0.ItemFunctionId=分时");
                    category.Add("沪深B股", "报价 0.Category=Instrument-CNBEquity-0;0.ItemFunctionId=分时");
                    category.Add("沪深基金", "报价 0.Category=Instrument-CNFund-0;0.ItemFunctionId=分时");
                    category.Add("沪深权证", "报价 0.Category=Instrument-CNAWarrant-0;0.ItemFunctionId=分时");
                    category.Add("沪深可转债", "报价 0.Category=Instrument-CNConvertableBond-0;0.ItemFunctionId=分时");
                    category.Add("沪深国债", "报价 0.Category=Instrument-CNGovBond-0;0.ItemFunctionId=分时");
                    category.Add("沪深企债", "报价 0.Category=Instrument-CNEnterpriceBond-0;0.ItemFunctionId=分时");

                    // Dictionary.Add throws on a repeated key, so these short aliases must not
                    // reuse a name; their values may repeat the 沪深 entries above.
                    category.Add("基金", "报价 0.Category=Instrument-CNFund-0;0.ItemFunctionId=分时");
                    category.Add("自选股", "报价 0.Category=Define-0-0;0.ItemFunctionId=分时");
                    // Unlike the others, this command targets 热点板块 and passes CategoryId rather
                    // than Category.
                    category.Add("热点板块", "热点板块 0.CategoryId=0;0.ItemFunctionId=热点板块");
                    category.Add("指数", "报价 0.Category=Instrument-CNIndex-0;0.ItemFunctionId=分时");
                    category.Add("权证", "报价 0.Category=Instrument-CNAWarrant-0;0.ItemFunctionId=分时");
                    category.Add("国债", "报价 0.Category=Instrument-CNGovBond-0;0.ItemFunctionId=分时");
                    // This is the only Category ending in -3; the groups above end in -1 for 沪市,
                    // -2 for 深市 and -0 for 沪深.
                    category.Add("股指期货", "报价 0.Category=Instrument-IF-3;0.ItemFunctionId=分时");
                }
                return category;
            }
        }
    }
}
