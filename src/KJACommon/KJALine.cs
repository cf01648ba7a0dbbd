/*
 * Holds one sensor's curve as readings keyed by time and draws it through the drawing template.
 * Points stay in value space. Each FunDrawLine converts them to pixels with the template's current
 * scale and origin, so a rescale or axis shift needs only a redraw. A later point with the same
 * time replaces the earlier one, and FunSetInvPnt trims points that have fallen before the origin
 * time.
 */
using System;
using System.Collections;
using System.Drawing;

namespace IXVOTEC.MSRP.KJACommon
{
    /// <summary>
    /// 一个传感器的曲线：按时间排序的点
    /// </summary>
    public interface IKJALine
    {
        Pen ProLineSymbol { get; set; }
        SortedList ProGetPointCollection { get; }
        int ProGetPointCount { get; }
        void FunAddPoint(IKJAPoint pPoint);
        void FunDrawLine(Graphics pGrp);
        void FunSetInvPnt();
    }

    public class KJALine : IKJALine
    {
        private readonly IKJADrawingTemplate m_Template;
        //Key：时间，Value：IKJAPoint
        private readonly SortedList m_PointCol = new SortedList();

        /// <param name="pTemplate">绘图模板</param>
        /// <param name="strSensorCode">曲线所属传感器编号</param>
        public KJALine(IKJADrawingTemplate pTemplate, string strSensorCode)
        {
            m_Template = pTemplate;
            ProLineSymbol = new Pen(Color.Blue, 2);
        }

        public Pen ProLineSymbol { get; set; }

        public SortedList ProGetPointCollection
        {
            get { return m_PointCol; }
        }

        public int ProGetPointCount
        {
            get { return m_PointCol.Count; }
        }

        /// <summary>
        /// 加点（同一时间的点被替换）
        /// </summary>
        public void FunAddPoint(IKJAPoint pPoint)
        {
            m_PointCol[pPoint.ProDataTimeValue] = pPoint;
        }

        /// <summary>
        /// 以 ProLineSymbol 画线，只画在坐标区内
        /// </summary>
        public void FunDrawLine(Graphics pGrp)
        {
            if (m_PointCol.Count == 0) { return; }
            // The array has at least two entries because DrawLines needs two. A single reading is
            // drawn as a 1 px horizontal stroke so it stays visible.
            PointF[] _Points = new PointF[Math.Max(2, m_PointCol.Count)];
            for (int i = 0; i < m_PointCol.Count; i++)
            {
                IKJAPoint _Point = (IKJAPoint)m_PointCol.GetByIndex(i);
                _Points[i] = m_Template.FunGetCoordinatePoint(_Point.ProDataTimeValue, _Point.ProSensorValue);
            }
            if (m_PointCol.Count == 1)
            {
                _Points[1] = new PointF(_Points[0].X + 1, _Points[0].Y);
            }
            // Clips to the axes area, so points before the origin or above the Y maximum are cut
            // off. The clip is reset afterwards so later drawing on the same Graphics is
            // unaffected.
            pGrp.SetClip(m_Template.ProCoordinateRect);
            pGrp.DrawLines(ProLineSymbol, _Points);
            pGrp.ResetClip();
        }

        /// <summary>
        /// 去掉已移出X轴（早于起点时间）的点
        /// </summary>
        public void FunSetInvPnt()
        {
            // Keys ascend, so removing index 0 until the first key reaches the origin drops
            // exactly the earlier points. An origin moved 180 s forward drops every point in those
            // 180 s.
            while (m_PointCol.Count > 0 && (DateTime)m_PointCol.GetKey(0) < m_Template.ProCoordinateOrginTime)
            {
                m_PointCol.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// 点：时间与数值
    /// </summary>
    public interface IKJAPoint
    {
        DateTime ProDataTimeValue { get; set; }
        float ProSensorValue { get; set; }
    }

    public class KJAPoint2 : IKJAPoint
    {
        public KJAPoint2()
        {
        }

        /// <param name="pTemplate">点所画入的模板（换算在画线时由线的模板完成）</param>
        public KJAPoint2(DateTime dtTime, float fValue, IKJADrawingTemplate pTemplate)
        {
            ProDataTimeValue = dtTime;
            ProSensorValue = fValue;
        }

        public DateTime ProDataTimeValue { get; set; }

        public float ProSensorValue { get; set; }
    }
}
