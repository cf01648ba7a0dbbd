/*
 * Reads the sensor definitions (code and address) of one sensor type for a mine and group, ordered
 * by code. The enum value's name is bound as the stored type text.
 */
using System.Data;
using IXVOTEC.MSRP.KJASystemInfo;

namespace IXVOTEC.MSRP.KJAClientCommon
{
    /// <summary>
    /// 传感器类型
    /// </summary>
    public enum EnumSensorType
    {
        /// <summary>
        /// The only type; its name, KJcG, is the text matched against SensorType in the query.
        /// </summary>
        KJcG
    }

    public class KJAClientCommonFunDefine
    {
        /// <summary>
        /// 某煤矿、分组某类型的传感器定义（SensorCode、Address）
        /// </summary>
        public static DataTable FunGetSensorDefineTable(EnumSensorType pSensorType, string strMineCode, string strGroupCode)
        {
            return KJAToMSRPSdeDBConnectInfo.FunGetDataTable(
                "SELECT SensorCode, Address FROM KJSensorDefine WHERE SensorType = @p0 AND MineCode = @p1 AND GroupCode = @p2 ORDER BY SensorCode",
                pSensorType.ToString(), strMineCode, strGroupCode);
        }
    }
}
