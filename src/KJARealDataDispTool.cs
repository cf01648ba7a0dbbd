/*
 * Sets up the shared configuration and the remoting client that feed the live data forms. The
 * constructor publishes system settings, remoting settings and the sensor definition table into
 * `KJARealDataDispPubParameter`. The forms read those values, so the constructor must run first.
 * `FunRegClient` opens a TCP channel and gets the publisher proxy. It then chains the publisher's
 * event to the static `m_Warper`, whose own event each form subscribes to. `FunNewDispFrm` creates
 * forms only after that registration has succeeded.
 */
using System;
using System.Windows.Forms;
using IXVOTEC.MSRP.KJASystemInfo;
using IXVOTEC.MSRP.KJAClientCommon;
using IXVOTEC.MSRP.KJACommon;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

namespace IXVOTEC.MSRP.KJADataReceive
{
    /// <summary>
    /// 监测监控通用工具集
    /// </summary>
  public  class KJARealDataDispTool
    {
        private string m_strGroupCode;
        private string m_strMineCode;
      /// <summary>
        /// 构造函数1
      /// </summary>
      /// <param name="strMineCode"></param>
      /// <param name="strGroupCode"></param>
        public KJARealDataDispTool(string strMineCode, string strGroupCode)
        {
            m_strMineCode = strMineCode;
            m_strGroupCode = strGroupCode;

            //初始化系统配置文件
            KJASystemParameterSetting pKJASystemParameterSetting = new KJASystemParameterSetting(strMineCode, strGroupCode);
            KJAToMSRPSdeDBConnectInfo _KJAToMSRPConnInfo = new KJAToMSRPSdeDBConnectInfo(m_strMineCode, m_strGroupCode);
            KJARemotingInfo _RemotingInfo = new KJARemotingInfo(_KJAToMSRPConnInfo);
            KJARealDataDispPubParameter.ProRemotingInfo = _RemotingInfo;//发布配置通讯参数
            KJARealDataDispPubParameter.ProSysInfo = pKJASystemParameterSetting;
            //获得传感器信息
            KJARealDataDispPubParameter.ProSensorDefineTable = KJAClientCommonFunDefine.FunGetSensorDefineTable(EnumSensorType.KJcG, strMineCode, strGroupCode); 
        }
      /// <summary>
        /// 构造函数2
        /// </summary>
        /// <param name="strMineCode"></param>
        /// <param name="strGroupCode"></param>
        /// <param name="strSensorCode"></param>
        public KJARealDataDispTool(string strMineCode, string strGroupCode, string strSensorCode)
            : this(strMineCode, strGroupCode)
        {
             
        }
        /// <summary>
        /// 通用显示函数 KJFormData 连接窗体
        /// </summary>
        /// <param name="strSensorCode">连接窗体的编号</param>
        /// <param name="pParentForm">父窗体名称</param>
        /// <param name="pMessageInfo">通讯类</param>
        public Form FunNewDispFrm(string strSensorCode, Form pParentForm, IKJAMessageInfoForToolAndChild pMessageInfo)
        {
            Form pFrm = null;
            // Without a registered receiver no form is created, and callers get null.
            if (m_Warper != null)
            {
                pFrm = new FrmKJADataReceiveObj(strSensorCode, pMessageInfo);
                pFrm.Text = "传感器:" + KJARealDataDispPubParameter.FunGetSensorAddressBySensorCode(KJARealDataDispPubParameter.ProSensorDefineTable, strSensorCode) + " 的实时值显示";
                pFrm.MdiParent = pParentForm;
                // The form is registered with the hub and marked active before it is shown.
                pMessageInfo.FunAddForm((IKJAChildFormInfo)pFrm);
                pMessageInfo.FunSetFormActive(strSensorCode);
                pFrm.Show();
                return pFrm;
            }
            return null;
        }
      
 
        #region 开始注册远程服务
        //远程对象
        public static IXVOTEC.MSRP.KJACommon.KJAWaperClass m_Warper = null;
        public static IKJADataPublisher m_Watch = null;
        /// <summary>
        /// 开始注册远程服务
        /// </summary>
        public void FunRegClient()
        {
           
            try
            {
                string _KJAServerIP = "";

                BinaryClientFormatterSinkProvider _BinClientSinkFormater = new BinaryClientFormatterSinkProvider();
                BinaryServerFormatterSinkProvider _BinSerSinkFormater = new BinaryServerFormatterSinkProvider();
                IDictionary _ChannelSettings = new Hashtable();

                // The server-side sink accepts only low-level deserialization for messages that
                // the server pushes to this client.
                _BinSerSinkFormater.TypeFilterLevel = TypeFilterLevel.Low;
                // The channel listens on this local port so the server's event callbacks can reach
                // the client.
                _ChannelSettings["port"] = KJARealDataDispPubParameter.ProClientPort;//实时数据传送端口   
                TcpChannel _tcpChannel = new TcpChannel(_ChannelSettings, _BinClientSinkFormater, _BinSerSinkFormater);

                _KJAServerIP = MSRP.KJASystemInfo.MSRPKJAConnInfo.ProKJAServerName;

                // Registering a second TCP channel with the same default name throws, so a
                // repeated call ends in the catch block below.
                ChannelServices.RegisterChannel(_tcpChannel, false);
                // `GetObject` only builds a proxy. The first real contact with the server is the
                // event subscription below, so connection failures surface there.
                m_Watch = (IKJADataPublisher)Activator.GetObject(typeof(IKJADataPublisher),
                      "TCP://" + _KJAServerIP + ":" + KJARealDataDispPubParameter.ProServerPort + "/" + KJARealDataDispPubParameter.ProGetRemotObjName);


                m_Warper = new KJAWaperClass();
                // Data path: the server event calls `m_Warper.FunReleaseKJAData`, and `m_Warper`'s
                // own event then reaches each form's `FunGetMessage`.
                m_Watch.On_KJARealDataReleasetEvent += new BroadCastEventHandler(m_Warper.FunReleaseKJAData);
                m_Warper.On_KJASensorValueDataReceived += new BroadCastEventHandler(FunGetMessage);
            }
            catch (Exception ex)
            {
                // Clearing the receiver makes `FunNewDispFrm` return null and forms skip their
                // data subscription.
                m_Warper = null;
                MessageBox.Show("在获得服务器远程对象过程中失败,系统将不能获取服务器的实时数据等信息:" + ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 远程数据接收
        /// </summary>
        /// <param name="SensorValueCol"></param>
        private void FunGetMessage(Hashtable SensorValueCol)
        {
        }
        #endregion
    }
}
