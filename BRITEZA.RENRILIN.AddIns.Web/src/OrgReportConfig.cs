using System.Configuration;

namespace BRITEZA.RENRILIN.AddIns
{
    /// <summary>
    /// 机构内参的设置，在程序的 .config 的 appSettings 里
    /// </summary>
    public class OrgReportConfig
    {
        /// <summary>
        /// 大行情文件的下载地址，后面接文件名
        /// </summary>
        public static string DHQUrl
        {
            get { return ConfigurationManager.AppSettings["DHQUrl"]; }
        }
    }
}
