/*
 * Connects toolbar tools to one child window's chart. FunSetBaseTool remembers the chosen tool and
 * acts at once for receive stop, receive resume and the two Y-scale tools. The remembered tool
 * decides whether a later click on the picture runs a query. A query click turns the clicked X
 * into a time through the drawing template, fetches each listed sensor's stored readings within
 * one X tick either side of that time, and passes them to the form as sensor history data.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using IXVOTEC.MSRP.KJAClientCommon;
using IXVOTEC.MSRP.KJACommon;

namespace IXVOTEC.MSRP.KJABaseTool
{
    /// <summary>
    /// 子窗体的工具栏控制器：主工具栏的功能作用于窗体
    /// </summary>
    public class KJAChildFormToolControl : IKJAChildFormToolControl
    {
        private readonly ArrayList m_SensorCodeCol;
        private readonly IKJADrawingTemplate m_Template;
        private readonly IKJARealDataDispForm m_Form;
        /// <summary>
        /// Starts at the enum's default value; only DataQuery makes picture clicks do anything.
        /// </summary>
        private enuBaseTool m_CurTool;

        public KJAChildFormToolControl(PictureBox pPicDisp, ArrayList pSensorCodeCol, IKJADrawingTemplate pTemplate, IKJARealDataDispForm pForm)
        {
            m_SensorCodeCol = pSensorCodeCol;
            m_Template = pTemplate;
            m_Form = pForm;
            pPicDisp.MouseClick += new MouseEventHandler(PicDisp_MouseClick);
        }

        public void FunSetBaseTool(enuBaseTool ToolType)
        {
            m_CurTool = ToolType;
            switch (ToolType)
            {
                case enuBaseTool.ReceiveStop:
                    m_Form.FunReomotingRelaseConn();
                    break;
                case enuBaseTool.ReceiveResume:
                    m_Form.FunReConnectRemoting();
                    break;
                case enuBaseTool.YMaxHalve:
                    // Halves or doubles the current Y maximum (50 becomes 25 or 100) and passes
                    // the new value to the form to apply.
                    m_Form.FunChangeTemplateMessage(m_Template.ProYMaxDistance / 2);
                    break;
                case enuBaseTool.YMaxDouble:
                    m_Form.FunChangeTemplateMessage(m_Template.ProYMaxDistance * 2);
                    break;
            }
        }

        /// <summary>
        /// 查询：点击时刻前后一个X刻度内各传感器的历史数据发送给主窗体
        /// </summary>
        private void PicDisp_MouseClick(object sender, MouseEventArgs e)
        {
            if (m_CurTool != enuBaseTool.DataQuery) { return; }
            // With the default 180 s per 60 px tick, a click at x = 170 gives the origin time plus
            // 360 s. Readings from 180 s before to 180 s after that time are then fetched.
            DateTime _ClickTime = m_Template.FunGetTimeByX(e.X);
            foreach (object _SensorCode in m_SensorCodeCol)
            {
                DataTable _Table = KJASearchTool.FunGetSensorDataVlue(_SensorCode.ToString(), m_Template.ProMineCode, m_Template.ProGroupCode,
                    _ClickTime.AddSeconds(m_Template.ProXValueUnit), _ClickTime.AddSeconds(-m_Template.ProXValueUnit));
                SortedList _ValueCol = new SortedList();
                foreach (DataRow _Row in _Table.Rows)
                {
                    // Keys are the row times, so the list keeps readings in time order, and a
                    // repeated time keeps its last value.
                    _ValueCol[_Row["RecTime"]] = _Row["DataValue"];
                }
                m_Form.FunSendMessage(_ValueCol, KJAColObj.SensorHistoryData, m_Form.ProGetThisFormName, _SensorCode.ToString());
            }
        }
    }
}
