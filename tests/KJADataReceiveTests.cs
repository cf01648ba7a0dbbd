/*
 * xUnit tests of the real-time display client, sharing a fixture whose server process takes
 * readings on its standard input. Most tests build a KJAWindow around one child window for sensor
 * M01S001 of mine M01, group G01. They drive it through the hub, the server or pushed value
 * tables, then check the label, hub state, template and chart bitmap pixels. They need sensor
 * definitions, remoting parameters and recent readings stored for those codes. J13 uses no
 * database and draws two fixed lines on its own template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using IXVOTEC.MSRP.KJABaseTool;
using IXVOTEC.MSRP.KJAClientCommon;
using IXVOTEC.MSRP.KJACommon;
using IXVOTEC.MSRP.KJADataReceive;
using KJAExample;
using Xunit;

namespace KJADataReceive.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which matters because they share static
    /// state and one server.
    /// </summary>
    [Collection("KJA")]
    public class KJADataReceiveTests
    {
        private readonly KJAFixture m_Fixture;

        public KJADataReceiveTests(KJAFixture pFixture)
        {
            m_Fixture = pFixture;
        }

        private static string[] SensorCodes()
        {
            // Reads the statically held sensor table, which J1 shows is replaced each time a
            // KJARealDataDispTool is created.
            DataTable _Table = KJARealDataDispPubParameter.ProSensorDefineTable;
            string[] _Codes = new string[_Table.Rows.Count];
            for (int i = 0; i < _Codes.Length; i++) { _Codes[i] = _Table.Rows[i]["SensorCode"].ToString(); }
            return _Codes;
        }

        [Fact]
        public void J1_PreparesTheMineAndGroupsKJcGSensorsAndRemotingParameters()
        {
            // Setting up M02, G01 must load that pair's sensors and ports. The later M01 setup
            // replaces them, which leaves the statics on M01.
            new KJARealDataDispTool("M02", "G01");
            Assert.Equal(new[] { "M02S001" }, SensorCodes());
            Assert.Equal(18087, KJARealDataDispPubParameter.ProServerPort);
            Assert.Equal(18088, KJARealDataDispPubParameter.ProClientPort);

            new KJARealDataDispTool("M01", "G01", "M01S001");
            Assert.Equal(new[] { "M01S001", "M01S002" }, SensorCodes());
            Assert.Equal("KJADataPublisher", KJARealDataDispPubParameter.ProGetRemotObjName);
            Assert.Equal(18085, KJARealDataDispPubParameter.ProServerPort);
            Assert.Equal(18086, KJARealDataDispPubParameter.ProClientPort);
            Assert.Equal("M01", KJARealDataDispPubParameter.ProSysInfo.GetKJAMineCode);
        }

        [Fact]
        public void J12_LooksUpCodeAndAddress()
        {
            DataTable _Table = KJARealDataDispPubParameter.ProSensorDefineTable;
            // The address matches as written, quote included. Lookups that find nothing return an
            // empty string, not null. M02S001 is absent because the table now holds M01's sensors.
            Assert.Equal("M01S002", KJARealDataDispPubParameter.FunGetSensorCodeByAdrress(_Table, "01A'02"));
            Assert.Equal("01A'02", KJARealDataDispPubParameter.FunGetSensorAddressBySensorCode(_Table, "M01S002"));
            Assert.Equal("", KJARealDataDispPubParameter.FunGetSensorCodeByAdrress(_Table, "02A01"));
            Assert.Equal("", KJARealDataDispPubParameter.FunGetSensorAddressBySensorCode(_Table, "M02S001"));
        }

        [Fact]
        public void J2_ReadingRaisedByTheServerReachesTheWindow()
        {
            using (KJAWindow _Window = new KJAWindow(m_Fixture))
            {
                // Each "SensorCode Value" line becomes one broadcast; Flush sends it to the
                // process at once.
                m_Fixture.Server.StandardInput.WriteLine("M01S001 17.5");
                m_Fixture.Server.StandardInput.Flush();
                // Pumps messages for up to 10 s, since the reading comes back asynchronously from
                // the server process.
                KJAWindow.Pump(() => _Window.Label.Text.StartsWith("实时值:17.5"), 10000);
                Assert.StartsWith("实时值:17.5", _Window.Label.Text);
            }
        }

        [Fact]
        public void J3_OpensTheWindowWithTheStoredReadingsOfTheLast30Minutes()
        {
            using (KJAWindow _Window = new KJAWindow(m_Fixture))
            {
                DateTime _Now = KJACommonFunDefine.FunGetServerCurrentDate();
                Assert.Same(_Window.Parent, _Window.Form.MdiParent);
                Assert.Contains("01A01", _Window.Form.Text);
                Assert.Same(_Window.Form, Assert.Single(_Window.Hub.m_FormCol));
                Assert.True(_Window.Form.ProIsFormActive);
                // The window opens 30 minutes back; one minute either side covers the time between
                // opening and reading the clock.
                Assert.InRange(_Window.Template.ProCoordinateOrginTime, _Now.AddMinutes(-31), _Now.AddMinutes(-29));
                DataTable _Stored = KJASearchTool.FunGetSensorDataVlue("M01S001", "M01", "G01", _Now, _Window.Template.ProCoordinateOrginTime);
                // Expects between 2 and 30 stored readings in that half hour, and the line must
                // hold exactly those.
                Assert.InRange(_Stored.Rows.Count, 2, 30);
                Assert.Equal(_Stored.Rows.Count, _Window.Line.ProGetPointCount);
                // More than 300 blue pixels shows the curve was really drawn on the image.
                Assert.True(_Window.CountPixels(Color.Blue) > 300);

                FrmKJADataReceiveObj _Created = new FrmKJADataReceiveObj("M01S002", _Window.Hub);
                _Created.FunCreatForm(_Window.Parent);
                Assert.Same(_Window.Parent, _Created.MdiParent);
                Assert.Contains("01A'02", _Created.Text);
                _Created.Close();
            }
        }
        [Fact]
        public void J4_LabelShowsTheReadingByState()
        {
            using (KJAWindow _Window = new KJAWindow(m_Fixture))
            {
                DateTime _Time = KJACommonFunDefine.FunGetServerCurrentDate();
                KJAWindow.Push(_Time, 21.5f);
                // For a normal reading the label shows the value and the exact reading time.
                // Another state string replaces the value, and a null state gives a text without
                // any value.
                Assert.Equal("实时值:21.5  更新时间:" + _Time, _Window.Label.Text);
                KJAWindow.Push(_Time, 0, "标校");
                Assert.StartsWith("实时值:标校  更新时间:", _Window.Label.Text);
                KJAWindow.Push(_Time, 0, null);
                Assert.StartsWith("传感器断线  更新时间:", _Window.Label.Text);

                Hashtable _Col = new Hashtable();
                _Col["M01S001"] = new KJSensorValueInfo { RecTimeValue = _Time, RealDataValue = 3, ProOperValue = "实时值传送", ProHasWidthRatio = true, ProPeakRatio = 1.5f, ProWidthRatio = 2, ProHasKV = true, ProKV = 1.25f };
                KJAWindow.Push(_Col);
                // With ProHasWidthRatio set, the label shows the peak and width ratios instead of
                // KV. Only after clearing it does KV appear, with three decimals.
                Assert.StartsWith("实时值:3  波峰比:1.5  波宽比:2  更新时间:", _Window.Label.Text);
                ((KJSensorValueInfo)_Col["M01S001"]).ProHasWidthRatio = false;
                KJAWindow.Push(_Col);
                Assert.StartsWith("实时值:3  KV:1.250  更新时间:", _Window.Label.Text);

                // A reading for another sensor leaves this window's label unchanged.
                KJAWindow.Push(_Time, 99, "实时值传送", "M01S002");
                Assert.StartsWith("实时值:3  KV:1.250", _Window.Label.Text);
            }
        }

        [Fact]
        public void J4_CurveMovesOnWithNewerNonNegativeReadingsOnly()
        {
            using (KJAWindow _Window = new KJAWindow(m_Fixture))
            {
                // Two minutes past server time puts the reading beyond the axis end. Afterwards
                // the origin is exactly 29 minutes before it, one 3-minute tick short of the
                // 30-minute span.
                DateTime _Time = KJACommonFunDefine.FunGetServerCurrentDate().AddMinutes(2);
                int _Count = _Window.Line.ProGetPointCount;
                List<int> _PaintThreads = new List<int>();
                // Records the thread of each invalidation, to check repainting happens only on the
                // thread that created the control.
                _Window.Picture.Invalidated += (s, e) => _PaintThreads.Add(Thread.CurrentThread.ManagedThreadId);
                KJAWindow.Push(_Time, 40);
                Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, new HashSet<int>(_PaintThreads));
                Assert.Equal(_Count + 1, _Window.Line.ProGetPointCount);
                Assert.Equal(_Time.AddMinutes(-29), _Window.Template.ProCoordinateOrginTime);
                Assert.True(_Window.CountPixels(Color.Red) > 300);

                // A negative value and a reading older than the newest are both ignored, so the
                // count is unchanged and the newest point is still the one at _Time.
                KJAWindow.Push(_Time.AddSeconds(10), -1);
                KJAWindow.Push(_Time.AddSeconds(-10), 5);
                Assert.Equal(_Count + 1, _Window.Line.ProGetPointCount);
                Assert.Equal(_Time, ((IKJAPoint)_Window.Line.ProGetPointCollection.GetByIndex(_Count)).ProDataTimeValue);
            }
        }

        [Fact]
        public void J5_J6_ToolbarToolsReachTheActiveWindowOnly()
        {
            using (KJAWindow _First = new KJAWindow(m_Fixture))
            using (KJAWindow _Second = new KJAWindow(m_Fixture, _First, "M01S002"))
            {
                // With the second window active, the Y tools change only its template: 50 halves
                // to 25, then two doublings give 100, while the first stays at 50.
                _First.Hub.FunSetFormActive("M01S002");
                _First.Hub.FunSendTool(enuBaseTool.YMaxHalve);
                Assert.Equal(50, _First.Template.ProYMaxDistance);
                Assert.Equal(25, _Second.Template.ProYMaxDistance);
                _First.Hub.FunSendTool(enuBaseTool.YMaxDouble);
                _First.Hub.FunSendTool(enuBaseTool.YMaxDouble);
                Assert.Equal(100, _Second.Template.ProYMaxDistance);

                DateTime _Time = KJACommonFunDefine.FunGetServerCurrentDate();
                KJAWindow.Push(_Time, 7);
                _First.Hub.FunSetFormActive("M01S001");
                // Stopping the first window's reception makes it miss the reading of 8; after
                // resuming it shows 9.
                _First.Hub.FunSendTool(enuBaseTool.ReceiveStop);
                KJAWindow.Push(_Time.AddSeconds(1), 8);
                Assert.StartsWith("实时值:7 ", _First.Label.Text);
                _First.Hub.FunSendTool(enuBaseTool.ReceiveResume);
                KJAWindow.Push(_Time.AddSeconds(2), 9);
                Assert.StartsWith("实时值:9 ", _First.Label.Text);
            }
        }

        [Fact]
        public void J7_ChangingTheYMaximumRedrawsTheCurve()
        {
            using (KJAWindow _Window = new KJAWindow(m_Fixture))
            {
                int _Top = TopOf(_Window, Color.Blue);
                _Window.Form.FunChangeTemplateMessage(100);
                Assert.Equal(100, _Window.Template.ProYMaxDistance);
                // Raising the maximum from 50 to 100 halves the pixels per unit, so the curve's
                // highest blue row moves down by more than 50 px.
                Assert.True(TopOf(_Window, Color.Blue) > _Top + 50);
            }
        }

        private static int TopOf(KJAWindow pWindow, Color pColor)
        {
            // Scans rows from the top and returns the first row holding an exact colour match, or
            // -1 if none.
            Bitmap _Bitmap = (Bitmap)pWindow.Picture.Image;
            for (int y = 0; y < _Bitmap.Height; y++)
                for (int x = 0; x < _Bitmap.Width; x++)
                    if (_Bitmap.GetPixel(x, y).ToArgb() == pColor.ToArgb()) { return y; }
            return -1;
        }

        [Fact]
        public void J8_ResizedWindowIsRedrawnAtItsNewSize()
        {
            using (KJAWindow _Window = new KJAWindow(m_Fixture))
            {
                int _YLong = _Window.Template.ProYCoordinateLong;
                _Window.Form.WindowState = FormWindowState.Maximized;
                // The condition never holds, so this just pumps messages for 300 ms to let the
                // resize be processed.
                KJAWindow.Pump(() => false, 300);
                Assert.True(_Window.Template.ProYCoordinateLong > _YLong);
                // The bitmap must be recreated at the picture box's new size, and the Y axis
                // lengthened.
                Assert.Equal(_Window.Picture.Size, _Window.Picture.Image.Size);
                Assert.True(_Window.CountPixels(Color.Blue) > 300);
            }
        }

        [Fact]
        public void J9_QueryClickSendsTheStoredReadingsAroundThatTime()
        {
            using (KJAWindow _Window = new KJAWindow(m_Fixture))
            {
                // Takes the eleventh point, so the window needs at least 11 stored readings in its
                // half hour.
                IKJAPoint _Point = (IKJAPoint)_Window.Line.ProGetPointCollection.GetByIndex(10);
                PointF _Xy = _Window.Template.FunGetCoordinatePoint(_Point.ProDataTimeValue, _Point.ProSensorValue);
                _Window.Hub.FunSendTool(enuBaseTool.DataQuery);
                // Calls the protected OnMouseClick, which raises MouseClick as a real click would,
                // at the point's X rounded and Y truncated.
                typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(_Window.Picture, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(_Xy.X), (int)_Xy.Y, 0) });
                Assert.StartsWith("M01S001 SensorHistoryData:", _Window.Hub.m_StatusLabel.Text);
                // The query spans one tick either side of the clicked time, so the point's own
                // time and value must be among those sent.
                Assert.Contains(_Point.ProDataTimeValue.ToString("HH:mm:ss") + " " + _Point.ProSensorValue, _Window.Hub.m_StatusLabel.Text);
            }
        }

        [Fact]
        public void J10_ActivatedWindowIsMarkedActiveInTheHub()
        {
            using (KJAWindow _First = new KJAWindow(m_Fixture))
            using (KJAWindow _Second = new KJAWindow(m_Fixture, _First, "M01S002"))
            {
                Assert.False(_First.Form.ProIsFormActive);
                _First.Form.FunSetThisActive();
                // Pumps for up to 3 s until the first form reports active.
                KJAWindow.Pump(() => _First.Form.ProIsFormActive, 3000);
                Assert.True(_First.Form.ProIsFormActive);
                Assert.False(_Second.Form.ProIsFormActive);
            }
        }

        [Fact]
        public void J11_ClosedWindowLeavesTheHubAndTakesNoMoreReadings()
        {
            using (KJAWindow _Window = new KJAWindow(m_Fixture))
            {
                _Window.Form.Close();
                Assert.Empty(_Window.Hub.m_FormCol);
                // Gets the shared receiver's event delegate and checks that no handler targets the
                // closed form.
                Delegate _Handlers = (Delegate)KJAWindow.Field(KJARealDataDispTool.m_Warper, "On_KJASensorValueDataReceived");
                Assert.DoesNotContain(_Handlers.GetInvocationList(), _Handler => _Handler.Target == _Window.Form);
            }
        }

        [Fact]
        public void J13_DrawsTheNewestReadingsAndShiftsTheAxisOnce()
        {
            // A fixed origin keeps every expected time exact.
            DateTime _Origin = new DateTime(2026, 1, 1, 8, 0, 0);
            IKJADrawingTemplate _Template = new KJADrawingTemplate("M01", "G01");
            PictureBox _Picture = new PictureBox { Size = new Size(695, 404), BackColor = Color.White };
            _Picture.Image = new Bitmap(695, 404);
            _Template.FunDrawCoordinateToDC(Graphics.FromImage(_Picture.Image), _Origin);
            SortedList _Lines = new SortedList();
            Hashtable _Values = new Hashtable();
            foreach (string _Code in new[] { "A", "B" })
            {
                KJALine _Line = new KJALine(_Template, _Code);
                _Line.FunAddPoint(new KJAPoint2(_Origin.AddSeconds(60), 10, _Template));
                _Line.FunAddPoint(new KJAPoint2(_Origin.AddSeconds(600), 20, _Template));
                _Lines[_Code] = _Line;
                // The newest reading for both sensors is at 780 s, 180 s after each line's last
                // point.
                _Values[_Code] = new KJSensorValueInfo { RecTimeValue = _Origin.AddSeconds(780), RealDataValue = 30 };
            }
            // C is listed but has neither a line nor a reading, and must be passed over without
            // error.
            KJARealDataDispPubParameter.FunDrawLineToPic(_Picture, new ArrayList { "A", "B", "C" }, _Lines, _Template, _Values);

            // 180 s after the last point: 60 px at 60 px and 180 s a tick, so the origin moves on 180 s.
            Assert.Equal(_Origin.AddSeconds(180), _Template.ProCoordinateOrginTime);
            foreach (IKJALine _Line in _Lines.Values)
            {
                // The 60 s point falls before the new origin and is dropped. The 600 s point
                // stays, and the 780 s reading is added as the second point.
                Assert.Equal(new[] { _Origin.AddSeconds(600), _Origin.AddSeconds(780) }, new[] { (DateTime)_Line.ProGetPointCollection.GetKey(0), (DateTime)_Line.ProGetPointCollection.GetKey(1) });
            }
        }
    }
}
