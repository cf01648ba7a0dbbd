/*
 * Two helpers: the database server's local time, read as the single value of a one-row query, and
 * the whole seconds between two times.
 */
using System;
using IXVOTEC.MSRP.KJASystemInfo;

namespace IXVOTEC.MSRP.KJACommon
{
    public class KJACommonFunDefine
    {
        /// <summary>
        /// 数据库服务器的当前（本地）时间
        /// </summary>
        public static DateTime FunGetServerCurrentDate()
        {
            return Convert.ToDateTime(KJAToMSRPSdeDBConnectInfo.FunGetDataTable("SELECT LOCALTIMESTAMP").Rows[0][0]);
        }

        /// <summary>
        /// 两个时间的间隔（秒）
        /// </summary>
        public static int FunCaculateTimeInterveInSpacing(DateTime dtFrom, DateTime dtTo)
        {
            // The cast truncates toward zero, so 2.9 s gives 2 and -2.9 s gives -2; a dtTo earlier
            // than dtFrom gives a negative result.
            return (int)(dtTo - dtFrom).TotalSeconds;
        }
    }
}
