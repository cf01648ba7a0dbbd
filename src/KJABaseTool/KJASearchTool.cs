/*
 * Reads one sensor's stored readings for a mine and group between two times, oldest first. BETWEEN
 * includes both ends. The maximum time comes before the minimum in the parameter list, but it is
 * bound to @p4. An empty range or an unknown sensor gives an empty table.
 */
using System;
using System.Data;
using IXVOTEC.MSRP.KJASystemInfo;

namespace IXVOTEC.MSRP.KJABaseTool
{
    public class KJASearchTool
    {
        /// <summary>
        /// 传感器在 [pMinTime, pMaxTime] 内的历史数据（RecTime、DataValue），按时间先后
        /// </summary>
        public static DataTable FunGetSensorDataVlue(string strSensorCode, string strMineCode, string strGroupCode, DateTime pMaxTime, DateTime pMinTime)
        {
            return KJAToMSRPSdeDBConnectInfo.FunGetDataTable(
                "SELECT RecTime, DataValue FROM KJSensorData WHERE SensorCode = @p0 AND MineCode = @p1 AND GroupCode = @p2 AND RecTime BETWEEN @p3 AND @p4 ORDER BY RecTime",
                strSensorCode, strMineCode, strGroupCode, pMinTime, pMaxTime);
        }
    }
}
