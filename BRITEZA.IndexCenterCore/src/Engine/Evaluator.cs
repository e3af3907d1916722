/*
 * Evaluates parsed formula trees. A Context fixes the stock, period, adjustment and date range,
 * fetches the date axis once, and loads each quote field lazily, padded or cut to that axis. Eval
 * walks a Node tree recursively. Each value is a Series: either an array aligned to c.Dates or a
 * scalar that is broadcast to every index. Quoted names resolve to quote fields, external series,
 * or another registered index computed on the spot. A period suffix evaluates the name in a second
 * Context and aligns the result back by date.
 */
using System;
using System.Collections.Generic;
using BRITEZA.IDataProvision;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.IndexCenterCore
{
    /// <summary>
    /// 语法树节点。Op：n 数字，d 行情，p 参数，v 变量，s 引用"名称"，neg 取负，运算符，或函数名
    /// </summary>
    internal class Node
    {
        /// <summary>
        /// Only the fields a node's Op needs are set: Num for n; Name for d, v and s; Index for p.
        /// Operators and functions use Args.
        /// </summary>
        public string Op;
        public Node[] Args;
        public float Num;
        public string Name;
        public int Index;

        public Node(string op, params Node[] args)
        {
            Op = op;
            Args = args;
        }
    }

    /// <summary>
    /// 一个值：整个序列（IsArray）或单个数值（V只有一个元素）
    /// </summary>
    internal class Series
    {
        public float[] V;
        public bool IsArray;

        public Series(float[] v, bool isArray)
        {
            V = v;
            IsArray = isArray;
        }

        public float this[int i]
        {
            // A scalar ignores i and returns its only value, which lets operators mix scalars and
            // arrays without copying.
            get { return IsArray ? V[i] : V[0]; }
        }
    }

    /// <summary>
    /// 一次计算的环境：股票、周期、复权、范围、参数值、变量，行情按需读取并与GetDateArray一一对齐
    /// </summary>
    internal class Context
    {
        public StockInfo Stock;
        public StockBonusType Bonus;
        public DATA_TYPE Type;
        public long Begin, End;
        public bool RealTime;
        public long[] Dates;
        /// <summary>
        /// N is the bar count and sets the length of every array result in this context.
        /// </summary>
        public int N;
        public float[] Paras;
        /// <summary>
        /// Variable lookup ignores case, matching the parser's case-insensitive set of known names.
        /// </summary>
        public Dictionary<string, Series> Vars = new Dictionary<string, Series>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, float[]> data = new Dictionary<string, float[]>();

        public Context(StockInfo stock, StockBonusType bonus, DATA_TYPE type, long begin, long end, bool realTime)
        {
            Stock = stock;
            Bonus = bonus;
            Type = type;
            Begin = begin;
            End = end;
            RealTime = realTime;
            Dates = Signal.StaticDataSource.GetDateArray(stock, type, begin, end, realTime);
            // A null date array becomes empty, so N is 0 and array results are empty rather than
            // failing.
            if (Dates == null) Dates = new long[0];
            N = Dates.Length;
        }

        public float[] Data(string name)
        {
            float[] d;
            if (!data.TryGetValue(name, out d))
            {
                float[] q = Signal.StaticDataSource.GetQuoteData(Stock, name, Bonus, Type, Begin, End, RealTime);
                // Each field is fetched at most once per Context. Short data is padded with NaN
                // and extra values are dropped; for example, N=5 with 3 quotes gives q0, q1, q2,
                // NaN, NaN.
                d = new float[N];
                for (int i = 0; i < N; i++) d[i] = (q != null && i < q.Length) ? q[i] : float.NaN;
                data[name] = d;
            }
            return d;
        }
    }

    /// <summary>
    /// Holds only read-only tables; all per-call state lives in the Context passed in. Functions
    /// maps each upper-case function name to its exact argument count, which the parser enforces.
    /// </summary>
    internal static class Evaluator
    {
        //函数及其参数个数
        internal static readonly Dictionary<string, int> Functions = new Dictionary<string, int> {
            { "MA", 2 }, { "HHV", 2 }, { "LLV", 2 }, { "REF", 2 }, { "CROSS", 2 }, { "BETWEEN", 3 }, { "ALL", 2 }, { "COUNT", 2 } };

        //行情名称（不分大小写）对应IDataProvider的数据名
        internal static string DataName(string name)
        {
            // Matches full names and one-letter forms in any case, so "c" and "Close" both map to
            // close. Any other name returns null, which callers read as not a quote field.
            switch (name.ToUpperInvariant())
            {
                case "OPEN": case "O": return "open";
                case "HIGH": case "H": return "high";
                case "LOW": case "L": return "low";
                case "CLOSE": case "C": return "close";
                case "VOL": case "V": return "vol";
                case "AMOUNT": return "amount";
            }
            return null;
        }

        //"名称"后缀表示的周期，如"CLOSEWEEK"、"MAC.MWEEK"
        private static readonly string[] Suffixes = { "WEEK", "MONTH", "YEAR", "MIN5", "MIN15", "MIN30", "MIN60" };
        /// <summary>
        /// Periods[i] is the period for Suffixes[i], so the two arrays must keep the same length
        /// and order. Order ranks periods short to long, and Quoted's "&lt; 6" test relies on its
        /// first six entries being minute periods.
        /// </summary>
        private static readonly DATA_TYPE[] Periods = { DATA_TYPE.WEEK, DATA_TYPE.MONTH, DATA_TYPE.YEAR, DATA_TYPE.MIN_5, DATA_TYPE.MIN_15, DATA_TYPE.MIN_30, DATA_TYPE.MIN_60 };
        //周期由短到长，前6个是分钟周期
        private static readonly DATA_TYPE[] Order = { DATA_TYPE.MIN_5, DATA_TYPE.MIN_10, DATA_TYPE.MIN_15, DATA_TYPE.DATA_TYPE_20MIN, DATA_TYPE.MIN_30, DATA_TYPE.MIN_60, DATA_TYPE.DAY, DATA_TYPE.WEEK, DATA_TYPE.MONTH, DATA_TYPE.YEAR };

        //名称以周期后缀结尾、且全名不是已知名称时，返回该后缀的序号，否则-1
        private static int PeriodOf(string name)
        {
            // A name already known in full, such as a registered index whose own name ends in
            // WEEK, is never split. The length check stops a bare "WEEK" from leaving an empty
            // base name.
            if (Known(name)) return -1;
            for (int i = 0; i < Suffixes.Length; i++)
            {
                if (name.Length > Suffixes[i].Length && name.EndsWith(Suffixes[i], StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }

        internal static bool IsKnownName(string name)
        {
            int p = PeriodOf(name);
            // Strips the suffix, if any, and checks what remains; for example, "CLOSEWEEK" checks
            // "CLOSE".
            return Known(p < 0 ? name : name.Substring(0, name.Length - Suffixes[p].Length));
        }

        //"名称"：行情、外部数据序列，或已登记指标（"指标"取第一条线，"指标.线"取该线）
        private static bool Known(string name)
        {
            // External series are checked before registered indexes, the same order Named uses, so
            // a name present in both resolves to the external data.
            if (DataName(name) != null || OtherIndexDataSource.ContainKey(name)) return true;
            // Splitting with a limit of 2 keeps any further dots in the line part, so "A.B.C"
            // looks for line "B.C" of index A.
            string[] parts = name.Split(new char[] { '.' }, 2);
            ComplieUnit u = AccessCore.Find(parts[0]);
            return u != null && FindLine(u.OutputList, parts) != null;
        }

        private static OutputLines FindLine(List<OutputLines> lines, string[] parts)
        {
            // Without a line part the first output line is used; an index with no outputs resolves
            // to nothing.
            if (lines.Count == 0) return null;
            if (parts.Length == 1) return lines[0];
            foreach (OutputLines l in lines)
            {
                if (string.Equals(l.Name, parts[1], StringComparison.OrdinalIgnoreCase)) return l;
            }
            return null;
        }

        //带周期后缀的名称在该周期上计算，再按日期对齐到本周期：较长周期取日期不早于本周期的第一根，
        //较短周期取本周期之内的最后一根，没有则为NaN
        private static Series Quoted(string name, Context c)
        {
            int p = PeriodOf(name);
            if (p < 0) return Named(name, c);
            // The second Context keeps the stock, adjustment and range but uses the suffix period,
            // so it fetches its own date axis and bar count.
            Context o = new Context(c.Stock, c.Bonus, Periods[p], c.Begin, c.End, c.RealTime);
            Series s = Named(name.Substring(0, name.Length - Suffixes[p].Length), o);
            // A scalar result needs no alignment and is returned as is.
            if (!s.IsArray) return s;
            // Equal periods count as longer, so a same-period reference maps each bar to the first
            // o bar with an equal or later key.
            bool longer = Array.IndexOf(Order, o.Type) >= Array.IndexOf(Order, c.Type);
            //有日线及以上周期时只比较日期，都是分钟周期时比较到分钟
            long unit = Array.IndexOf(Order, o.Type) < 6 && Array.IndexOf(Order, c.Type) < 6 ? 1 : 10000;
            float[] r = new float[c.N];
            int j = 0;
            for (int i = 0; i < c.N; i++)
            {
                long d = c.Dates[i] / unit;
                while (j < o.N && (o.Dates[j] / unit < d || (!longer && o.Dates[j] / unit == d))) j++;
                int k = longer ? j : j - 1;
                // In the shorter case, k is the last o bar with a key of at most d, used only if
                // it is later than the previous c bar. For example, c keys 10, 20, 30 with o keys
                // 5, 12, 18, 30 give o indices 0, 2, 3. With c keys 10, 20 and o key 5, the result
                // is s[0] and then NaN.
                bool found = longer ? k < o.N : k >= 0 && (i == 0 || o.Dates[k] / unit > c.Dates[i - 1] / unit);
                r[i] = found ? s.V[k] : float.NaN;
            }
            return new Series(r, true);
        }

        /// <summary>
        /// Resolution order is quote field, then external series, then registered index. An unknown
        /// name yields a scalar NaN rather than an error.
        /// </summary>
        private static Series Named(string name, Context c)
        {
            string d = DataName(name);
            if (d != null) return new Series(c.Data(d), true);
            float[] o = OtherIndexDataSource.GetValues(name, c.Dates);
            if (o != null) return new Series(o, true);
            string[] parts = name.Split(new char[] { '.' }, 2);
            ComplieUnit u = AccessCore.Find(parts[0]);
            // A referenced index is computed in full with its default parameters for the same
            // stock, period, adjustment and range, and it is recomputed on every evaluation.
            OutputLines line = u == null ? null : FindLine(AccessCore.Compute(c.Stock, u, null, c.Bonus, c.Type, c.Begin, c.End, c.RealTime).Lines, parts);
            // The line keeps its own ARRAY or VALUE form.
            if (line != null) return new Series(line.CurrentValues, line.ValueType == Value_Type.ARRAY);
            return new Series(new float[] { float.NaN }, false);
        }

        /// <summary>
        /// Truth test for logical operators and for ALL and COUNT: NaN and 0 are false, and
        /// anything else, negatives included, is true.
        /// </summary>
        private static bool T(float x)
        {
            return !float.IsNaN(x) && x != 0;
        }

        internal static Series Eval(Node e, Context c)
        {
            switch (e.Op)
            {
                // Leaves never read Args. Numbers and parameters are scalars, quote fields are
                // arrays, a variable returns its stored Series itself, and quoted names go through
                // Quoted.
                case "n": return new Series(new float[] { e.Num }, false);
                case "d": return new Series(c.Data(e.Name), true);
                case "p": return new Series(new float[] { c.Paras[e.Index] }, false);
                case "v": return c.Vars[e.Name];
                case "s": return Quoted(e.Name, c);
            }
            Series[] a = new Series[e.Args.Length];
            // Function results are arrays even when every argument is a scalar; for example,
            // MA(5,3) still yields N values: NaN, NaN, then 5.
            bool arr = Functions.ContainsKey(e.Op);     //函数的结果总是序列
            for (int i = 0; i < a.Length; i++)
            {
                a[i] = Eval(e.Args[i], c);
                arr |= a[i].IsArray;
            }
            // If every operand of an operator is a scalar, the result is one value. Any array
            // operand widens the result to N bars.
            int n = arr ? c.N : 1;
            float[] r = new float[n];
            // run is the accumulator from the first bar onward, used when the window length is 0
            // or negative.
            float run = Init(e.Op);
            for (int i = 0; i < n; i++)
            {
                // y is 0 for one-argument operations such as neg.
                float x = a[0][i], y = a.Length > 1 ? a[1][i] : 0;
                switch (e.Op)
                {
                    case "neg": r[i] = -x; break;
                    case "+": r[i] = x + y; break;
                    case "-": r[i] = x - y; break;
                    case "*": r[i] = x * y; break;
                    // Float division follows IEEE rules, so x/0 gives infinity or NaN instead of
                    // throwing.
                    case "/": r[i] = x / y; break;
                    case ">": r[i] = x > y ? 1 : 0; break;
                    case "<": r[i] = x < y ? 1 : 0; break;
                    case ">=": r[i] = x >= y ? 1 : 0; break;
                    case "<=": r[i] = x <= y ? 1 : 0; break;
                    // Comparisons with NaN are false, so = gives 0 and <> gives 1 whenever either
                    // side is NaN.
                    case "=": r[i] = x == y ? 1 : 0; break;
                    case "<>": r[i] = x != y ? 1 : 0; break;
                    case "&&": r[i] = T(x) && T(y) ? 1 : 0; break;
                    case "||": r[i] = T(x) || T(y) ? 1 : 0; break;
                    case "REF":
                        // REF truncates y toward zero: at bar 3, REF(C,1) reads bar 2. A negative
                        // y reads later bars, and an offset that is out of range or NaN gives NaN.
                        int k = i - (int)y;
                        r[i] = (float.IsNaN(y) || k < 0 || k >= n) ? float.NaN : a[0][k];
                        break;
                    case "CROSS":
                        // CROSS is 1 only on the bar where the first series goes from strictly
                        // below the second to strictly above it. Bar 0 is always 0.
                        r[i] = i > 0 && a[0][i - 1] < a[1][i - 1] && x > y ? 1 : 0;
                        break;
                    case "BETWEEN":
                        float z = a[2][i];
                        // The bounds may come in either order: BETWEEN(5,8,2) is 1 because 2 ≤ 5 ≤
                        // 8.
                        r[i] = (y <= x && x <= z) || (z <= x && x <= y) ? 1 : 0;
                        break;
                    default:
                        //MA HHV LLV ALL COUNT：最近y个周期，y为0时从第一个周期起；不足y个周期为NaN
                        run = Acc(e.Op, run, x);
                        // (int)y truncates, so a window of 2.7 becomes 2. An array y gives each
                        // bar its own window.
                        int p = (int)y;
                        if (float.IsNaN(y)) r[i] = float.NaN;
                        else if (p <= 0) r[i] = Fin(e.Op, run, i + 1);
                        else if (i - p + 1 < 0) r[i] = float.NaN;
                        else
                        {
                            float w = Init(e.Op);
                            // Each window is recomputed from scratch; for example, HHV(H,3) at bar
                            // 4 scans bars 2 to 4.
                            for (int j = i - p + 1; j <= i; j++) w = Acc(e.Op, w, a[0][j]);
                            r[i] = Fin(e.Op, w, p);
                        }
                        break;
                }
            }
            return new Series(r, arr);
        }

        /// <summary>
        /// Start values: −∞ for HHV and +∞ for LLV, so the first real value replaces them; 1 for
        /// ALL; 0 for sums and counts.
        /// </summary>
        private static float Init(string f)
        {
            if (f == "HHV") return float.NegativeInfinity;
            if (f == "LLV") return float.PositiveInfinity;
            if (f == "ALL") return 1;
            return 0;
        }

        //NaN：MA使结果为NaN，HHV/LLV跳过，ALL/COUNT视为不成立
        private static float Acc(string f, float acc, float x)
        {
            switch (f)
            {
                case "HHV": return x > acc ? x : acc;
                case "LLV": return x < acc ? x : acc;
                case "ALL": return T(x) ? acc : 0;
                case "COUNT": return T(x) ? acc + 1 : acc;
            }
            // MA, and any op not listed, falls through to summation.
            return acc + x;
        }

        /// <summary>
        /// len is the window size, or i+1 in the cumulative case. An HHV or LLV whose window holds
        /// only NaN keeps its infinite start value, which is reported as NaN.
        /// </summary>
        private static float Fin(string f, float acc, int len)
        {
            if (f == "MA") return acc / len;
            return float.IsInfinity(acc) ? float.NaN : acc;
        }
    }
}
