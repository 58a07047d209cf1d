/*
 * Maps channel error codes to messages in two parallel ways. DEV_ERR_CODE keeps text read once at
 * class initialization, while DEV_ERR_CODE_RESOURCES_KEY keeps resource names that
 * GetMessageByErrorCode resolves in a requested culture on each call.
 */
namespace Melvitia.Types.ErrorCodes
{
    using System.Collections.Generic;
    using System.Text;
    using Melvitia.Types.Resources.ErrorCodes;

    public class ULoggerChannelErrorCodes
    {
        /// <summary>
        /// Several codes borrow FixMlErr resources under other numbers: 5 uses FixMlErr17, 17 to 19
        /// use FixMlErr04 to 06, and 20 to 22 use FixMlErr19 to 21. Only 10, 16, 56 and 57 use
        /// FixULErr resources. Text is fixed in the culture current during static initialization.
        /// </summary>
        public static readonly Dictionary<int, string> DEV_ERR_CODE = new Dictionary<int, string>()
        {
            { 1, ChannelErrorCodesStr.FixMlErr01 },
            { 2, ChannelErrorCodesStr.FixMlErr02 },
            { 3, ChannelErrorCodesStr.FixMlErr03 },
            { 5, ChannelErrorCodesStr.FixMlErr17 },
            { 9, ChannelErrorCodesStr.FixMlErr09 },
            { 10, ChannelErrorCodesStr.FixULErr10 },
            { 11, ChannelErrorCodesStr.FixMlErr11 },
            { 13, ChannelErrorCodesStr.FixMlErr13 },
            { 14, ChannelErrorCodesStr.FixMlErr14 },
            { 15, ChannelErrorCodesStr.FixMlErr15 },
            { 16, ChannelErrorCodesStr.FixULErr16 },
            { 17, ChannelErrorCodesStr.FixMlErr04 },
            { 18, ChannelErrorCodesStr.FixMlErr05 },
            { 19, ChannelErrorCodesStr.FixMlErr06 },
            { 20, ChannelErrorCodesStr.FixMlErr19 },
            { 21, ChannelErrorCodesStr.FixMlErr20 },
            { 22, ChannelErrorCodesStr.FixMlErr21 },
            { 50, ChannelErrorCodesStr.FixMlErr50 },
            { 51, ChannelErrorCodesStr.FixMlErr51 },
            { 52, ChannelErrorCodesStr.FixMlErr52 },
            { 55, ChannelErrorCodesStr.FixMlErr55 },
            { 56, ChannelErrorCodesStr.FixULErr56 },
            { 57, ChannelErrorCodesStr.FixULErr57 }
        };

        /// <summary>
        /// Must list the same 23 codes with the same resources as DEV_ERR_CODE. Adding a code to
        /// one table alone makes the two lookups disagree, and GetMessageByErrorCode returns "ERROR
        /// n" for any code missing here.
        /// </summary>
        public static readonly Dictionary<int, string> DEV_ERR_CODE_RESOURCES_KEY = new Dictionary<int, string>()
        {
            { 1, nameof(ChannelErrorCodesStr.FixMlErr01) },
            { 2, nameof(ChannelErrorCodesStr.FixMlErr02) },
            { 3, nameof(ChannelErrorCodesStr.FixMlErr03) },
            { 5, nameof(ChannelErrorCodesStr.FixMlErr17) },
            { 9, nameof(ChannelErrorCodesStr.FixMlErr09) },
            { 10, nameof(ChannelErrorCodesStr.FixULErr10) },
            { 11, nameof(ChannelErrorCodesStr.FixMlErr11) },
            { 13, nameof(ChannelErrorCodesStr.FixMlErr13) },
            { 14, nameof(ChannelErrorCodesStr.FixMlErr14) },
            { 15, nameof(ChannelErrorCodesStr.FixMlErr15) },
            { 16, nameof(ChannelErrorCodesStr.FixULErr16) },
            { 17, nameof(ChannelErrorCodesStr.FixMlErr04) },
            { 18, nameof(ChannelErrorCodesStr.FixMlErr05) },
            { 19, nameof(ChannelErrorCodesStr.FixMlErr06) },
            { 20, nameof(ChannelErrorCodesStr.FixMlErr19) },
            { 21, nameof(ChannelErrorCodesStr.FixMlErr20) },
            { 22, nameof(ChannelErrorCodesStr.FixMlErr21) },
            { 50, nameof(ChannelErrorCodesStr.FixMlErr50) },
            { 51, nameof(ChannelErrorCodesStr.FixMlErr51) },
            { 52, nameof(ChannelErrorCodesStr.FixMlErr52) },
            { 55, nameof(ChannelErrorCodesStr.FixMlErr55) },
            { 56, nameof(ChannelErrorCodesStr.FixULErr56) },
            { 57, nameof(ChannelErrorCodesStr.FixULErr57) }
        };

        /// <summary>
        /// Returns "ERROR n" whenever the code is unmapped, ln is null or the culture name is not
        /// recognized. Code 4, for example, has no entry and gives "ERROR 4".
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
