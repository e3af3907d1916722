/*
 * Keeps the formula indexes in a name-keyed table that is loaded from and saved to fml.dat in the
 * application base directory, and keeps RegisterTable and the access core in step with that table.
 * InitIndexes loads the table and compiles each entry into the access core. ComplieIndex parses
 * formula text and, when asked, adds the result to all three places under a lock. DeleteIndexInfo
 * removes a name from all three and then saves. Result queries go to the access core and are
 * adjusted with the display settings of the matching IndexInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BRITEZA.IndexCenterCore.Common;
using BRITEZA.IndexCenterCore;
namespace BRITEZA.CoreManagement
{
    sealed class SimpleIndexManager : ISimpleIndexManager
    {
        /// <summary>
        /// ContainIndexName checks RegisterTable instead of this table, so the two sets of names
        /// can differ.
        /// </summary>
        private Dictionary<string, IndexInfo> index_table;
        private string sysdir;
        public SimpleIndexManager()
        {
            index_table = new Dictionary<string, IndexInfo>();
            sysdir = System.AppDomain.CurrentDomain.BaseDirectory;
        }
        /// <summary>
        /// A missing or unreadable file gives a null result and therefore an empty table. Names
        /// already in RegisterTable are not compiled or registered again, but they stay in
        /// index_table.
        /// </summary>
        public void InitIndexes()
        {
            string path = sysdir+"fml.dat";
            index_table.Clear();
            index_table = Utility.DeserializeObject<Dictionary<string, IndexInfo>>(path);
            if (index_table == null)
            {
                index_table=new Dictionary<string,IndexInfo>();
            }
            try
            {
                // Invoke-string checking is switched off while stored formulas compile, and
                // switched back on both after the loop and in the catch. An exception stops the
                // loop, so later entries are not compiled.
                Signal.CheckInvokeString = false;

                foreach (IndexInfo info in index_table.Values)
                {
                    if (RegisterTable.RegisterIndexTable.ContainsKey(info.Name)) continue;
                    this.initIndex(info);
                    RegisterTable.RegisterIndexTable.Add(info.Name,info);
                }
                Signal.CheckInvokeString = true;
            }
            catch
            {
                Signal.CheckInvokeString = true;
            }


        }
        /// <summary>
        /// Returns an empty string on success and a message otherwise. The message is either the
        /// first parser error, with its line number as a prefix, or a fixed text when the formula
        /// has neither outputs nor painting elements. On success, ParasList is replaced by the
        /// parser's own parameter list, which also carries Step.
        /// </summary>
        public string ComplieIndex(IndexInfo info, bool addIntoList)
        {
           
            StringReader sr= new StringReader(info.Content);
            IParser parser = ParserFactory.CreateParser(SupportedLanguage.FML, sr);
            List<Paras_Def> pl = info.ParasList;
            // The stored parameters seed the parser with their default value and range; Step is
            // not passed here.
            for (int i = 0; i < pl.Count; i++)
            {
                parser.AddParameter(pl[i].ParasName, pl[i].DefaultValue, pl[i].MinValue, pl[i].MaxValue);
            }
            parser.Parse();
            if (parser.Errors.count == 0)
            {
                if (parser.ComplieUnit.OutputList.Count == 0 && parser.ComplieUnit.PaintingElements.Count == 0) 
                {
                    return "编辑的指标必须具有输出";
                }
                List<Parameters> paralist = parser.ComplieUnit.ParasList;
                //将参数保存
                List<Paras_Def> list = new List<Paras_Def>();
                for(int i=0;i<paralist.Count;i++)
                {
                    Parameters p=paralist[i];
                    Paras_Def pd = new Paras_Def();
                    pd.ParasName = p.Name;
                    pd.MinValue = p.MinValue;
                    pd.MaxValue = p.MaxValue;
                    pd.Step = p.Step;
                    pd.DefaultValue = p.DefaultValue;
                    list.Add(pd);
                }
                info.ParasList = list;

                // Dictionary.Add throws when the name already exists in either table, so the name
                // must be new.
                if (addIntoList)
                {
                    lock (this)
                    {
                        index_table.Add(info.Name, info);
                        RegisterTable.RegisterIndexTable.Add(info.Name, info);
                        IAccessCore accessCore = IAccessCoreFactory.GetInstance();
                        string err;
                        accessCore.AddIndex(info.Name, parser.ComplieUnit, out err);
                    }
                }
                return "";
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("行");
                sb.Append(parser.Errors.ErrorList[0].Line.ToString() + ": ");
                sb.Append(parser.Errors.ErrorList[0].ErrorMessage);
                return sb.ToString();
            }
        }
        /// <summary>
        /// Seeds and parses parameters the same way as ComplieIndex, but hands the compile unit
        /// straight to the access core. ParasList and both tables are left as they are.
        /// </summary>
        private void initIndex(IndexInfo info)
        {
            StringReader sr = new StringReader(info.Content);
            IParser parser = ParserFactory.CreateParser(SupportedLanguage.FML, sr);
            List<Paras_Def> pl = info.ParasList;
            for(int i=0;i<pl.Count;i++)
            {
                parser.AddParameter(pl[i].ParasName, pl[i].DefaultValue, pl[i].MinValue, pl[i].MaxValue);
            }
            parser.Parse();
           
            IAccessCore accessCore = IAccessCoreFactory.GetInstance();
            string err;
            accessCore.AddIndex(info.Name, parser.ComplieUnit, out err);
           
        }
        
        /// <summary>
        /// Writes the whole table through Utility.SerializeObject, which keeps the previous file as
        /// a backup until the new write completes.
        /// </summary>
        public bool SaveIndexes()
        {
            string path = sysdir + "\\fml.dat";
            if (Utility.SerializeObject(path, index_table)) return true;
            return false;
        }
        /// <summary>
        /// Asks the access core for the result with no bonus adjustment. When the name is in this
        /// table and a result came back, the stored display settings are applied. Axises and
        /// ForbidenType replace the result's values only when they are non-empty.
        /// </summary>
        public IndexResultSet GetResultsByName(StockInfo s, string name, List<float> parasList, DATA_TYPE type, long beginDate, long endDate)
        {

                IAccessCore accessCore = IAccessCoreFactory.GetInstance();
                IndexResultSet ret = accessCore.GetIdxResult(s, name, parasList, StockBonusType.None, type,beginDate,endDate,true);

                if (index_table.ContainsKey(name) && ret != null)
                {
                    IndexInfo info = index_table[name];                    
                    // A single line with LineNull style is enough to pin the result's minimum to
                    // zero.
                    foreach (OutputLines line in ret.Lines)
                    {
                        if (line.LineStyle == LineStyle.LineNull)
                        {
                            ret.MinValue = 0.0f;
                            break;
                        }
                    }
                    ret.MainImage = info.MainImage;
                    ret.MainImageAddIn = info.MainImageAddIn;
                    ret.NoAxis = info.NoCoordinateLine;
                    if (info.Axises != null && info.Axises.Count > 0) ret.Axises = info.Axises;
                    if (info.ForbidenType != null && info.ForbidenType.Count > 0) ret.ForbiddenDataTypes = info.ForbidenType;

                    //根据图像描述,判断是否需要移除最后一个添加的无效收盘价
                    List<IPaintingElement> list = ret.PaintingElements;
                    // ele is null when the last painting element is not a KLINEElement. A tag of
                    // int.MaxValue marks this trailing element. An index that is not a main image
                    // but is added onto it drops the element; any other index keeps it with the
                    // tag reset to 0.
                    KLINEElement ele = list[list.Count-1] as KLINEElement;
                    if (!info.MainImage && info.MainImageAddIn)
                    {
                        if (list[list.Count - 1].ElementType == PaintingElementType.KLINEELEMENT &&
                            ele.Tag == int.MaxValue)
                        {
                            list.RemoveAt(list.Count - 1);
                        }
                    }
                    else
                    {
                        if (ele != null && ele.Tag == int.MaxValue) ele.Tag = 0;
                    }
                }

                return ret;
            
        }
        /// <summary>
        /// Removes the name from the access core and from RegisterTable even when it is not in
        /// index_table, then saves the table.
        /// </summary>
        public void DeleteIndexInfo(string name)
        {
            lock (this)
            {
                if (index_table.ContainsKey(name))
                {
                    index_table.Remove(name);
                }
                IAccessCore accessCore = IAccessCoreFactory.GetInstance();
                accessCore.DeleteIndex(name);
                RegisterTable.RegisterIndexTable.Remove(name);
                SaveIndexes();
            }
        }
        public List<string> GetAllIndex()
        {
            List<string> ret = new List<string>();
            foreach (string name in index_table.Keys)
            {
                ret.Add(name);
            }
            return ret;
        }

        /// <summary>
        /// A null match gives null rather than an empty list. Otherwise match is applied to each
        /// IndexInfo in the table.
        /// </summary>
        public List<string> GetMatchIndex(Match match)
        {
            if (match == null) return null;
            List<string> ret = new List<string>();
            foreach (string name in index_table.Keys)
            {
                if (match(index_table[name])) ret.Add(name);
            }
            return ret;
        }
        public IndexInfo GetIndexInfo(string name)
        {
            if (name == null) return null;
            return index_table.ContainsKey(name)?index_table[name] : null;
        }
        /// <summary>
        /// Checks RegisterTable, not index_table, so names registered outside this manager also
        /// count.
        /// </summary>
        public bool ContainIndexName(string name)
        {
            if (name == null) return false;
            return RegisterTable.RegisterIndexTable.ContainsKey(name);
        }

        public List<OutputLines> GetIndexOutputLine(string name)
        {
            IAccessCore accessCore = IAccessCoreFactory.GetInstance();
            return accessCore.GetOutputLines(name);
        }
        public void SetCurrentCursorPosX(int pos)
        {
            Signal.CurrentCursorPosX = pos;
        }
        public void SetCurrentVisionHighPrice(float price)
        {
            Signal.CurrentVisionHigh = price;
        }
        public void SetCurrentVisionLowPrice(float price)
        {
            Signal.CurrentVisionLow = price;
        }
        public void SetCurrentCursorPosY(float posy)
        {
            Signal.CurrentCursorPosY = posy;
        }
        public bool IsSystemIndex(string name)
        {
            if (name == null) return false;
            if (!index_table.ContainsKey(name)) return false;
            return index_table[name].SystemIndex;
        }
    }
}
