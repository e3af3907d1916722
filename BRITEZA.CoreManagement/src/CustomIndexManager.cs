/*
 * Manages user-defined indexes in a name-keyed table that is loaded from and saved to a serialized
 * file in the application base directory. Each entry is mirrored into two shared stores,
 * RegisterTable.RegisterIndexTable and OtherIndexDataSource. InitCustomIndexes fills all three
 * stores from the file, and AddCustomIndex and DeleteCustomIndex keep them in step. Name clashes
 * are checked against the shared registry, so a custom index cannot take a name already registered
 * from another source.
 */
using System;
using System.Collections.Generic;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 自定义指标管理类
    /// </summary>
    sealed class CustomIndexManager : ICustomIndexManager
    {
        /// <summary>
        /// Custom indexes by name; the same names are registered in the shared registry and in
        /// OtherIndexDataSource.
        /// </summary>
        Dictionary<String, CustomIndex> customIndexTable;
        /// <summary>
        /// Application base directory, used as the folder for the saved file.
        /// </summary>
        string sysdir;
        public CustomIndexManager()
        {
            customIndexTable = new Dictionary<string, CustomIndex>();
            sysdir = AppDomain.CurrentDomain.BaseDirectory;    
        }

        public void InitCustomIndexes()
        {
            string file = sysdir + "customfml.dat";
            customIndexTable.Clear();
            // Replaces the table with the file contents; if that yields null, an empty table is
            // used, so the loops below run zero times.
            customIndexTable = Utility.DeserializeObject<Dictionary<String,CustomIndex>>(file);
            if (customIndexTable == null)
            {
                customIndexTable = new Dictionary<String, CustomIndex>();
            }
            foreach (CustomIndex index in customIndexTable.Values)
            {
                // Names already registered are skipped, so the existing registry entry wins and a
                // repeated Init does not fail on a duplicate key.
                if(!RegisterTable.RegisterIndexTable.ContainsKey(index.Name))
                RegisterTable.RegisterIndexTable.Add(index.Name, index);
            }

            foreach (KeyValuePair<String, CustomIndex> kvPair in customIndexTable)
            {
                // Data and value info are added only for keys the data source lacks, again keeping
                // the first entry.
                if(!BRITEZA.IndexCenterCore.OtherIndexDataSource.ContainKey(kvPair.Key))
                {
                    BRITEZA.IndexCenterCore.OtherIndexDataSource.AddIndexData(kvPair.Key, kvPair.Value.DataArray);
                    BRITEZA.IndexCenterCore.OtherIndexDataSource.AddAdditionalInfo(kvPair.Key,
                        new BRITEZA.IndexCenterCore.CustomIndexValueInfo(kvPair.Value.DefaultValue, kvPair.Value.IndexValueType));
                }
            }
        }

        public bool AddCustomIndex(CustomIndex index, out string err)
        {
            BRITEZA.IndexCenterCore.IAccessCore accessCore = BRITEZA.IndexCenterCore.IAccessCoreFactory.GetInstance();
            String name = index.Name;
            // Rejects a name used by any registered index, not only by custom ones, and reports
            // the reason through err.
            if (RegisterTable.RegisterIndexTable.ContainsKey(name))
            {
                err = "同名指标已经存在";
                return false;
            }
            // Changes only the in-memory stores; SaveCustomIndexes must be called to persist the
            // new entry.
            customIndexTable.Add(name, index);
            RegisterTable.RegisterIndexTable.Add(index.Name, index);
            BRITEZA.IndexCenterCore.OtherIndexDataSource.AddIndexData(index.Name, index.DataArray);
            BRITEZA.IndexCenterCore.OtherIndexDataSource.AddAdditionalInfo(index.Name,
                new BRITEZA.IndexCenterCore.CustomIndexValueInfo(index.DefaultValue, index.IndexValueType));

            err = "";
            return true;
        }

        public List<string> GetAllCustomIndexesName()
        {
            List<String> list = new List<string>();
            foreach (KeyValuePair<string, CustomIndex> kvPair in customIndexTable)
            {
                list.Add(kvPair.Key);
            }
            return list;
        }

        public bool SaveCustomIndexes()
        {
            string file = sysdir + "\\customfml.dat";
            if(Utility.SerializeObject(file,customIndexTable))
                return true;
            return false;
        }

        public void DeleteCustomIndex(string name)
        {
            // A null name returns before any lookup or save.
            if (name == null) return;
            if (customIndexTable.ContainsKey(name))
            {
                customIndexTable.Remove(name);
                // Also removed from the shared stores, so other lookups stop seeing it.
                RegisterTable.RegisterIndexTable.Remove(name);
                BRITEZA.IndexCenterCore.OtherIndexDataSource.DeleteIndex(name);
                BRITEZA.IndexCenterCore.OtherIndexDataSource.DeleteAdditionalIndexInfo(name);
            }
            // Runs on every non-null call, whether or not an index was removed.
            SaveCustomIndexes();
        }

        public CustomIndex GetCustomIndex(string name)
        {
            if(customIndexTable.ContainsKey(name))
            {
                return customIndexTable[name];
            }
            return null;
        }

        public bool ContainIndexName(string name)
        {
            // Checks the shared registry, so this is true for names from any source, while
            // GetCustomIndex only finds custom entries.
            return RegisterTable.RegisterIndexTable.ContainsKey(name);
        }

        public bool IsSystemIndex(string name)
        {
            // False for null or unknown names; only custom entries are consulted.
            if (name == null) return false;
            if(!customIndexTable.ContainsKey(name)) return false;
            return customIndexTable[name].SystemIndex;
        }
    }
}
