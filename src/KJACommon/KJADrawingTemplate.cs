/*
 * Maps readings onto a chart bitmap. X is time, ProXUnit pixels per tick of ProXValueUnit seconds,
 * and Y is value, ProYUnit pixels per tick of ProYValueUnit. The origin sits 50 px from the left
 * and ProYCoordinateLong px below a 30 px top margin, and ProCoordinateOrginTime is the time at
 * that origin. FunGetCoordinatePoint and FunGetTimeByX convert between the two spaces. The drawing
 * methods paint axes, ticks, labels and dotted grid lines. Lines and click handlers holding the
 * same template see any scale or origin change at once.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IXVOTEC.MSRP.KJACommon
{
    /// <summary>
    /// 绘图模板：时间X轴、数值Y轴，以及时间、数值到图像坐标的换算
    /// </summary>
    public interface IKJADrawingTemplate
    {
        string ProMineCode { get; }
        string ProGroupCode { get; }
        int ProCriticalLineDensity { get; set; }
        bool ProIsDispVerticSegment { get; set; }
        int ProXUnit { get; }
        float ProXValueUnit { get; set; }
        int ProXCoordinateLong { get; }
        int ProYUnit { get; set; }
        float ProYValueUnit { get; }
        float ProYMaxDistance { get; set; }
        int ProYCoordinateLong { get; set; }
        int ProYCoordinateInitLong { get; }
        int ProSetOrginXMov { get; set; }
        DateTime ProCoordinateOrginTime { get; set; }
        DateTime ProSearchMaxTime { get; set; }
        DateTime ProSearchMinTime { get; set; }
        bool ProSaveSessionOrNot { get; set; }
        double ProGetDrawingTimeInterve { get; }
        Rectangle ProCoordinateRect { get; }
        void FunDrawCoordinateToDC(Graphics pGrp, DateTime dtOrginTime);
        void FunMoveXCoordinate(Graphics pGrp, Color pBackColor, int iMoveX);
        PointF FunGetCoordinatePoint(DateTime dtTime, float fValue);
        DateTime FunGetTimeByX(int iX);
    }

    public class KJADrawingTemplate : IKJADrawingTemplate
    {
        //原点离图像左边、Y轴顶端离图像上边的像素
        private const int m_OrginX = 50;
        private const int m_TopSpace = 30;
        private readonly Font m_Font = new Font(FontFamily.GenericSansSerif, 8);
        /// <summary>
        /// Starts at 50, which with the 300 px axis and 5 per tick gives the 30 px tick set in the
        /// constructor, so both agree before any change.
        /// </summary>
        private float m_YMaxDistance = 50;

        public KJADrawingTemplate(string strMineCode, string strGroupCode)
        {
            ProMineCode = strMineCode;
            ProGroupCode = strGroupCode;
            ProCriticalLineDensity = 1;
            ProIsDispVerticSegment = true;
            // 180 s per 60 px tick is 3 s per pixel, so the 600 px axis spans 1800 s, 30 minutes.
            ProXValueUnit = 180;
            ProYUnit = 30;
            ProYCoordinateLong = ProYCoordinateInitLong;
            ProSetOrginXMov = 1;
        }

        public string ProMineCode { get; private set; }

        public string ProGroupCode { get; private set; }

        /// <summary>
        /// 每隔几个Y刻度画一条水平参考线
        /// </summary>
        public int ProCriticalLineDensity { get; set; }

        /// <summary>
        /// 是否在每个X刻度画竖直参考线
        /// </summary>
        public bool ProIsDispVerticSegment { get; set; }

        /// <summary>
        /// X刻度间隔（像素）
        /// </summary>
        public int ProXUnit { get { return 60; } }

        /// <summary>
        /// 一个X刻度的秒数
        /// </summary>
        public float ProXValueUnit { get; set; }

        /// <summary>
        /// X轴长（像素）
        /// </summary>
        public int ProXCoordinateLong { get { return 600; } }

        /// <summary>
        /// Y刻度间隔（像素）
        /// </summary>
        public int ProYUnit { get; set; }

        /// <summary>
        /// 一个Y刻度的数值
        /// </summary>
        public float ProYValueUnit { get { return 5; } }

        /// <summary>
        /// Y轴最大值；Y刻度间隔随之换算，使最大值落在Y轴顶端
        /// </summary>
        public float ProYMaxDistance
        {
            get { return m_YMaxDistance; }
            set
            {
                m_YMaxDistance = value;
                // Keeps the top tick at the axis top. A maximum of 100 on a 300 px axis gives 300
                // × 5 / 100 = 15 px per tick, and 25 gives 60. The cast truncates, so 70 gives 21
                // rather than 21.43. ProYCoordinateLong is read here, so it must be set before the
                // maximum for the tick to match the new length.
                ProYUnit = (int)(ProYCoordinateLong * ProYValueUnit / value);
            }
        }

        /// <summary>
        /// Y轴长（像素）
        /// </summary>
        public int ProYCoordinateLong { get; set; }

        /// <summary>
        /// 初始图像大小时的Y轴长（像素）
        /// </summary>
        public int ProYCoordinateInitLong { get { return 300; } }

        /// <summary>
        /// 原点的X位移（像素，从1计）：全部刷新时X轴移动它减一，默认1为原地重画
        /// </summary>
        public int ProSetOrginXMov { get; set; }

        /// <summary>
        /// X轴起点的时间
        /// </summary>
        public DateTime ProCoordinateOrginTime { get; set; }

        /// <summary>
        /// 所显示数据的时间范围
        /// </summary>
        public DateTime ProSearchMaxTime { get; set; }

        public DateTime ProSearchMinTime { get; set; }

        /// <summary>
        /// 是否需保存绘图状态
        /// </summary>
        public bool ProSaveSessionOrNot { get; set; }

        /// <summary>
        /// X轴所跨的秒数
        /// </summary>
        public double ProGetDrawingTimeInterve
        {
            get { return ProXCoordinateLong * ProXValueUnit / ProXUnit; }
        }

        /// <summary>
        /// 坐标区（线画在其中）
        /// </summary>
        public Rectangle ProCoordinateRect
        {
            // One pixel wider and taller than the axes, so the right end of the X axis and the top
            // of the Y axis fall inside the clip that KJALine.FunDrawLine sets.
            get { return new Rectangle(m_OrginX, m_TopSpace, ProXCoordinateLong + 1, ProYCoordinateLong + 1); }
        }

        /// <summary>
        /// 以 dtOrginTime 为X轴起点画坐标轴、刻度及其文字
        /// </summary>
        public void FunDrawCoordinateToDC(Graphics pGrp, DateTime dtOrginTime)
        {
            ProCoordinateOrginTime = dtOrginTime;
            FunDrawCoordinate(pGrp, Color.Black);
        }

        /// <summary>
        /// X轴平移 iMoveX 像素（负数左移，起点时间随之后推）：先以背景色擦去原坐标
        /// </summary>
        public void FunMoveXCoordinate(Graphics pGrp, Color pBackColor, int iMoveX)
        {
            // Erases by redrawing the current axes in the background colour. This only works while
            // the origin time and scales are still those the axes were drawn with.
            FunDrawCoordinate(pGrp, pBackColor);
            using (Brush _Brush = new SolidBrush(pBackColor))
            {
                pGrp.FillRectangle(_Brush, 0, 0, m_OrginX, m_TopSpace + ProYCoordinateLong + 6);
                pGrp.FillRectangle(_Brush, 0, m_TopSpace + ProYCoordinateLong + 1, m_OrginX + ProXCoordinateLong + 40, 20);
            }
            // A move of -60 px at 180 s per tick advances the origin by 60 × 180 / 60 = 180 s; a
            // positive move goes back in time. Only the axes are redrawn here, not the curves.
            ProCoordinateOrginTime = ProCoordinateOrginTime.AddSeconds(-1.0 * iMoveX * ProXValueUnit / ProXUnit);
            FunDrawCoordinate(pGrp, Color.Black);
        }

        public PointF FunGetCoordinatePoint(DateTime dtTime, float fValue)
        {
            // With the defaults and a 300 px axis, a reading of 20 at 600 s after the origin lands
            // at x = 50 + 600 × 60 / 180 = 250 and y = 30 + 300 − 20 × 30 / 5 = 210. Earlier times
            // give x below 50; values above the maximum go above the top.
            return new PointF((float)(m_OrginX + (dtTime - ProCoordinateOrginTime).TotalSeconds * ProXUnit / ProXValueUnit),
                m_TopSpace + ProYCoordinateLong - fValue * ProYUnit / ProYValueUnit);
        }

        public DateTime FunGetTimeByX(int iX)
        {
            // Inverse of the X mapping: x = 170 gives the origin plus (170 − 50) × 180 / 60 = 360
            // s, and x below 50 gives a time before the origin.
            return ProCoordinateOrginTime.AddSeconds((double)(iX - m_OrginX) * ProXValueUnit / ProXUnit);
        }

        private void FunDrawCoordinate(Graphics pGrp, Color pColor)
        {
            int _OrginY = m_TopSpace + ProYCoordinateLong;
            using (Pen _Pen = new Pen(pColor))
            using (Pen _GridPen = new Pen(pColor) { DashStyle = DashStyle.Dot })
            using (Brush _Brush = new SolidBrush(pColor))
            {
                pGrp.DrawLine(_Pen, m_OrginX, _OrginY, m_OrginX + ProXCoordinateLong, _OrginY);
                pGrp.DrawLine(_Pen, m_OrginX, _OrginY, m_OrginX, m_TopSpace);
                for (int i = 0; i * ProXUnit <= ProXCoordinateLong; i++)
                {
                    int _X = m_OrginX + i * ProXUnit;
                    pGrp.DrawLine(_Pen, _X, _OrginY, _X, _OrginY + 4);
                    if (ProIsDispVerticSegment && i > 0) { pGrp.DrawLine(_GridPen, _X, _OrginY, _X, m_TopSpace); }
                    pGrp.DrawString(ProCoordinateOrginTime.AddSeconds(i * ProXValueUnit).ToString("HH:mm:ss"), m_Font, _Brush, _X - 24, _OrginY + 6);
                }
                // Ticks continue while their value does not exceed the maximum. A maximum of 50
                // gives 11 ticks from 0 to 50, and 52 also stops at 50.
                for (int i = 0; i * ProYValueUnit <= ProYMaxDistance; i++)
                {
                    int _Y = _OrginY - i * ProYUnit;
                    pGrp.DrawLine(_Pen, m_OrginX - 4, _Y, m_OrginX, _Y);
                    // A dotted line is drawn at every ProCriticalLineDensity-th tick above zero;
                    // density 1 draws one at each.
                    if (i > 0 && i % ProCriticalLineDensity == 0) { pGrp.DrawLine(_GridPen, m_OrginX, _Y, m_OrginX + ProXCoordinateLong, _Y); }
                    pGrp.DrawString((i * ProYValueUnit).ToString(), m_Font, _Brush, 2, _Y - 6);
                }
            }
        }
    }
}
