/*
 * Process-wide store for externally computed series, kept by name as maps from date to value, with
 * optional per-name default values. Callers push data through AddIndexData and AddAdditionalInfo.
 * The evaluator reads it through ContainKey and GetValues, which lays a map onto the requested
 * date axis. Both dictionaries are guarded by the lock on data. A series and its info are added
 * and removed independently of each other.
 */
using System.Collections.Generic;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.IndexCenterCore
{
    /// <summary>
    /// 自定义指标的取值信息：缺少日期时的默认值
    /// </summary>
    public class CustomIndexValueInfo
    {
        private float defaultValue;
        private CustomIndexValueType valueType;

        public CustomIndexValueInfo(float defaultValue, CustomIndexValueType valueType)
        {
            this.defaultValue = defaultValue;
            this.valueType = valueType;
        }

        public float DefaultValue
        {
            get { return defaultValue; }
        }
    }

    /// <summary>
    /// 外部计算的按日期序列（自定义指标、横向指标），公式中以"名称"引用
    /// </summary>
    public static class OtherIndexDataSource
    {
        /// <summary>
        /// Name lookups here use the default comparer and are case-sensitive, unlike variables in
        /// Context.
        /// </summary>
        private static Dictionary<string, Dictionary<long, float>> data = new Dictionary<string, Dictionary<long, float>>();
        private static Dictionary<string, CustomIndexValueInfo> infos = new Dictionary<string, CustomIndexValueInfo>();

        public static bool ContainKey(string name)
        {
            lock (data) return data.ContainsKey(name);
        }

        public static void AddIndexData(string name, TransferDataItem[] items)
        {
            // A new map replaces any earlier one for the name. A repeated date keeps its last
            // value, and a null array registers the name with no values.
            Dictionary<long, float> d = new Dictionary<long, float>();
            if (items != null)
            {
                foreach (TransferDataItem t in items) d[t.date] = t.value;
            }
            lock (data) data[name] = d;
        }

        public static void AddAdditionalInfo(string name, CustomIndexValueInfo info)
        {
            // Uses the data lock as well, so GetValues reads a name's map and its info under one
            // lock.
            lock (data) infos[name] = info;
        }

        public static void DeleteIndex(string name)
        {
            lock (data) data.Remove(name);
        }

        public static void DeleteAdditionalIndexInfo(string name)
        {
            lock (data) infos.Remove(name);
        }

        //按日期对齐取值，缺少的日期取默认值（无取值信息时为NaN）
        internal static float[] GetValues(string name, long[] dates)
        {
            Dictionary<long, float> d;
            CustomIndexValueInfo info;
            lock (data)
            {
                // Without a map the name is unknown here, and returning null lets Named fall
                // through to registered indexes.
                if (!data.TryGetValue(name, out d)) return null;
                infos.TryGetValue(name, out info);
            }
            float def = info == null ? float.NaN : info.DefaultValue;
            float[] r = new float[dates.Length];
            for (int i = 0; i < dates.Length; i++)
            {
                float v;
                // Dates must match exactly. Keys stored as yyyyMMdd never match yyyyMMddHHmm bars,
                // so in that case every bar gets the default.
                r[i] = d.TryGetValue(dates[i], out v) ? v : def;
            }
            return r;
        }
    }
}
