using System.Configuration;

namespace IXVOTEC.MSRP.KJASystemInfo
{
    /// <summary>
    /// 客户端连接配置，取自宿主程序 App.config 的 appSettings
    /// </summary>
    public class MSRPKJAConnInfo
    {
        /// <summary>
        /// 实时数据服务器名（appSettings: KJAServerName）
        /// </summary>
        public static string ProKJAServerName
        {
            get { return ConfigurationManager.AppSettings["KJAServerName"] ?? ""; }
        }

        /// <summary>
        /// 数据库连接串（appSettings: KJAConnectionString）
        /// </summary>
        public static string ProConnectionString
        {
            get { return ConfigurationManager.AppSettings["KJAConnectionString"]; }
        }
    }
}
