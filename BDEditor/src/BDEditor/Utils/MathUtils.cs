/*
 * Holds two helpers: a recursive Euclidean greatest common divisor, and a test of whether two line
 * segments cross that also returns the crossing point.
 */
using System.Drawing;

namespace BDEditor.Utils
{
    public static class MathUtils
    {
        public static int GCD(int x, int y)
        {
            // GCD(1920,1080) steps through (1080,840), (840,240), (240,120) and (120,0) to return
            // 120. Because C# % keeps the dividend's sign, GCD(4,-6) returns -2.
            if (y != 0)
            {
                return GCD(y, x % y);
            }
            return x;
        }

        /// <summary>
        /// Проверяет пересечение двух отрезков
        /// </summary>
        /// <param name="a1">Точка первого отрезка</param>
        /// <param name="a2">Точка первого отрезка</param>
        /// <param name="b1">Точка второго отрезка</param>
        /// <param name="b2">Точка второго отрезка</param>
        /// <param name="c">Точка пересечения</param>
        /// <returns>0 - параллельны, 1 - пересекаются, -1 - нет точек пересечения</returns>
        public static int CheckIntersection(PointF a1, PointF a2, PointF b1, PointF b2, out PointF c)
        {
            int result = 0;
            float epsilon = 1E-06f;
            c = default(PointF);
            // ua and ub are the fractions along each segment where the infinite lines meet. A
            // denominator under the absolute epsilon means parallel or collinear lines, returned
            // as 0 with c at its default.
            float denominator = (a1.X - a2.X) * (b2.Y - b1.Y) - (a1.Y - a2.Y) * (b2.X - b1.X);
            float numeratorA = (a1.X - b1.X) * (b2.Y - b1.Y) - (a1.Y - b1.Y) * (b2.X - b1.X);
            float numeratorB = (a1.X - a2.X) * (a1.Y - b1.Y) - (a1.Y - a2.Y) * (a1.X - b1.X);
            if (System.Math.Abs(denominator) < epsilon)
            {
                return result;
            }
            float ua = numeratorA / denominator;
            float ub = numeratorB / denominator;
            // Endpoints count as crossing. For example, (0,0)-(2,2) against (0,2)-(2,0) gives
            // denominator 8, ua = ub = 0.5 and c = (1,1).
            if (0f <= ua && ua <= 1f && 0f <= ub && ub <= 1f)
            {
                c = new PointF(a1.X + ua * (a2.X - a1.X), a1.Y + ua * (a2.Y - a1.Y));
                result = 1;
            }
            else
            {
                result = -1;
            }
            return result;
        }
    }
}
