/*
 * Draws pen strokes as line segments onto two Graphics targets at once and records each segment so
 * it can be drawn again later. Handwriting is called for each touch point with the previous point
 * and hands back the new segment through the sign reference. Recallwriting takes a list of these
 * segments and redraws them using the stored widths.
 */
using PrinoTro.HWApi;
using PrinoTro.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PrinoTro
{
    public class HandwritingHelper
    {
        public static void Handwriting(Point? oldpt, Point pt, TOUCH_INFO info, int gnCachedPreesure, ref Graphics gra, ref Graphics grasave, ref SignModel sign)
        {
            // A segment is drawn only when the cached pressure and the current sample's pressure
            // are both non-zero and a previous point exists; otherwise sign keeps its earlier
            // value.
            if (gnCachedPreesure != 0 && info.pressure != 0)
            {
                if (oldpt != null)
                {
                    // Width grows with pressure from a base of 2.5: a pressure of 800 gives 800 /
                    // 400 + 2.5 = 4.5.
                    Pen pen = new Pen(Color.Black, info.pressure / 400 + 2.5f);
                    pen.LineJoin = LineJoin.Round;
                    pen.DashCap = DashCap.Round;

                    gra.DrawLine(pen, oldpt.Value, pt);
                    grasave.DrawLine(pen, oldpt.Value, pt);

                    // Pressure stores the pen width, not the raw pressure, which is why
                    // Recallwriting passes it straight to the Pen as the width.
                    sign = new SignModel() { DateTime = DateTime.Now, Pt1 = new Point(oldpt.Value.X, oldpt.Value.Y), Pt2 = new Point(pt.X, pt.Y), Pressure = pen.Width };
                }
            }
        }
        /// <summary>
        /// 笔迹回放
        /// </summary>
        /// <param name="signs">加载的签名数据</param>
        /// <param name="gra">开始画笔</param>
        /// <param name="grasave">已保存的画笔</param>
        public static void Recallwriting(List<SignModel> signs, ref Graphics gra, ref Graphics grasave)
        {
            try
            {
                if (signs == null)
                    return;

                // Segments are drawn to both targets in list order; if a draw throws, the segments
                // already drawn stay and the rest are skipped after logging.
                foreach (var item in signs)
                {
                    Pen pen = new Pen(Color.Black, item.Pressure);
                    pen.LineJoin = LineJoin.Round;
                    pen.DashCap = DashCap.Round;
                    gra.DrawLine(pen, item.Pt1, item.Pt2);
                    grasave.DrawLine(pen, item.Pt1, item.Pt2);
                }
            }
            catch (Exception ex)
            {
                Log.LogHelper.Error("HandwritingHelper", "笔迹回溯出错", ex);
            }
        }
    }
}
