/*
 * Hands out one instance of each manager type, created on first request and cached under a string
 * key. It also exposes the indexes held in the shared RegisterTable.RegisterIndexTable. Every
 * Get...Manager call goes through Build, so repeated calls on the same CoreManagement return the
 * same manager object.
 */
using System.Collections.Generic;
using System.Collections;
using BRITEZA.IndexCenterCore.Common;
using BRITEZA.IDataProvision;

namespace BRITEZA.CoreManagement
{
    sealed class CoreManagement : IManagement
    {
        /// <summary>
        /// Manager instances keyed by name; entries are only added, on first request, and are never
        /// removed.
        /// </summary>
        Dictionary<string, object> factory;

        public CoreManagement()
        {
            factory = new Dictionary<string, object>();
        }

        public ISimpleIndexManager GetSimpleIndexManager()
        {
            return Build<SimpleIndexManager>("SimpleIndexManager");
        }

        public ICustomIndexManager GetCustomIndexManager()
        {
            return Build<CustomIndexManager>("CustomIndexManager");
        }
        public IHorizontalIndexManager GetHorizontalIndexManager()
        {
            return Build<HorizontalIndexManager>("HorizontalIndex");
        }

        public IGroupManager GetGroupManager()
        {
            return Build<GroupManager>("GroupManager");
        }

        /// <summary>
        /// On a miss, constructs T with its parameterless constructor and stores it. The cast on
        /// return needs each key to stay paired with a single T.
        /// </summary>
        private T Build<T>(string key) where T : new()
        {
            object val;
            if (!factory.TryGetValue(key, out val))
            {
                val = new T();
                factory.Add(key, val);
            }
            return (T)val;
        }
        public IStrategyManager GetStrategyManager()
        {
            return Build<StrategyManager>("Strategy");
        }

        public IList<IIndex> IndexBriefInfoList
        {
            get
            {
                // Copies the registry values into a new list, so callers may change the list
                // without altering the registry; the index objects themselves are shared.
                IList<IIndex> list = new List<IIndex>();
                foreach (IIndex index in RegisterTable.RegisterIndexTable.Values)
                {
                    list.Add(index);
                }

                return list;
            }
        }

        public IIndex GetIndex(string name)
        {
            if (RegisterTable.RegisterIndexTable.ContainsKey(name))
                return RegisterTable.RegisterIndexTable[name];
            return null;
        }
    }
}
