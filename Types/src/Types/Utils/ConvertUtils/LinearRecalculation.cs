/*
 * Converts between raw and final values along the straight line through two points, (raw1, final1)
 * and (raw2, final2); both directions first get the slope k and offset q from CalculationKQ.
 */
namespace Melvitia.Utils.ConvertUtils
{
    public static class LinearRecalculation
    {
        public static void CalculationKQ(double raw1, double final1, double raw2, double final2, out double k, out double q)
        {
            // For points (4, 0) and (20, 100): k = 100 / 16 = 6.25 and q = 0 - 6.25 × 4 = -25;
            // equal raw values give an infinite or NaN k.
            k = (final2 - final1) / (raw2 - raw1);
            q = final1 - k * raw1;
        }

        public static double RecalculationY(double raw1, double final1, double raw2, double final2, double valueX)
        {
            CalculationKQ(raw1, final1, raw2, final2, out double k, out double q);
            return k * valueX + q;
        }

        public static double RecalculationX(double raw1, double final1, double raw2, double final2, double valueY)
        {
            CalculationKQ(raw1, final1, raw2, final2, out double k, out double q);
            // This inverts y = kx + q: with k = 6.25 and q = -25, y = 50 gives x = 75 / 6.25 = 12.
            return (valueY - q) / k;
        }
    }
}
