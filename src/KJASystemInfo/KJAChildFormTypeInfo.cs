/*
 * Names child windows by type and sensor code: KJFormData with M01S001 gives KJFormData_M01S001,
 * with the enum value's name as prefix.
 */
namespace IXVOTEC.MSRP.KJASystemInfo
{
    /// <summary>
    /// 子窗体类型
    /// </summary>
    public enum enuKJAFormType
    {
        /// <summary>
        /// 实时数据显示窗体
        /// </summary>
        KJFormData
    }

    public class KJAChildFormTypeInfo
    {
        /// <summary>
        /// 子窗体全名：类型_传感器编号
        /// </summary>
        public static string FunGetChildFormFullNameByType(enuKJAFormType pFormType, string strSensorCode)
        {
            return pFormType + "_" + strSensorCode;
        }
    }
}
