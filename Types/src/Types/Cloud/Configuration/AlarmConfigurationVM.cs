/*
 * Holds an alarm's settings as nullable values, so an unset value stays distinct from zero, and
 * offers DirectionEnum as a second view over the stored integer Direction.
 */
namespace Melvitia.Types.Cloud.Configuration
{
    public class AlarmConfigurationVM
    {
        public bool? Enabled { get; set; }
        public int? Direction { get; set; }
        /// <summary>
        /// Reading maps 1 to GREATER and 0 to LESS, while null or any other number, such as 2,
        /// reads as null. Setting null clears Direction; any other value stores the enum's numeric
        /// value.
        /// </summary>
        public AlarmDirectionEnum? DirectionEnum {
            get   
            {
                if (this.Direction.HasValue == false)
                {
                    return null;
                }

                if (this.Direction.Value == 1)
                {
                    return AlarmDirectionEnum.GREATER;
                }
                else if (this.Direction.Value == 0)
                {
                    return AlarmDirectionEnum.LESS;
                }

                return null;
            }
            set
            {
                if (value.HasValue == false)
                {
                    this.Direction = null;
                    return;
                }

                this.Direction = (int)value.Value;
            }
        }

        public int? Hysteresis { get; set; }
        public int? Delay { get; set; }
        public double? Limit { get; set; }

    }
}
