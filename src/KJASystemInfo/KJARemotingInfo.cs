/*
 * Reads the remoting object name, server port and client port for a mine and group from the
 * database. Only the mine and group codes are taken from the connection info; the query runs
 * through the static helper.
 */
using System;
using System.Data;

namespace IXVOTEC.MSRP.KJASystemInfo
{
    /// <summary>
    /// 实时数据服务器的 Remoting 参数：对象名、服务器端口、客户端监听端口（表 KJARemoting）
    /// </summary>
    public class KJARemotingInfo
    {
        public KJARemotingInfo(KJAToMSRPSdeDBConnectInfo pConnectInfo)
        {
            // Only the first matching row is used. With no row, Rows[0] throws, and a non-numeric
            // port makes Convert.ToInt32 throw.
            DataRow _Row = KJAToMSRPSdeDBConnectInfo.FunGetDataTable(
                "SELECT ObjectName, ServerPort, ClientPort FROM KJARemoting WHERE MineCode = @p0 AND GroupCode = @p1",
                pConnectInfo.ProMineCode, pConnectInfo.ProGroupCode).Rows[0];
            ProRemotingObjName = _Row["ObjectName"].ToString();
            ProRemotingServerPort = Convert.ToInt32(_Row["ServerPort"]);
            ProRemotingClientPort = Convert.ToInt32(_Row["ClientPort"]);
        }

        public string ProRemotingObjName { get; private set; }

        public int ProRemotingServerPort { get; private set; }

        public int ProRemotingClientPort { get; private set; }
    }
}
