/*
 * Maps integer channel error codes to WifiErr resource names and resolves one into text for a
 * requested culture on each call.
 */
namespace Melvitia.Types.ErrorCodes
{
    using System.Collections.Generic;
    using System.Text;
    using Melvitia.Types.Resources.ErrorCodes;

    public class WifiSensorChannelErrorCodes
    {
        /// <summary>
        /// Keys are sparse, and each code maps to the resource of the same number, so code 10 uses
        /// WifiErr10. Gaps such as 5, 12 or 51 have no entry.
        /// </summary>
        public static readonly Dictionary<int, string> DEV_ERR_CODE_RESOURCES_KEY = new Dictionary<int, string>()
        {
            { 1, nameof(ChannelErrorCodesStr.WifiErr1) },
            { 2, nameof(ChannelErrorCodesStr.WifiErr2) },
            { 3, nameof(ChannelErrorCodesStr.WifiErr3) },
            { 4, nameof(ChannelErrorCodesStr.WifiErr4) },
            { 10, nameof(ChannelErrorCodesStr.WifiErr10) },
            { 11, nameof(ChannelErrorCodesStr.WifiErr11) },
            { 15, nameof(ChannelErrorCodesStr.WifiErr15) },
            { 16, nameof(ChannelErrorCodesStr.WifiErr16) },
            { 20, nameof(ChannelErrorCodesStr.WifiErr20) },
            { 21, nameof(ChannelErrorCodesStr.WifiErr21) },
            { 25, nameof(ChannelErrorCodesStr.WifiErr25) },
            { 30, nameof(ChannelErrorCodesStr.WifiErr30) },
            { 35, nameof(ChannelErrorCodesStr.WifiErr35) },
            { 36, nameof(ChannelErrorCodesStr.WifiErr36) },
            { 37, nameof(ChannelErrorCodesStr.WifiErr37) },
            { 38, nameof(ChannelErrorCodesStr.WifiErr38) },
            { 39, nameof(ChannelErrorCodesStr.WifiErr39) },
            { 40, nameof(ChannelErrorCodesStr.WifiErr40) },
            { 50, nameof(ChannelErrorCodesStr.WifiErr50) },
            { 52, nameof(ChannelErrorCodesStr.WifiErr52) },
            { 53, nameof(ChannelErrorCodesStr.WifiErr53) },
            { 55, nameof(ChannelErrorCodesStr.WifiErr55) }
        };

        /// <summary>
        /// Builds a CultureInfo from ln and asks the shared ResourceManager for the mapped name;
        /// ResourceManager falls back to neutral resources when that culture has none. An unmapped
        /// code, a null ln or an unrecognized culture name is caught and gives "ERROR n", such as
        /// "ERROR 5".
        /// </summary>
        public static string GetMessageByErrorCode(int code, string ln)
        {
            try
            {
                return ChannelErrorCodesStr.ResourceManager.GetString(DEV_ERR_CODE_RESOURCES_KEY[code], new System.Globalization.CultureInfo(ln));
            }
            catch
            {
                return string.Format("ERROR {0}", code);
            }
        }
    }
}
