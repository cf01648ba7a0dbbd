// Example host: the main client's part, and no more: an MDI main window, its hub and its toolbar.
//     mono KJAExample.exe MineCode GroupCode SensorCode...
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXVOTEC.MSRP.KJAClientCommon;
using IXVOTEC.MSRP.KJADataReceive;

namespace KJAExample
{
    /// <summary>
    /// The hub: keeps the child windows, marks the active one, and shows what they send in the status bar.
    /// </summary>
    public class KJAMessageHub : IKJAMessageInfoForToolAndChild
    {
        /// <summary>
        /// Raised by FunSendTool with a toolbar tool and the name of the active child window; while
        /// no handler is attached, tool clicks are dropped.
        /// </summary>
        public event KJAMainFormSendToolMessageHandler m_KJAMainFormToolSendEvent;
        /// <summary>
        /// Every child window given to FunAddForm. FunSetFormActive and FunSendTool scan this list,
        /// and FunReMoveForm drops entries by form name.
        /// </summary>
        public readonly List<IKJAChildFormInfo> m_FormCol = new List<IKJAChildFormInfo>();
        /// <summary>
        /// Main places this label on the main window's status strip, so SendDataValue only has to
        /// set its text.
        /// </summary>
        public readonly ToolStripStatusLabel m_StatusLabel = new ToolStripStatusLabel();

        public void FunAddForm(IKJAChildFormInfo pChildForm)
        {
            m_FormCol.Add(pChildForm);
        }

        public void FunSetFormActive(string strSensorCode)
        {
            foreach (IKJAChildFormInfo _Form in m_FormCol)
            {
                // Marks each window with a matching sensor code and clears every other one. An
                // unknown code leaves no window active, so the next tool click does nothing.
                _Form.ProIsFormActive = _Form.ProRelationSensorCode == strSensorCode;
            }
        }

        public void FunReMoveForm(string strFormName)
        {
            // Removes every entry with that name, not only the first; an unknown name removes
            // nothing.
            m_FormCol.RemoveAll(_Form => _Form.ProGetThisFormName == strFormName);
        }

        public void SendDataValue(SortedList SensorValueCol, KJAColObj ObjType, string strFrmName, string strSensorCode)
        {
            // Builds one line, with times in ascending key order. For example, two readings give
            // "M01S001 SensorHistoryData:  08:00:00 5  08:03:00 6". Each key must be a DateTime,
            // or the cast below throws.
            string _Text = strSensorCode + " " + ObjType + ":";
            foreach (DictionaryEntry _Entry in SensorValueCol)
            {
                _Text += "  " + ((DateTime)_Entry.Key).ToString("HH:mm:ss") + " " + _Entry.Value;
            }
            m_StatusLabel.Text = _Text;
        }

        /// <summary>
        /// A toolbar button: the tool goes to the active child window.
        /// </summary>
        public void FunSendTool(enuBaseTool ToolType)
        {
            // The first window flagged active receives the tool; with none flagged, or no
            // subscriber, the click has no effect.
            IKJAChildFormInfo _Active = m_FormCol.Find(_Form => _Form.ProIsFormActive);
            if (_Active != null && m_KJAMainFormToolSendEvent != null)
            {
                m_KJAMainFormToolSendEvent(ToolType, _Active.ProGetThisFormName);
            }
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Form _MainForm = new Form { IsMdiContainer = true, Text = "KJA", Size = new Size(1200, 1000) };
            KJAMessageHub _Hub = new KJAMessageHub();
            ToolStrip _ToolBar = new ToolStrip();
            foreach (enuBaseTool _Tool in Enum.GetValues(typeof(enuBaseTool)))
            {
                // Copies the loop value into a local that the click handler captures, so each
                // button sends the tool it was created for.
                enuBaseTool _ThisTool = _Tool;
                _ToolBar.Items.Add(_Tool.ToString(), null, (sender, e) => _Hub.FunSendTool(_ThisTool));
            }
            StatusStrip _StatusBar = new StatusStrip();
            _StatusBar.Items.Add(_Hub.m_StatusLabel);
            _MainForm.Controls.Add(_ToolBar);
            _MainForm.Controls.Add(_StatusBar);

            // args[0] and args[1] are read unchecked, so fewer than two arguments throws
            // IndexOutOfRangeException here.
            KJARealDataDispTool _DispTool = new KJARealDataDispTool(args[0], args[1]);
            _DispTool.FunRegClient();
            _MainForm.Shown += (sender, e) =>
            {
                // Opens one child window per sensor code from the third argument on, all with the
                // same hub, once the main window is shown. With no codes the main window stays
                // empty.
                for (int i = 2; i < args.Length; i++)
                {
                    _DispTool.FunNewDispFrm(args[i], _MainForm, _Hub);
                }
                _MainForm.LayoutMdi(MdiLayout.TileHorizontal);
            };
            Application.Run(_MainForm);
        }
    }
}
