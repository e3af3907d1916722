/*
 * Holds the process-wide data provider. Assigning it also hands the same provider to Signal, which
 * keeps the two static references in step.
 */
using BRITEZA.IDataProvision;
using BRITEZA.IndexCenterCore;

namespace BRITEZA.CoreManagement
{
    public class CommonDataSource
    {
        private static IDataProvider dataSource;
        public static IDataProvider DataSource
        {
            get { return dataSource; }
            set 
            { 
                dataSource = value;
                Signal.StaticDataSource = dataSource;
            }
        }
    }
}
