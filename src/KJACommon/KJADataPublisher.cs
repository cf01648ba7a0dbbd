/*
 * Defines how real-time readings travel from a server to clients over .NET Remoting. The server's
 * published object raises a broadcast event carrying a table of sensor code to KJSensorValueInfo.
 * Each client subscribes through a KJAWaperClass instance, a MarshalByRefObject the server can
 * call back. Its FunReleaseKJAData hands the table on to handlers in the client process.
 */
using System;
using System.Collections;

namespace IXVOTEC.MSRP.KJACommon
{
    /// <summary>
    /// 实时数据广播：Key 传感器编号，Value KJSensorValueInfo
    /// </summary>
    public delegate void BroadCastEventHandler(Hashtable SensorValueCol);

    /// <summary>
    /// 实时数据服务器发布的远程对象
    /// </summary>
    public interface IKJADataPublisher
    {
        event BroadCastEventHandler On_KJARealDataReleasetEvent;
    }

    /// <summary>
    /// 客户端的远程事件包装：服务器回调 FunReleaseKJAData，再转发给本地订阅者
    /// </summary>
    public class KJAWaperClass : MarshalByRefObject
    {
        public event BroadCastEventHandler On_KJASensorValueDataReceived;

        public void FunReleaseKJAData(Hashtable SensorValueCol)
        {
            // Reads the event into a local first, so a handler removed on another thread between
            // the null check and the call cannot cause a call on null.
            BroadCastEventHandler _Handler = On_KJASensorValueDataReceived;
            if (_Handler != null)
            {
                _Handler(SensorValueCol);
            }
        }

        /// <summary>
        /// 不过期，客户端运行期间一直可被服务器回调
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// 传感器的一个实时值
    /// </summary>
    [Serializable]
    public class KJSensorValueInfo
    {
        public DateTime RecTimeValue { get; set; }

        public float RealDataValue { get; set; }

        /// <summary>
        /// 状态：实时值传送等；null 为断线
        /// </summary>
        public string ProOperValue { get; set; }

        public bool ProHasWidthRatio { get; set; }

        public float ProPeakRatio { get; set; }

        public float ProWidthRatio { get; set; }

        public bool ProHasKV { get; set; }

        public float ProKV { get; set; }
    }
}
