/*
 * Shows one sensor's values as a live plot over a sliding time window. The constructor builds a
 * bitmap for the picture box and draws the template axes on it. It then creates one line for the
 * sensor, loads the window's stored values from the database and draws them. Finally it subscribes
 * to the message hub's tool event and to the shared receiver `KJARealDataDispTool.m_Warper`. Each
 * received batch is marshalled to the UI thread and updates the label. The new point is appended,
 * and the whole image is cleared and redrawn for the window that ends at that point. Resizing
 * redraws everything into a fresh bitmap. Closing the form unsubscribes both events and removes
 * the form from the hub.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using IXVOTEC.MSRP.KJAClientCommon;
using IXVOTEC.MSRP.KJASystemInfo;
using IXVOTEC.MSRP.KJACommon;
using System.Runtime.Remoting;

namespace IXVOTEC.MSRP.KJADataReceive
{
    public class FrmKJADataReceiveObj : Form, IKJARealDataDispForm, IKJAChildFormInfo
    {
        #region 属性
        public string ProRelationSensorCode
        {
            get
            {
                // Returns the first tracked sensor code, or an empty string while the collection
                // is empty.
                return ((m_SensorCodeCol.Count > 0) ? m_SensorCodeCol[0].ToString() : "");
            }
            set
            {
            }
        }
        public string ProRelationSensorAddress
        {
            get
            {
                // Holds the sensor address that the constructor looked up from the sensor
                // definition table.
                return m_strFormDispKey;
            }
            set
            {
            }
        }
        public bool ProIsFormActive
        {
            get
            {
                return m_IsFormActive;
            }
            set
            {
                m_IsFormActive = value;
            }
        }
        public string ProSensorCodeValue
        {
            get
            {
                return m_strSensorCode;
            }
            set
            {
            }
        }
        public string ProSensorCodeValueCn
        {
            get
            {
                // Returns the sensor code itself, the same value as `ProSensorCodeValue`.
                return m_strSensorCode;
            }
            set
            {
            }
        }
        public IKJAChildFormToolControl ProFrmToolControl
        {
            get
            {
                return m_ToolControl;
            }
            set
            {
                m_ToolControl = value;
            }
        }
        public string ProGetThisFormName
        {
            get
            {
                // The name is built from the form type and the first sensor code.
                // `FunGetToolMessage` filters on it, and `FunDisConnect` and `ReMoveMe` use it to
                // unregister the form from the hub.
                return KJASystemInfo.KJAChildFormTypeInfo.FunGetChildFormFullNameByType(KJASystemInfo.enuKJAFormType.KJFormData,ProRelationSensorCode);
            }
            set
            {
            }
        }
        public KJASystemInfo.enuKJAFormType ProFrmType
        {
            get
            {
                return KJASystemInfo.enuKJAFormType.KJFormData;
            }
            set
            {
            }
        }
        public string ProSensorCnName
        {
            get
            {
                return this.Name;
            }
        }
        public SortedList ProGetFrmLineCol
        {
            get
            {
                // Always null; the lines live in `m_LineInfoCol`.
                return null;
            }
            set
            {
            }
        }
        #endregion

        #region 构造
        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBox1;
        private PictureBox PicDisplay;
        private IKJADrawingTemplate m_Template;
        /// <summary>
        /// Maps each sensor code to its line object. `SortedList.Add` throws on a duplicate key, so
        /// each code can be added only once.
        /// </summary>
        private SortedList m_LineInfoCol = new SortedList();
        /// <summary>
        /// Ordered list of the sensor codes being plotted. It is kept in step with the keys of
        /// `m_LineInfoCol` and `m_LineSymbolCol`.
        /// </summary>
        private ArrayList m_SensorCodeCol = new ArrayList();
        private string m_strFormDispKey = "";
        private bool m_IsFormActive = true;
        private IKJAChildFormToolControl m_ToolControl;
        private IKJAMessageInfoForToolAndChild m_MessageInfo;
        private Label LblDataValue;
        private SortedList m_LineSymbolCol = new SortedList();
        //是否停止接收数据
        private bool m_IsDataReceiveStop = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmKJADataReceiveObj));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.LblDataValue = new System.Windows.Forms.Label();
            this.PicDisplay = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicDisplay)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.LblDataValue);
            this.groupBox1.Controls.Add(this.PicDisplay);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(701, 424);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "实时数据";
            // 
            // LblDataValue
            // 
            this.LblDataValue.AutoSize = true;
            this.LblDataValue.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.LblDataValue.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LblDataValue.Location = new System.Drawing.Point(70, 5);
            this.LblDataValue.Name = "LblDataValue";
            this.LblDataValue.Size = new System.Drawing.Size(0, 14);
            this.LblDataValue.TabIndex = 4;
            // 
            // PicDisplay
            // 
            this.PicDisplay.BackColor = System.Drawing.Color.White;
            this.PicDisplay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PicDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PicDisplay.Location = new System.Drawing.Point(3, 17);
            this.PicDisplay.Name = "PicDisplay";
            this.PicDisplay.Size = new System.Drawing.Size(695, 404);
            this.PicDisplay.TabIndex = 3;
            this.PicDisplay.TabStop = false;
            this.PicDisplay.SizeChanged += new System.EventHandler(this.PicDisplay_SizeChanged);
            // 
            // FrmKJADataReceiveObj
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(701, 424);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmKJADataReceiveObj";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "KJA实时数据显示";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmKJADataReceiveObj_FormClosed);
            this.Activated += new System.EventHandler(this.FrmKJADataReceiveObj_Activated);
            this.Load += new System.EventHandler(this.FrmKJADataReceiveObj_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicDisplay)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Raised by `FunGetMessage` to write the status text. Its only subscriber is
        /// `FunSetLableTxt`, added in the constructor.
        /// </summary>
        private event EVENTUITxt m_UiText;
        private string m_strSensorCode;
        /// <summary>
        /// Stays false until the Load event fires, so data arriving before the form has loaded is
        /// dropped.
        /// </summary>
        private bool m_IsLoad=false;
        /// <summary>
        /// Picture box size captured at the end of the constructor. `FunRefreshPic` scales the Y
        /// axis against it.
        /// </summary>
        private int m_InitPicWidth;
        private int m_InitPicHeight;
        /// <summary>
        /// 窗体构造
        /// </summary>
        /// <param name="strSensorCode">传感器编号</param>
        public FrmKJADataReceiveObj(string strSensorCode, IKJAMessageInfoForToolAndChild pMessageInfo)
        {
            InitializeComponent();

            // The bitmap matches the picture box size after designer layout. Everything, axes and
            // lines alike, is drawn into this image.
            Image ImgDisp = new Bitmap(PicDisplay.Width, PicDisplay.Height);
            PicDisplay.Image = ImgDisp;
            m_MessageInfo = pMessageInfo;
            // Subscribes so the main form's tool selections reach this form. `FunDisConnect`
            // removes the same handler; delegates are equal when they share target and method, so
            // the new delegate there still matches.
            m_MessageInfo.m_KJAMainFormToolSendEvent += new KJAMainFormSendToolMessageHandler(FunGetToolMessage);

            //画模板
            m_Template = new KJADrawingTemplate(KJARealDataDispPubParameter.ProSysInfo.GetKJAMineCode, KJARealDataDispPubParameter.ProSysInfo.GetKJAGroupCode);
            m_Template.ProCriticalLineDensity = 1;
            m_Template.ProIsDispVerticSegment = false;
            //查询（获得）数据度（必须在模板后画，因为要取模板的Xmin、Xmax、Ymin、Ymax值）
            DateTime _CurrentTime = KJACommon.KJACommonFunDefine.FunGetServerCurrentDate();
            // Start of the visible window. For example, with the default interval of 30 minutes,
            // the window begins 30 minutes before the server time.
            DateTime _DateTimeMin = _CurrentTime.AddMinutes(-1 * KJADataReceiveTemplateParaInitInfo.ProGetDispTimeInterv);
            //X轴单位的值
            m_Template.ProXValueUnit = KJADataReceiveTemplateParaInitInfo.ProGetDispTimeInterv * 60 * m_Template.ProXUnit / m_Template.ProXCoordinateLong;
            m_Template.FunDrawCoordinateToDC(Graphics.FromImage(PicDisplay.Image), _DateTimeMin);

            //添加单个传感器的模型
            m_strSensorCode = strSensorCode;
            // The address is used in the window title by `FunCreatForm` and returned by
            // `ProRelationSensorAddress`.
            m_strFormDispKey = KJARealDataDispPubParameter.FunGetSensorAddressBySensorCode(KJARealDataDispPubParameter.ProSensorDefineTable, strSensorCode);
            m_SensorCodeCol.Add(strSensorCode);

            // The line's symbol is stored separately by sensor code. The line itself is stored so
            // `FunGetLineOjbByDB` and `FunGetMessage` can find it by the code.
            IKJALine _CurKJALine = new KJALine(m_Template, strSensorCode);
            m_LineSymbolCol.Add(strSensorCode, _CurKJALine.ProLineSymbol);
            m_LineInfoCol.Add(strSensorCode, _CurKJALine);

            // Loads the stored history for the window onto the image that already holds the axes.
            FunGetLineOjbByDB(_CurrentTime, _DateTimeMin);

            //初始化工具栏控制器
            m_ToolControl = new KJABaseTool.KJAChildFormToolControl(PicDisplay, m_SensorCodeCol, m_Template, this);
            //初始化控件
            FunInitControl();
            m_UiText += new EVENTUITxt(FunSetLableTxt);
            // Re-parenting moves the label from the group box onto the picture box, so it overlays
            // the plot at its designer position.
            LblDataValue.Parent = PicDisplay;
            m_InitPicHeight = PicDisplay.Height;
            m_InitPicWidth = PicDisplay.Width;
        }
        #endregion

        #region 共有函数
        /// <summary>
        /// 显示窗体
        /// </summary>
        /// <param name="ParentForm">父窗体</param>
        public void FunCreatForm(Form ParentForm)
        {
            this.MdiParent = ParentForm;
            // Overrides the form title with the sensor address.
            this.Text = "传感器: " + m_strFormDispKey + " 的实时数据显示";
            Show();
        }

        /// <summary>
        /// 从数据库取数据并绘图(后为当前)
        /// </summary>
        /// <param name="pMaxTime">最大时间</param>
        /// <param name="pMinTime">最小时间</param>
        private void FunGetLineOjbByDB(DateTime pMaxTime, DateTime pMinTime)
        {
            for (int i = 0; i < m_SensorCodeCol.Count; i++)
            {
                try
                {
                    string strSensorCode = m_SensorCodeCol[i].ToString();
                    // A missing key yields null from the indexer, and that sensor is skipped.
                    KJALine _CurLine = (KJALine)m_LineInfoCol[strSensorCode];
                    if (_CurLine == null) { continue; }

                    DataTable _SensorDataTable = KJABaseTool.KJASearchTool.FunGetSensorDataVlue(strSensorCode, KJARealDataDispPubParameter.ProSysInfo.GetKJAMineCode, KJARealDataDispPubParameter.ProSysInfo.GetKJAGroupCode, pMaxTime, pMinTime);
                    // A sensor with no stored rows in the window draws nothing.
                    if (_SensorDataTable == null || _SensorDataTable.Rows.Count < 1) { continue; }

                    for (int j = 0; j < _SensorDataTable.Rows.Count; ++j)
                    {
                        IKJAPoint _CurKJAPoint = new KJAPoint2();
                        try
                        {
                            // A row whose time or value cannot be converted is skipped on its own,
                            // and the remaining rows are still plotted.
                            _CurKJAPoint.ProDataTimeValue = Convert.ToDateTime(_SensorDataTable.Rows[j]["RecTime"].ToString());
                            _CurKJAPoint.ProSensorValue = Convert.ToSingle(_SensorDataTable.Rows[j]["DataValue"].ToString());
                            _CurLine.FunAddPoint(_CurKJAPoint);
                        }
                        catch 
                        {
                            continue;
                        }
                    }
                    // The line is drawn once, after all its points have been added.
                    _CurLine.FunDrawLine(System.Drawing.Graphics.FromImage(PicDisplay.Image));
                }
                catch 
                {
                    // Any other failure for one sensor skips only that sensor.
                    continue;
                }
            }
        }

        /// <summary>
        /// 委托函数，设定提示文本
        /// </summary>
        /// <param name="strMessage">信息</param>
        private void FunSetLableTxt(string strMessage)
        {
            LblDataValue.Text = strMessage;
        }

        /// <summary>
        /// 获得主窗体发送的功能
        /// </summary>
        /// <param name="ToolType">激活的功能</param>
        /// <param name="strFormName">窗体名称</param>
        public void FunGetToolMessage(enuBaseTool ToolType, string strFormName)
        {
            // Every open form receives the broadcast, so only the form whose name matches acts on
            // it.
            if ( strFormName != ProGetThisFormName)
            {
                return;
            }
            m_ToolControl.FunSetBaseTool(ToolType);
        }

        /// <summary>
        /// 数据传送
        /// </summary>
        /// <param name="SensorValueCol">数据集合</param>
        /// <param name="ObjType">类型</param>
        /// <param name="strFrmName">窗体名称</param>
        /// <param name="strSensorCode">传感器编号</param>
        public void FunSendMessage(SortedList SensorValueCol, KJAClientCommon.KJAColObj ObjType, string strFrmName, string strSensorCode)
        {
            m_MessageInfo.SendDataValue(SensorValueCol, ObjType, strFrmName, strSensorCode);
        }

        /// <summary>
        /// 把自己窗体弄到最顶层
        /// </summary>
        public void FunSetThisActive()
        {
            this.Activate();
        }
        #endregion

        #region 私有函数
        /// <summary>
        /// 窗体初始化控件
        /// </summary>
        private void FunInitControl()
        {
            LblDataValue.Text = "";

            //全部刷新
            m_Template.FunMoveXCoordinate(Graphics.FromImage(PicDisplay.Image), PicDisplay.BackColor, -1 * (m_Template.ProSetOrginXMov - 1));
            // `m_Warper` stays null when `FunRegClient` failed or has not run. The form then shows
            // only the history loaded at construction.
            if (KJARealDataDispTool.m_Warper != null)
            {
                KJARealDataDispTool.m_Warper.On_KJASensorValueDataReceived += new BroadCastEventHandler(FunGetMessage);//绑定数据接受事件
            }
        }

        /// <summary>
        /// 初始化传感器选择列表
        /// </summary>
        private void FunInitCheckList(TreeView pTvwInfo, DataTable pSensorDefineTable)
        {
            // Fills the tree with one checkable node per sensor that has an address. The node text
            // is the address and the node name is the sensor code, and
            // `TvwSensorAddress_AfterCheck` reads that code.
            pTvwInfo.Nodes.Clear();
            pTvwInfo.CheckBoxes = true;
            TreeNode _CurNode;
            DataRow _CurSensorRow;
            for (int i = 0; i < pSensorDefineTable.Rows.Count; i++)
            {
                _CurSensorRow = pSensorDefineTable.Rows[i];
                if (_CurSensorRow["Address"].ToString() == "") { continue; }
                _CurNode = new TreeNode(_CurSensorRow["Address"].ToString());
                _CurNode.Name = _CurSensorRow["SensorCode"].ToString();
                pTvwInfo.Nodes.Add(_CurNode);
            }
        }

        /// <summary>
        /// 数据接收（需要先将资源释放）
        /// </summary>
        /// <param name="SensorValueCol">传感器ID</param>
        private void FunGetMessage(System.Collections.Hashtable SensorValueCol)
        {
            // The image is captured before the thread check. When marshalling is needed, the
            // re-entrant call on the UI thread captures the image again, and this call then
            // returns without using its copy.
            Image _OriImg = PicDisplay.Image;
            try
            {
                //线程调用：在界面线程上绘图，与界面的重绘、改变大小不同时改动图像与模板
                if (PicDisplay.InvokeRequired)
                {
                    // `Invoke` blocks until the UI thread has handled the batch.
                    PicDisplay.Invoke(new BroadCastEventHandler(FunGetMessage), SensorValueCol);
                    return;
                }
                //结束接收数据
                if (m_IsDataReceiveStop) { return; }
                if (m_IsLoad == false) { return; }
                for (int i = 0; i < m_SensorCodeCol.Count; i++)
                {
                    string _CurSensorCode = m_SensorCodeCol[i].ToString();

                    // The batch is keyed by sensor code; sensors absent from this batch are
                    // skipped.
                    KJSensorValueInfo _CurSensorValue = (KJSensorValueInfo)SensorValueCol[_CurSensorCode];
                    if (_CurSensorValue == null)
                    {
                        continue;
                    }
                    string _DispStr;
                    //温度判断（增加应对状态（继电器状态）存入/实时值传送/实时值负数/断线等）----20110725
                    if (_CurSensorValue.ProOperValue != null && _CurSensorValue.ProOperValue == "实时值传送")
                    {
                        _DispStr = "实时值:" + _CurSensorValue.RealDataValue.ToString();
                    }
                    else
                    {
                        if (_CurSensorValue.ProOperValue != null)
                        {
                            _DispStr = "实时值:" + _CurSensorValue.ProOperValue;
                        }
                        else
                        {
                            _DispStr = "传感器断线";
                        }
                    }
                    string _DispDetail = "";
                    // Peak and width ratios take precedence over KV; only one of the two details
                    // appears. KV is rounded to three decimal places.
                    if (_CurSensorValue.ProHasWidthRatio)
                    {
                        _DispDetail = "  波峰比:" + _CurSensorValue.ProPeakRatio.ToString() + "  波宽比:" + _CurSensorValue.ProWidthRatio;

                    }
                    else if (_CurSensorValue.ProHasKV)
                    {
                        _DispDetail += "  KV:" + _CurSensorValue.ProKV.ToString("0.##0");
                    }
                    _DispDetail += "  更新时间:" + _CurSensorValue.RecTimeValue;
                    _DispStr += _DispDetail;

                    // The label is updated before the checks below, so even values that are not
                    // plotted still show their text.
                    m_UiText(_DispStr);

                    //负值不显示
                    if (_CurSensorValue.RealDataValue < 0) { continue; }
                    //找出本数据是属于哪一条线的
                    IKJALine _CurKJALine = (IKJALine)m_LineInfoCol[_CurSensorCode];
                    if (_CurKJALine == null) { continue; }


                    IKJAPoint _CurKJAPoint = new KJAPoint2(Convert.ToDateTime(_CurSensorValue.RecTimeValue), _CurSensorValue.RealDataValue, m_Template);

                    //3、开始绘图
                    //数据过少时绘图处理
                    IKJAPoint _LastKJAPoint;
                    if (_CurKJALine.ProGetPointCollection.Count > 0)
                    {
                        // The last entry of the point collection is taken as the most recent
                        // point.
                        _LastKJAPoint = (IKJAPoint)_CurKJALine.ProGetPointCollection.GetByIndex(_CurKJALine.ProGetPointCount - 1);
                    }
                    else
                    {
                        // With no earlier point, the new point is compared with itself and
                        // therefore passes the time check.
                        _LastKJAPoint = _CurKJAPoint;
                    }

                    // Drops points older than the last stored one, so the line's times never go
                    // backwards.
                    if (_CurKJAPoint.ProDataTimeValue < _LastKJAPoint.ProDataTimeValue) { continue; }
                    //3-1、原图清边空间 加 增加线
                    System.Drawing.Graphics grp = System.Drawing.Graphics.FromImage(_OriImg);
                    // The whole image is cleared, and the axes and line are redrawn from scratch
                    // for every accepted point.
                    grp.Clear(PicDisplay.BackColor);

                    // The window ends at the new point and starts one minute less than the
                    // interval earlier. For example, a point at 12:30 with an interval of 30 gives
                    // an origin of 12:01.
                    m_Template.ProCoordinateOrginTime = _CurKJAPoint.ProDataTimeValue.AddMinutes(-1 * KJADataReceiveTemplateParaInitInfo.ProGetDispTimeInterv + 1);

                    _CurKJALine.FunAddPoint(_CurKJAPoint);
                    _CurKJALine.ProLineSymbol.Color = Color.Red;

                    // The template's search range is set to the window just computed.
                    m_Template.ProSearchMaxTime = _CurKJAPoint.ProDataTimeValue;
                    m_Template.ProSearchMinTime = m_Template.ProCoordinateOrginTime;
                    //3-3、xy轴字符（绘制x、y坐标（刷新模板））
                    m_Template.FunDrawCoordinateToDC(grp, m_Template.ProCoordinateOrginTime);
                    //3-2、增线
                    _CurKJALine.FunDrawLine(grp);
                    grp.Dispose();
                    //刷新
                    this.PicDisplay.Image = _OriImg;
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 释放临时资源
        /// </summary>
        /// <returns>是否成功</returns>
        public bool FunReomotingRelaseConn()
        {
            // Sets the stop flag and returns false regardless.
            m_IsDataReceiveStop = true;
            return false;
        }

        /// <summary>
        /// 重新连接远程服务
        /// </summary>
        /// <returns></returns>
        public bool FunReConnectRemoting()
        {
            m_IsDataReceiveStop = false;
            return false;
        }
        /// <summary>
        /// 选择新的线对象
        /// </summary>
        private void TvwSensorAddress_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Checked)
            {
                // Checking a node whose code is already tracked makes `SortedList.Add` throw.
                IKJALine _CurKJALine = new KJALine(m_Template, e.Node.Name);
                m_SensorCodeCol.Add(e.Node.Name);
                m_LineInfoCol.Add(e.Node.Name, _CurKJALine);
            }
            else
            {
                // `ArrayList.Remove` removes only the first match, and `SortedList.Remove` does
                // nothing for a missing key.
                m_SensorCodeCol.Remove(e.Node.Name);
                m_LineInfoCol.Remove(e.Node.Name);
            }
        }

        private void BntStop_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 断开远程连接
        /// </summary>
        private void FunDisConnect()
        {
            try
            {
                m_MessageInfo.m_KJAMainFormToolSendEvent -= new KJAMainFormSendToolMessageHandler(FunGetToolMessage);
                if (KJARealDataDispTool.m_Warper != null)
                {
                    KJARealDataDispTool.m_Warper.On_KJASensorValueDataReceived -= new BroadCastEventHandler(FunGetMessage);
                }
                m_MessageInfo.FunReMoveForm(ProGetThisFormName);
            }
            catch (Exception ex)
            {
                // Unsubscription or unregistering errors are shown to the user rather than
                // stopping the close.
                System.Windows.Forms.MessageBox.Show("断开远程数据连接出错" + ex.Message, "KJA提示:" + ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void FrmKJADataReceiveObj_FormClosed(object sender, FormClosedEventArgs e)
        {
            FunDisConnect();
        }

        /// <summary>
        /// 从集合中移除自己
        /// </summary>
        public void ReMoveMe()
        {
            m_MessageInfo.FunReMoveForm(ProGetThisFormName);
        }

        private void FrmKJADataReceiveObj_Activated(object sender, EventArgs e)
        {
            // Tells the hub which sensor's form is active, keyed by sensor code rather than form
            // name.
            m_MessageInfo.FunSetFormActive(m_strSensorCode);
        }

        private void FrmKJADataReceiveObj_Load(object sender, EventArgs e)
        {
            m_IsLoad = true;
        }
        #endregion

        #region 主窗体通讯函数

        /// <summary>
        /// 改变Y轴最大值并重绘
        /// </summary>
        /// <param name="Distance">Y轴最大值</param>
        public void FunChangeTemplateMessage(float Distance)
        {
            try
            {
                // Redraws in place on the current image, unlike `FunRefreshPic`, which builds a
                // new bitmap.
                System.Drawing.Graphics _Grp = System.Drawing.Graphics.FromImage(PicDisplay.Image);
                _Grp.Clear(PicDisplay.BackColor);

                // The new maximum also feeds `FunRefreshPic`'s Y unit calculation on the next
                // resize.
                m_Template.ProYMaxDistance = Distance;

                // Reuses the origin time last set by `FunGetMessage`, so the X range stays
                // unchanged.
                m_Template.FunDrawCoordinateToDC(_Grp, m_Template.ProCoordinateOrginTime);

                for (int i = 0; i < m_LineInfoCol.Count; ++i)
                {
                    IKJALine _CurKJALine = (IKJALine)m_LineInfoCol.GetByIndex(i);
                    _CurKJALine.FunDrawLine(_Grp);
                }

                PicDisplay.Refresh();
            }
            catch { }
        }

        /// <summary>
        /// 图片大小改变事件
        /// </summary>
        private void PicDisplay_SizeChanged(object sender, EventArgs e)
        {
            // If this fires before the constructor has set the template and the initial height,
            // the exception ends in `FunRefreshPic`'s catch and nothing changes.
            FunRefreshPic();
        }

        /// <summary>
        /// 刷新图片
        /// </summary>
        private void FunRefreshPic()
        {
            try
            {
                // Scales the initial Y axis length by the height ratio. For example, 300 × 202 /
                // 404 = 150. Results below 200 leave the image as it is.
                int _YCoordinateInitLong = m_Template.ProYCoordinateInitLong * PicDisplay.Size.Height / m_InitPicHeight;

                if (_YCoordinateInitLong < 200)
                    return;

                m_Template.ProYCoordinateLong = _YCoordinateInitLong;
                // Integer scaling of the Y unit. For example, a height of 808 against 404 gives 10
                // × 808 / 404 = 20.
                m_Template.ProYUnit = 10 * PicDisplay.Size.Height / m_InitPicHeight;

                if (m_Template.ProYMaxDistance > 0.1 && _YCoordinateInitLong > 0 && m_Template.ProYValueUnit > 0)
                    m_Template.ProYUnit = (int)(_YCoordinateInitLong * m_Template.ProYValueUnit / m_Template.ProYMaxDistance);

                // A zero-sized bitmap cannot be created, so a minimized or collapsed box keeps the
                // old image.
                if (PicDisplay.Height == 0 || PicDisplay.Width == 0)
                    return;

                Image ImgUpdate = new Bitmap(PicDisplay.Width, PicDisplay.Height);
                System.Drawing.Graphics _Grp = System.Drawing.Graphics.FromImage(ImgUpdate);
                m_Template.FunDrawCoordinateToDC(_Grp, m_Template.ProCoordinateOrginTime);

                for (int i = 0; i < m_LineInfoCol.Count; ++i)
                {
                    IKJALine _CurKJALine = (IKJALine)m_LineInfoCol.GetByIndex(i);
                    _CurKJALine.FunDrawLine(_Grp);
                }
                _Grp.Dispose();

                m_Template.ProSaveSessionOrNot = false;
                Image _OldImg = this.PicDisplay.Image;
                this.PicDisplay.Image = ImgUpdate;
                // The old image is disposed only after the new one is assigned, so the picture box
                // never holds a disposed image.
                _OldImg.Dispose();
                PicDisplay.Refresh();
            }        
            catch { }
    }

        #endregion
    }

    /// <summary>
    /// 模板初始化参数
    /// </summary>
    class KJADataReceiveTemplateParaInitInfo
    {
        //时间取值间隔
        private static int m_TimeInterv = 24;

        /// <summary>
        /// 时间间隔(小时)
        /// </summary>
        public static int ProGetTimeInterv
        {
            get { return KJADataReceiveTemplateParaInitInfo.m_TimeInterv; }
            set { KJADataReceiveTemplateParaInitInfo.m_TimeInterv = value; }
        }
        
        //时间显示间隔
        private static int m_DispTimeInterv=30;

        /// <summary>
        /// 时间显示间隔(分钟)
        /// </summary>
        public static int ProGetDispTimeInterv
        {
            // Static and shared by every form. A change affects the window of forms created
            // afterwards and the origin calculation of every open form on its next point.
            get { return KJADataReceiveTemplateParaInitInfo.m_DispTimeInterv; }
            set { KJADataReceiveTemplateParaInitInfo.m_DispTimeInterv = value; }
        }
    }
}
