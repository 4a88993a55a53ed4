/*
 * Draws straight arrows with GDI+: a line between two points and an optional filled triangular
 * head at either end, built from the line's direction. A private helper draws an open two-stroke
 * head from given offsets.
 */
using System;
using System.Drawing;

namespace BDEditor.Utils
{
    public static class DrawUtils
    {
        /// <summary>
        /// Draws a polyline from point+(dx,dy) through the tip to point+(-dy,dx), so the second
        /// wing is the first offset turned a quarter turn.
        /// </summary>
        private static void DrawArrowHead(Graphics g, Pen pen, PointF point, float sizeRatio, float phi, float lambda)
        {
            float dx = lambda * (0f - phi - sizeRatio);
            float dy = lambda * (sizeRatio - phi);
            g.DrawLines(pen, new PointF[3]
            {
                new PointF(point.X + dx, point.Y + dy),
                point,
                new PointF(point.X - dy, point.Y + dx)
            });
        }

        /// <summary>
        /// Рисует стрелку
        /// </summary>
        /// <param name="p1">Точка начала стрелки</param>
        /// <param name="p2">Точка конца стрелки</param>
        /// <param name="length">Размер стрелки</param>
        /// <param name="arrow1">Стрелка в точке начала</param>
        /// <param name="arrow2">Стрелка в точке конца</param>
        public static void DrawArrow(Graphics gr, Pen pen, PointF p1, PointF p2, float length, bool arrow1, bool arrow2)
        {
            gr.DrawLine(pen, p1, p2);
            // A head at the start point is the end head of the reversed arrow.
            if (arrow1)
            {
                // Passing false for the start and true for the end keeps the recursion to one
                // level; the shaft is drawn a second time there.
                DrawArrow(gr, pen, p2, p1, length, false, true);
            }
            if (!arrow2)
            {
                return;
            }
            // X difference comes first, so the angle is measured from the Y axis: Sin gives the X
            // offset and Cos the Y offset toward p1. With wings ±0.3 rad around it, p1=(0,0),
            // p2=(20,0) and length 10 give angle -π/2 and wing ends (10,3) and (10,-3).
            double angle = Math.Atan2(p1.X - p2.X, p1.Y - p2.Y);
            gr.DrawLine(pen, p2.X, p2.Y, (float)Convert.ToInt32((double)p2.X + (double)length * Math.Sin(0.3 + angle)), (float)Convert.ToInt32((double)p2.Y + (double)length * Math.Cos(0.3 + angle)));
            gr.DrawLine(pen, p2.X, p2.Y, (float)Convert.ToInt32((double)p2.X + (double)length * Math.Sin(angle - 0.3)), (float)Convert.ToInt32((double)p2.Y + (double)length * Math.Cos(angle - 0.3)));
            // Repeats the wing ends rounded by Convert.ToInt32 but truncates the tip with a cast,
            // then fills the triangle in the pen's colour.
            Point[] points = new Point[3]
            {
                new Point((int)p2.X, (int)p2.Y),
                new Point(Convert.ToInt32((double)p2.X + (double)length * Math.Sin(0.3 + angle)), Convert.ToInt32((double)p2.Y + (double)length * Math.Cos(0.3 + angle))),
                new Point(Convert.ToInt32((double)p2.X + (double)length * Math.Sin(angle - 0.3)), Convert.ToInt32((double)p2.Y + (double)length * Math.Cos(angle - 0.3)))
            };
            using (SolidBrush brush = new SolidBrush(pen.Color))
            {
                gr.FillPolygon(brush, points);
            }
        }
    }
}
