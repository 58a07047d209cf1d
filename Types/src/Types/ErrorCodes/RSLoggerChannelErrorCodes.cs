/*
 * Names the channel error codes 2 to 17 as constants and maps each to message text from
 * ChannelErrorCodesStr, read once when the class is initialized.
 */
namespace Melvitia.Types.ErrorCodes
{
    using System.Collections.Generic;
    using Melvitia.Types.Resources.ErrorCodes;

    public class RSLoggerChannelErrorCodes
    {
        /// <summary>
        /// The values 2 to 17 are contiguous, and each has exactly one entry in DEV_ERR_CODE. Codes
        /// 0, 1 and anything above 17 are left unmapped.
        /// </summary>
        public const int INIT_VALUE = 2;
        public const int ADC_OVERFLOW_16 = 3;
        public const int ADC_OVERFLOW_32 = 4;
        public const int RANGE_ERROR = 5;
        public const int MISS_TEMP_COMPUTE_RH = 6;
        public const int MISS_TEMP_COMPUTE_DP = 7;
        public const int MISS_RH_COMPUTE_DP = 8;
        public const int MISS_CH2_COMPUTE_DIF = 9;
        public const int MISS_VAL3_COMPUTE_DIF = 10;
        public const int MISS_DP_COMPUTE_DIF = 11;
        public const int MISS_VAL1_COMPUTE_DIF = 12;
        public const int MISS_VAL2_COMPUTE_DIF = 13;
        public const int UNKNOWN_QUANTITY = 14;
        public const int MISS_VAL1_COMPUTE_DIF_COUNTER = 15;
        public const int INVALID_PREVIOUS_VAL = 16;
        public const int CO2_NEED_POWER = 17;

        /// <summary>
        /// Keys use the constants above rather than literals, so renumbering a constant moves its
        /// entry too. Some codes share text: 6 and 7 both give MissTempError, and 12 and 15 both
        /// give MissVal1. Strings are resolved during static initialization in the culture current
        /// at that time.
        /// </summary>
        public static readonly Dictionary<int, string> DEV_ERR_CODE = new Dictionary<int, string>()
        { 
            { INIT_VALUE, ChannelErrorCodesStr.ComputeError },
            { ADC_OVERFLOW_16, ChannelErrorCodesStr.ADC16OverflowError },
            { ADC_OVERFLOW_32, ChannelErrorCodesStr.ADC32OverflowError },
            { RANGE_ERROR, ChannelErrorCodesStr.MeasurementError },
            { MISS_TEMP_COMPUTE_RH, ChannelErrorCodesStr.MissTempError }, 
            { MISS_TEMP_COMPUTE_DP, ChannelErrorCodesStr.MissTempError }, 
            { MISS_RH_COMPUTE_DP, ChannelErrorCodesStr.MissRHError }, 
            { MISS_CH2_COMPUTE_DIF, ChannelErrorCodesStr.MissCH2 }, 
            { MISS_VAL3_COMPUTE_DIF, ChannelErrorCodesStr.MissVal3 }, 
            { MISS_DP_COMPUTE_DIF, ChannelErrorCodesStr.MissDP }, 
            { MISS_VAL1_COMPUTE_DIF, ChannelErrorCodesStr.MissVal1 }, 
            { MISS_VAL2_COMPUTE_DIF, ChannelErrorCodesStr.MissVal2 }, 
            { UNKNOWN_QUANTITY, ChannelErrorCodesStr.UnknownQ }, 
            { MISS_VAL1_COMPUTE_DIF_COUNTER, ChannelErrorCodesStr.MissVal1 },
            { INVALID_PREVIOUS_VAL, ChannelErrorCodesStr.InvalidPrevVal },
            { CO2_NEED_POWER, ChannelErrorCodesStr.CO2NeedPower }
        };
    }
}
