/*
 * Turns channel error codes into localized messages. Three tables store resource key names rather
 * than text, and GetMessageByErrorCode picks a table by channel kind and resolves the name in the
 * requested culture on every call.
 */
namespace Melvitia.Types.ErrorCodes
{
    using System.Collections.Generic;
    using System.Text;
    using Melvitia.Types.Resources.ErrorCodes;

    public class SigfoxChannelErrorCodes
    {
        /// <summary>
        /// Holds nameof strings, so no text is fixed until GetString runs. Codes 12 to 16 all
        /// resolve to SigfoxErr12.
        /// </summary>
        public static readonly Dictionary<int, string> DEV_ERR_CODE_RESOURCES_KEY = new Dictionary<int, string>()
        {
            { 1, nameof(ChannelErrorCodesStr.SigfoxErr1) },
            { 2, nameof(ChannelErrorCodesStr.SigfoxErr2) },
            { 3, nameof(ChannelErrorCodesStr.SigfoxErr3) },
            { 4, nameof(ChannelErrorCodesStr.SigfoxErr4) },
            { 5, nameof(ChannelErrorCodesStr.SigfoxErr5) },
            { 6, nameof(ChannelErrorCodesStr.SigfoxErr6) },
            { 7, nameof(ChannelErrorCodesStr.SigfoxErr7) },
            { 8, nameof(ChannelErrorCodesStr.SigfoxErr8) },
            { 9, nameof(ChannelErrorCodesStr.SigfoxErr9) },
            { 10, nameof(ChannelErrorCodesStr.SigfoxErr10) },
            { 11, nameof(ChannelErrorCodesStr.SigfoxErr11) },
            { 12, nameof(ChannelErrorCodesStr.SigfoxErr12) },
            { 13, nameof(ChannelErrorCodesStr.SigfoxErr12) },
            { 14, nameof(ChannelErrorCodesStr.SigfoxErr12) },
            { 15, nameof(ChannelErrorCodesStr.SigfoxErr12) },
            { 16, nameof(ChannelErrorCodesStr.SigfoxErr12) },
        };

        public static readonly Dictionary<int, string> DEV_ERR_CODE_VOLTAGE_RESOURCES_KEY = new Dictionary<int, string>()
        {
            { 1, nameof(ChannelErrorCodesStr.VoltageChErr1) },
            { 2, nameof(ChannelErrorCodesStr.VoltageChErr2) }
        };

        /// <summary>
        /// Code 2 reuses the voltage resource VoltageChErr2.
        /// </summary>
        public static readonly Dictionary<int, string> DEV_ERR_CODE_THERMOCOUPLE_RESOURCES_KEY = new Dictionary<int, string>()
        {
            { 1, nameof(ChannelErrorCodesStr.ThermocoupleChErr1) },
            { 2, nameof(ChannelErrorCodesStr.VoltageChErr2) }
        };

        /// <summary>
        /// The voltage flag wins when both flags are set. If the chosen special table lacks the
        /// code, the inner catch swallows the failure and the general table is tried, so code 5 on
        /// a voltage channel gives SigfoxErr5.
        /// </summary>
        public static string GetMessageByErrorCode(int code, string ln, bool isVoltageCh, bool isThermocouple = false)
        {
            try
            {
                if (isVoltageCh == true)
                {
                    try
                    {
                        return ChannelErrorCodesStr.ResourceManager.GetString(DEV_ERR_CODE_VOLTAGE_RESOURCES_KEY[code], new System.Globalization.CultureInfo(ln));
                    }
                    catch { }
                } else if (isThermocouple == true)
                {
                    try
                    {
                        return ChannelErrorCodesStr.ResourceManager.GetString(DEV_ERR_CODE_THERMOCOUPLE_RESOURCES_KEY[code], new System.Globalization.CultureInfo(ln));
                    }
                    catch { }
                }

                // Any failure here lands in the outer catch, such as a code missing from the
                // general table, a null ln or an unrecognized culture name. For example, code 99
                // returns "ERROR 99".
                return ChannelErrorCodesStr.ResourceManager.GetString(DEV_ERR_CODE_RESOURCES_KEY[code], new System.Globalization.CultureInfo(ln));
            }
            catch
            {
                return string.Format("ERROR {0}", code);
            }
        }
    }
}
