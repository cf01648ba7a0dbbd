/*
 * Keeps static state for a real-time data display: the sensor definition table, the system
 * parameter settings and the remoting connection info, all reached through static properties. Two
 * lookup helpers map a sensor's acquisition address to its sensor code and back by filtering a
 * definition table. The drawing routine moves live curves forward on a PictureBox image. For each
 * displayed sensor it erases the old line by redrawing it in the background colour, shifts the
 * chart left once per call, adds the new reading and draws the line again. ProRemotingInfo must be
 * assigned before the port or object-name properties are read, because they dereference it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using IXVOTEC.MSRP.KJABaseTool;
using IXVOTEC.MSRP.KJASystemInfo;
using IXVOTEC.MSRP.KJACommon;
using IXVOTEC.MSRP.KJAClientCommon;

namespace IXVOTEC.MSRP.KJADataReceive
{
    /// <summary>
    ///KJARealDataDispPubParameter 的摘要说明
    /// </summary>
    internal class KJARealDataDispPubParameter
    {

        /// <summary>
        /// Shared by every caller in the process and assigned through ProSensorDefineTable.
        /// </summary>
        private static DataTable m_SensorDefineTable;       //传感器定义数据
        private static KJASystemParameterSetting m_SysInfo;
        /// <summary>
        /// ProGetRemotObjName, ProServerPort and ProClientPort read this without a null check, so
        /// it must be set through ProRemotingInfo first.
        /// </summary>
        private static KJARemotingInfo m_RemotingInfo;  //Remoting对象函数

        /// <summary>
        /// 获取服务器端远程对象
        /// </summary>
        public static string ProGetRemotObjName
        {
            get
            {
                return m_RemotingInfo.ProRemotingObjName;
            }
            set
            {
            }
        }
        /// <summary>
        /// 获取服务器名
        /// </summary>
        public static string ProGetServerName
        {
            get
            {
                // The server name comes from MSRPKJAConnInfo, not from m_RemotingInfo.
                return MSRPKJAConnInfo.ProKJAServerName;
            }
        }

        /// <summary>
        /// 获取服务器端口
        /// </summary>
        public static int ProServerPort
        {
            get
            {
                return m_RemotingInfo.ProRemotingServerPort;
            }
        }

        /// <summary>
        /// 系统参数对象
        /// </summary>
        public static KJASystemParameterSetting ProSysInfo
        {
            get
            {
                return m_SysInfo;
            }
            set
            {
                m_SysInfo = value;
            }
        }

        /// <summary>
        /// 静态传感器定义数据集
        /// </summary>
        public static DataTable ProSensorDefineTable
        {
            get
            {
                return m_SensorDefineTable;
            }
            set
            {
                m_SensorDefineTable = value;
            }
        }

        /// <summary>
        /// 获取当前客户端监听端口
        /// </summary>
        public static int ProClientPort
        {
            get
            {
                return m_RemotingInfo.ProRemotingClientPort;
            }
        }

        /// <summary>
        /// Remoting对象
        /// </summary>
        public static KJARemotingInfo ProRemotingInfo
        {
            get
            {
                return m_RemotingInfo;
            }
            set
            {
                m_RemotingInfo = value;
            }
        }

        #region   Function 根据采集地址查询传感器编码（静态数据获取）

        /// <summary>
        /// 功能:根据采集地址查询传感器编码
        /// 创建时间:2012-06-25
        /// 输入:传感器定义数据表，采集地址
        /// 返回:传感器编码
        /// </summary>
        /// <param name="SensorDefinetable">传感器定义数据表</param>
        /// <param name="strAddress">采集地址</param>
        /// <returns>传感器编码</returns>
        public static string FunGetSensorCodeByAdrress(DataTable SensorDefinetable, string strAddress)
        {
            string strSensorCode = "";
            // Single quotes are doubled so the value stays one literal in the DataTable filter,
            // and null is treated as an empty string; for example, the address A'1 gives the
            // filter Address='A''1'.
            DataRow[] RowArray = SensorDefinetable.Select("Address='" + (strAddress ?? "").Replace("'", "''") + "'");

            #region 获取数据
            // If several rows share the address, the first row returned wins; if none match, the
            // method returns an empty string.
            if (RowArray.Length > 0)
            {
                DataRow row = RowArray[0];
                strSensorCode = row["SensorCode"].ToString();
            }
            #endregion
            return strSensorCode;
        }

        /// <summary>
        /// 功能:根据传感器编码查询采集地址
        /// 创建时间:2012-06-25
        /// 输入:传感器定义数据表，定义标识。
        /// 返回：采集地址
        /// </summary>
        /// <param name="SensorDefineTable">传感器定义数据表</param>
        /// <param name="strSensorCode">传感器标识</param>
        /// <returns>采集地址</returns>
        public static string FunGetSensorAddressBySensorCode(DataTable SensorDefineTable, string strSensorCode)
        {
            string strAddress = "";

            // Uses the same quote doubling and null handling as the address lookup, here applied
            // to the SensorCode column.
            DataRow[] RowArray = SensorDefineTable.Select("SensorCode='" + (strSensorCode ?? "").Replace("'", "''") + "'");
            if (RowArray.Length > 0)
            {
                DataRow row = RowArray[0];
                strAddress = row["Address"].ToString();
            }
            return strAddress;
        }
        #endregion
        #region 图绘屏幕绘图（重写）
        /// <summary>
        /// 功能：图像屏幕画点画线
        /// 创建时间：2013年12月10日
        /// 参数：
        /// DispSensorCodeCol---传感器编码队列
        /// pSensorValueCol---传感器实时数据集队列[Key:传感器编码]
        /// </summary>
        /// <param name="pPicDisp">需绘屏幕pictureBox</param>
        /// <param name="DispSensorCodeCol">显示传感器队列</param>
        /// <param name="pLineInfoCol">显示的线队列</param>
        /// <param name="pTemplate">绘图模板</param>
        /// <param name="pSensorValueCol">传感器实时数据集队列</param>
        public static void FunDrawLineToPic(PictureBox pPicDisp, ArrayList DispSensorCodeCol, SortedList pLineInfoCol, IKJADrawingTemplate pTemplate, Hashtable pSensorValueCol)
        {
            KJSensorValueInfo SensorValueInfo;
            IKJALine theLine = null;
            IKJAPoint theNewPoint, TheLastPoint;
            string SensorCode;
            System.Drawing.Color oldColor;
            DateTime TheDateTime;

            Image theImageTemp = pPicDisp.Image;
            bool blnWhetherMove;
            int theMoveXValue, i;

            #region 数据图像判断不为空
            // With no image there is nothing to draw on, so the method returns before any line or
            // point collection is changed.
            if (theImageTemp == null)
            {
                return;
            }
            #endregion

            // This flag lets the chart shift left at most once per call, so every line moves by
            // the shift worked out for the first sensor that already has points.
            blnWhetherMove = false;
            try
            {
                #region 循环绘制各传感器锯齿线
                for (i = 0; i < DispSensorCodeCol.Count; i++)
                {
                    SensorCode = DispSensorCodeCol[i].ToString();
                    // A sensor with no entry in the value hashtable is skipped, and its line is
                    // neither erased nor extended.
                    SensorValueInfo = (KJSensorValueInfo)pSensorValueCol[SensorCode];

                    #region 判断传感器最新值不为空

                    if (SensorValueInfo == null)
                    {
                        continue;
                    }
                    #endregion
                    // Lines are looked up by the same sensor code key; a sensor without a line
                    // object is skipped.
                    theLine = (KJALine)pLineInfoCol[SensorCode];
                    #region 获取传感器对应线对象

                    if (theLine == null)
                    {
                        continue;
                    }
                    #endregion
                    // The new point takes the reading's record time and value and is placed on the
                    // chart by the template.
                    theNewPoint = new KJAPoint2(Convert.ToDateTime(SensorValueInfo.RecTimeValue), SensorValueInfo.RealDataValue, pTemplate);
                    //画图前对象颜色临时存储
                    oldColor = theLine.ProLineSymbol.Color;
                    //将传感器对应的线颜色，设置为图像的背景颜色，特覆盖
                    theLine.ProLineSymbol.Color = pPicDisp.BackColor;
                    //将对应的线覆盖画在图像上
                    using (Graphics theGraphics = Graphics.FromImage(theImageTemp))
                    {
                        theLine.FunDrawLine(theGraphics);//第一步：清除上一步点的线
                    }

                    #region 获取线对象的最后一个点的时间

                    if (theLine.ProGetPointCollection.Count > 0)
                    {
                        // The point with the highest index in the collection is treated as the
                        // most recent one, and its time is the reference for the shift below.
                        TheLastPoint = (IKJAPoint)theLine.ProGetPointCollection.GetByIndex(theLine.ProGetPointCount - 1);
                        TheDateTime = TheLastPoint.ProDataTimeValue;
                    }
                    else
                    {
                        // A line with no points falls back to the template origin time plus the
                        // drawing interval.
                        TheDateTime = pTemplate.ProCoordinateOrginTime.AddSeconds(pTemplate.ProGetDrawingTimeInterve);
                    }
                    #endregion


                    #region 计算点向左平移的距离
                    if (blnWhetherMove == false && theLine.ProGetPointCollection.Count > 0)
                    {
                        // The shift in pixels is ProXUnit times the helper's result for the gap
                        // between the last and the new time, divided by ProXValueUnit with integer
                        // division; for example, 10 * 6 / 3 = 20 pixels. Multiplying first keeps
                        // precision that dividing first would lose.
                        theMoveXValue = (pTemplate.ProXUnit * KJACommonFunDefine.FunCaculateTimeInterveInSpacing(TheDateTime, theNewPoint.ProDataTimeValue) / (int)pTemplate.ProXValueUnit);

                        using (Graphics theGraphics = Graphics.FromImage(theImageTemp))
                        {
                            // The negated offset moves the coordinate area to the left, painting
                            // the uncovered part in the background colour.
                            pTemplate.FunMoveXCoordinate(theGraphics, pPicDisp.BackColor, -1 * theMoveXValue);
                        }
                        blnWhetherMove = true;
                    }
                    #endregion

                    // The point is added only after the old line has been erased, so the erase
                    // pass covers the old points and not the new one.
                    theLine.FunAddPoint(theNewPoint);//将点放入对应的线对象中
                    // The original colour is restored before the redraw; otherwise the new line
                    // would be drawn in the background colour and stay invisible.
                    theLine.ProLineSymbol.Color = oldColor;
                    theLine.FunSetInvPnt();

                    //绘出连线新值
                    using (Graphics theGraphics = Graphics.FromImage(pPicDisp.Image))
                    {
                        theLine.FunDrawLine(theGraphics);
                    }
                }
                #endregion

                // Assigning the image back to the PictureBox shows the updated drawing on screen.
                pPicDisp.Image = theImageTemp;

            }
            catch (Exception) { }
        }
        #endregion
        
    }
}//end of namespace IXVOTEC.MSRP.KJADataReceive
