/*
 * Declares the contracts through which a host main window and its child windows for real-time data
 * display talk to each other. The host implements IKJAMessageInfoForToolAndChild: it raises the
 * tool event with a target form name, keeps child forms that expose a name, a related sensor code
 * and an active flag, and passes data collections on. enuBaseTool lists the toolbar commands, and
 * KJAColObj tags what a passed collection holds.
 */
using System.Collections;

namespace IXVOTEC.MSRP.KJAClientCommon
{
    /// <summary>
    /// 主窗体工具栏向子窗体发送功能（strFormName：目标窗体名）
    /// </summary>
    public delegate void KJAMainFormSendToolMessageHandler(enuBaseTool ToolType, string strFormName);

    /// <summary>
    /// 主窗体与子窗体的通讯（由宿主程序实现）
    /// </summary>
    public interface IKJAMessageInfoForToolAndChild
    {
        event KJAMainFormSendToolMessageHandler m_KJAMainFormToolSendEvent;

        void FunAddForm(IKJAChildFormInfo pChildForm);

        void FunSetFormActive(string strSensorCode);

        void FunReMoveForm(string strFormName);

        /// <summary>
        /// ObjType tells how to read SensorValueCol; for SensorHistoryData its keys are record
        /// times and its values are data values.
        /// </summary>
        void SendDataValue(SortedList SensorValueCol, KJAColObj ObjType, string strFrmName, string strSensorCode);
    }

    /// <summary>
    /// 主窗体所管理的子窗体
    /// </summary>
    public interface IKJAChildFormInfo
    {
        string ProGetThisFormName { get; set; }

        string ProRelationSensorCode { get; set; }

        bool ProIsFormActive { get; set; }
    }

    /// <summary>
    /// 工具栏控制器所操作的实时数据显示窗体
    /// </summary>
    public interface IKJARealDataDispForm
    {
        string ProGetThisFormName { get; set; }

        bool FunReomotingRelaseConn();

        bool FunReConnectRemoting();

        void FunChangeTemplateMessage(float Distance);

        /// <summary>
        /// Takes the same parameters, in the same order, as SendDataValue on the host interface.
        /// </summary>
        void FunSendMessage(SortedList SensorValueCol, KJAColObj ObjType, string strFrmName, string strSensorCode);
    }

    /// <summary>
    /// 子窗体的工具栏控制器
    /// </summary>
    public interface IKJAChildFormToolControl
    {
        void FunSetBaseTool(enuBaseTool ToolType);
    }

    /// <summary>
    /// 主工具栏的功能
    /// </summary>
    public enum enuBaseTool
    {
        /// <summary>
        /// 停止接收实时数据
        /// </summary>
        ReceiveStop,
        /// <summary>
        /// 恢复接收实时数据
        /// </summary>
        ReceiveResume,
        /// <summary>
        /// Y轴最大值减半
        /// </summary>
        YMaxHalve,
        /// <summary>
        /// Y轴最大值加倍
        /// </summary>
        YMaxDouble,
        /// <summary>
        /// 点击图像查询该时刻前后一个X刻度内的历史数据
        /// </summary>
        DataQuery
    }

    /// <summary>
    /// 发送给主窗体的数据集合的内容
    /// </summary>
    public enum KJAColObj
    {
        /// <summary>
        /// 历史数据：Key 记录时间，Value 数据值
        /// </summary>
        SensorHistoryData
    }
}
