using BRITEZA.IDataProvision;

namespace BRITEZA.CoreManagement
{
    public class IManagementFactory
    {
        private static IManagement management = null;

        /// <summary>
        /// the instance of the main interface
        /// </summary>
        /// <returns></returns>
        public static IManagement GetInstance()
        {
            // The instance is created on the first call, and later calls return the same one.
            if (management == null)
            {
                management = new CoreManagement();
            }
            return management;
        }

        /// <summary>
        /// data provider interface
        /// </summary>
        public static IDataProvider DataSource
        {
            // Write-only. It goes through CommonDataSource so that Signal.StaticDataSource is
            // updated as well.
            set { CommonDataSource.DataSource = value; }
        }
    }
}
