/*
 * Holds a user-defined recalculation for a channel, fixed by two point pairs (Raw1, Final1) and
 * (Raw2, Final2), and passes all arithmetic on to LinearRecalculation.
 */
namespace Melvitia.Types.Cloud.Configuration
{
    using Melvitia.Utils.ConvertUtils;
    using System;

    public class UserRecalculationVM
    {
        public bool IsUsed { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public byte Decimal { get; set; }
        public double Raw1 { get; set; }
        public double Final1 { get; set; }
        public double Raw2 { get; set; }
        public double Final2 { get; set; }
        public int? CounterStatusRawValue { get; set; }
        public double? CounterStatusUserValue { get; set; }

        /// <summary>
        /// Passes both point pairs and valueX to LinearRecalculation; RecalculationX below is the
        /// matching call in the other direction, taking a Y value.
        /// </summary>
        public double RecalculationY(double valueX)
        {
            return LinearRecalculation.RecalculationY(this.Raw1, this.Final1, this.Raw2, this.Final2, valueX);
        }

        public double RecalculationX(double valueY)
        {
            return LinearRecalculation.RecalculationX(this.Raw1, this.Final1, this.Raw2, this.Final2, valueY);
        }

        /// <summary>
        /// Returns only the k output of CalculationKQ; q is discarded.
        /// </summary>
        public double GetK()
        {
            LinearRecalculation.CalculationKQ(this.Raw1, this.Final1, this.Raw2, this.Final2, out double k, out double q);
            return k;
        }
    }
}
