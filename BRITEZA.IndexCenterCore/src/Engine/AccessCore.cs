/*
 * Entry point for evaluating compiled formulas. One process-wide AccessCore, reached through
 * IAccessCoreFactory, keeps a registry that maps names to ComplieUnits. Other formulas can
 * reference a registered name as "name" or "name.line". Every GetIdxResult overload funnels into
 * Compute. Compute builds a Context for the stock, period and range, fills in parameter values,
 * and evaluates the statements in order, so later ones see earlier variables. It turns each output
 * statement into an OutputLines.
 */
using System.Collections.Generic;
using BRITEZA.IDataProvision;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.IndexCenterCore
{
    /// <summary>
    /// 指标计算入口：登记已编译的指标，按股票、周期、复权、日期范围计算
    /// </summary>
    public interface IAccessCore
    {
        void AddIndex(string name, IComplieUnit unit, out string err);
        void DeleteIndex(string name);
        List<OutputLines> GetOutputLines(string name);
        //unused：调用方均传false，不起作用；useRealTime：是否含实时数据
        IndexResultSet GetIdxResult(StockInfo stock, IComplieUnit unit, List<float> paras, StockBonusType bonusType, DATA_TYPE type, long beginDate, long endDate, bool unused, bool useRealTime);
        IndexResultSet GetIdxResult(StockInfo stock, string indexName, List<float> paras, StockBonusType bonusType, DATA_TYPE type, long beginDate, long endDate, bool useRealTime);
        IndexResultSet GetIdxResult(StockInfo stock, IComplieUnit unit, List<float> paras, StockBonusType bonusType, DATA_TYPE type, bool unused, bool useRealTime);
    }

    public static class IAccessCoreFactory
    {
        /// <summary>
        /// Created once when the class is first used; every caller shares this instance and its
        /// static registry.
        /// </summary>
        private static IAccessCore instance = new AccessCore();

        public static IAccessCore GetInstance()
        {
            return instance;
        }
    }

    internal class AccessCore : IAccessCore
    {
        //已登记的指标
        internal static Dictionary<string, ComplieUnit> Indexes = new Dictionary<string, ComplieUnit>();

        public void AddIndex(string name, IComplieUnit unit, out string err)
        {
            // The cast requires a ComplieUnit, and any other IComplieUnit throws
            // InvalidCastException. Adding an existing name replaces the earlier unit, and err is
            // always empty.
            lock (Indexes) Indexes[name] = (ComplieUnit)unit;
            err = "";
        }

        public void DeleteIndex(string name)
        {
            lock (Indexes) Indexes.Remove(name);
        }

        public List<OutputLines> GetOutputLines(string name)
        {
            ComplieUnit u = Find(name);
            // Returns the unit's template list, whose values are null. Computed values appear only
            // in IndexResultSet.Lines.
            return u == null ? null : u.OutputList;
        }

        internal static ComplieUnit Find(string name)
        {
            ComplieUnit u;
            // Locking the dictionary itself shares one lock with AddIndex and DeleteIndex. A
            // missing name leaves u null.
            lock (Indexes) Indexes.TryGetValue(name, out u);
            return u;
        }

        public IndexResultSet GetIdxResult(StockInfo stock, IComplieUnit unit, List<float> paras, StockBonusType bonusType, DATA_TYPE type, long beginDate, long endDate, bool unused, bool useRealTime)
        {
            return Compute(stock, (ComplieUnit)unit, paras, bonusType, type, beginDate, endDate, useRealTime);
        }

        public IndexResultSet GetIdxResult(StockInfo stock, string indexName, List<float> paras, StockBonusType bonusType, DATA_TYPE type, long beginDate, long endDate, bool useRealTime)
        {
            ComplieUnit u = Find(indexName);
            if (u == null) return null;
            return Compute(stock, u, paras, bonusType, type, beginDate, endDate, useRealTime);
        }

        public IndexResultSet GetIdxResult(StockInfo stock, IComplieUnit unit, List<float> paras, StockBonusType bonusType, DATA_TYPE type, bool unused, bool useRealTime)
        {
            return Compute(stock, (ComplieUnit)unit, paras, bonusType, type, 0, 0, useRealTime);
        }

        internal static IndexResultSet Compute(StockInfo stock, ComplieUnit unit, List<float> paras, StockBonusType bonusType, DATA_TYPE type, long beginDate, long endDate, bool useRealTime)
        {
            Context c = new Context(stock, bonusType, type, beginDate, endDate, useRealTime);
            //参数：默认值，依次被paras覆盖
            c.Paras = new float[unit.ParasList.Count];
            for (int i = 0; i < c.Paras.Length; i++)
            {
                c.Paras[i] = (paras != null && i < paras.Count) ? paras[i] : unit.ParasList[i].DefaultValue;
            }
            IndexResultSet r = new IndexResultSet();
            // k advances only on output statements. Parse adds one template per output statement
            // in the same order, so the k-th output takes the k-th template's name and style.
            int k = 0;
            foreach (Statement s in unit.Statements)
            {
                Series v = Evaluator.Eval(s.Expr, c);
                // Named results are stored before the output check, so both NAME: and NAME:= are
                // visible to later statements.
                if (s.Name != null) c.Vars[s.Name] = v;
                if (!s.IsOutput) continue;
                OutputLines t = unit.OutputList[k++];
                // A scalar result, such as a formula that is only a number, becomes a one-element
                // VALUE line.
                r.Lines.Add(new OutputLines(t.Name, t.LineStyle, v.IsArray ? Value_Type.ARRAY : Value_Type.VALUE, v.V));
            }
            r.PaintingElements.AddRange(unit.PaintingElements);
            // The close series comes from the same Context, so it is aligned with c.Dates. It is
            // added after the unit's own elements.
            r.PaintingElements.Add(new KLINEElement(c.Data("close"), int.MaxValue));
            return r;
        }
    }
}
