// Stand-in for the RENRILIN terminal's framework, namespace BRITEZA.RENRILIN.Client.Common: price alerts, security
// data, settings and the agent id, with only the members the add-ins call. StockDA hands back the data of the
// securities the host has added; settings are read from the program's .config.
using System;
using System.Collections.Generic;
using System.Configuration;
using BRITEZA.RENRILIN.Entity;

namespace BRITEZA.RENRILIN.Client.Common
{
    /// <summary>
    /// 一只股票的预警价
    /// </summary>
    public class AlarmStock
    {
        public float HigherThan { get; set; }
        public float LowerThan { get; set; }
    }

    public class AlarmStockManage
    {
        /// <summary>
        /// 设了预警的股票
        /// </summary>
        public static readonly Dictionary<StockCode, AlarmStock> Alarms = new Dictionary<StockCode, AlarmStock>();

        public static bool Usable { get; set; }

        public static bool AlarmShow { get; set; }

        public static AlarmStock GetAlarmStock(StockCode stock)
        {
            AlarmStock alarm;
            Alarms.TryGetValue(stock, out alarm);
            return alarm;
        }
    }

    public enum InstrumentType
    {
        IF,
        SE,
        AWarrant,
        GBond
    }

    public class StockInfo
    {
        public InstrumentType InstrumentType { get; set; }
    }

    public class StockDA
    {
        private static readonly Dictionary<StockCode, StockData> securities = new Dictionary<StockCode, StockData>();

        public static void Add(StockCode code, StockData data)
        {
            securities[code] = data;
        }

        /// <summary>
        /// 证券的资料；不认识的证券返回 null
        /// </summary>
        public static StockData Get(StockCode code)
        {
            StockData data;
            securities.TryGetValue(code, out data);
            return data;
        }
    }

    public class VersionUtility
    {
        public static T GetObject<T>(string key)
        {
            return (T)Convert.ChangeType(ConfigurationManager.AppSettings[key], typeof(T));
        }
    }

    public class UserAgentManager
    {
        public static string LoadAgentID()
        {
            return ConfigurationManager.AppSettings["AgentID"];
        }
    }
}
