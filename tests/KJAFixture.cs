using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXVOTEC.MSRP.KJACommon;
using IXVOTEC.MSRP.KJADataReceive;
using KJAExample;
using Xunit;

namespace KJADataReceive.Tests
{
    /// <summary>
    /// Once for all tests: the stand-in data server for M01/G01 in its own process, and the tool
    /// connected to it (FunRegClient registers its channel once a process).
    /// </summary>
    public sealed class KJAFixture : IDisposable
    {
        public readonly Process Server;
        public readonly KJARealDataDispTool Tool;

        public KJAFixture()
        {
            string _Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/KJADataServer/bin/Debug/net48/KJADataServer.exe");
            Server = Process.Start(new ProcessStartInfo("mono", "\"" + _Exe + "\" M01 G01")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            });
            Assert.StartsWith("publishing", Server.StandardOutput.ReadLine());
            Tool = new KJARealDataDispTool("M01", "G01");
            Tool.FunRegClient();
            Assert.NotNull(KJARealDataDispTool.m_Warper);
        }

        public void Dispose()
        {
            Server.Kill();
        }
    }

    [CollectionDefinition("KJA")]
    public class KJACollection : ICollectionFixture<KJAFixture>
    {
    }

    /// <summary>
    /// A sensor's window opened by the tool inside an MDI main window, with the example's hub.
    /// </summary>
    public sealed class KJAWindow : IDisposable
    {
        public readonly Form Parent;
        public readonly KJAMessageHub Hub;
        public readonly FrmKJADataReceiveObj Form;

        /// <param name="pBeside">a window whose main window and hub this one shares</param>
        public KJAWindow(KJAFixture pFixture, KJAWindow pBeside = null, string strSensorCode = "M01S001")
        {
            Parent = pBeside != null ? pBeside.Parent : new Form { IsMdiContainer = true, Size = new Size(1000, 700) };
            Hub = pBeside != null ? pBeside.Hub : new KJAMessageHub();
            Parent.Show();
            Form = (FrmKJADataReceiveObj)pFixture.Tool.FunNewDispFrm(strSensorCode, Parent, Hub);
            Pump(() => false, 300);
        }

        public Label Label { get { return (Label)Form.Controls.Find("LblDataValue", true)[0]; } }
        public PictureBox Picture { get { return (PictureBox)Form.Controls.Find("PicDisplay", true)[0]; } }
        public IKJADrawingTemplate Template { get { return (IKJADrawingTemplate)Field(Form, "m_Template"); } }
        public IKJALine Line { get { return (IKJALine)((SortedList)Field(Form, "m_LineInfoCol"))[Form.ProSensorCodeValue]; } }

        /// <summary>
        /// A reading pushed through the wrapper from another thread, as the remoting callback does.
        /// </summary>
        public static void Push(DateTime dtTime, float fValue, string strState = "实时值传送", string strSensorCode = "M01S001")
        {
            Hashtable _Col = new Hashtable();
            _Col[strSensorCode] = new KJSensorValueInfo { RecTimeValue = dtTime, RealDataValue = fValue, ProOperValue = strState };
            Push(_Col);
        }

        public static void Push(Hashtable pSensorValueCol)
        {
            Task _Push = Task.Run(() => KJARealDataDispTool.m_Warper.FunReleaseKJAData(pSensorValueCol));
            Pump(() => _Push.IsCompleted, 10000);
            _Push.Wait();
        }

        /// <summary>
        /// Runs the message loop until done() or the time is up.
        /// </summary>
        public static void Pump(Func<bool> done, int iMilliseconds)
        {
            Stopwatch _Watch = Stopwatch.StartNew();
            while (!done() && _Watch.ElapsedMilliseconds < iMilliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public static object Field(object pObject, string strName)
        {
            return pObject.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObject);
        }

        /// <summary>
        /// Pixels of that colour in the picture's image.
        /// </summary>
        public int CountPixels(Color pColor)
        {
            Bitmap _Bitmap = (Bitmap)Picture.Image;
            int _Count = 0;
            for (int x = 0; x < _Bitmap.Width; x++)
                for (int y = 0; y < _Bitmap.Height; y++)
                    if (_Bitmap.GetPixel(x, y).ToArgb() == pColor.ToArgb()) { _Count++; }
            return _Count;
        }

        public void Dispose()
        {
            if (!Form.IsDisposed) { Form.Close(); }
            if (Hub.m_FormCol.Count == 0) { Parent.Dispose(); }
        }
    }
}
