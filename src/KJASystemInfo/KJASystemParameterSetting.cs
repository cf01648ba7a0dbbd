/*
 * Holds the current mine and group codes, set once in the constructor and read-only after.
 */
namespace IXVOTEC.MSRP.KJASystemInfo
{
    /// <summary>
    /// 系统参数：当前煤矿、分组
    /// </summary>
    public class KJASystemParameterSetting
    {
        public KJASystemParameterSetting(string strMineCode, string strGroupCode)
        {
            GetKJAMineCode = strMineCode;
            GetKJAGroupCode = strGroupCode;
        }

        public string GetKJAMineCode { get; private set; }

        public string GetKJAGroupCode { get; private set; }
    }
}
