/*
 * Static runtime settings shared by all formula code: the quote data source, whether unknown names
 * fail compilation, and the cursor and visible price range. Every member is static, so one copy
 * serves every caller.
 */
using BRITEZA.IDataProvision;

namespace BRITEZA.IndexCenterCore
{
    /// <summary>
    /// 公式运行时的静态状态
    /// </summary>
    public static class Signal
    {
        /// <summary>
        /// Starts as true, so the name check is on until a caller turns it off.
        /// </summary>
        private static bool checkInvokeString = true;

        //行情数据来源
        public static IDataProvider StaticDataSource { get; set; }

        //为true时，引用的"名称"既不是行情、也不是已登记指标或外部数据时作为编译错误
        public static bool CheckInvokeString
        {
            get { return checkInvokeString; }
            set { checkInvokeString = value; }
        }

        //光标与可视区域
        public static int CurrentCursorPosX { get; set; }
        public static float CurrentCursorPosY { get; set; }
        public static float CurrentVisionHigh { get; set; }
        public static float CurrentVisionLow { get; set; }
    }
}
