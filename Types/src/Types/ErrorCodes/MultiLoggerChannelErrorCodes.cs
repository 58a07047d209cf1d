/*
 * Maps integer channel error codes to message text read from the ChannelErrorCodesStr resources
 * once, when the class is first initialized.
 */
namespace Melvitia.Types.ErrorCodes
{
    using System.Collections.Generic;
    using Melvitia.Types.Resources.ErrorCodes;

    public class MultiLoggerChannelErrorCodes
    {
        /// <summary>
        /// Each value is read through a ChannelErrorCodesStr property while the static initializer
        /// runs. The text is therefore fixed in the culture current at that moment, with Culture
        /// overriding it when set, and later culture changes do not reach it. Codes run 1 to 22
        /// without 18, then 50 to 57. Any other code, such as 18 or 30, has no entry, and reading
        /// it with the indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<int, string> DEV_ERR_CODE = new Dictionary<int, string>()
        {
            { 1, ChannelErrorCodesStr.FixMlErr01 },
            { 2, ChannelErrorCodesStr.FixMlErr02 },
            { 3, ChannelErrorCodesStr.FixMlErr03 },
            { 4, ChannelErrorCodesStr.FixMlErr04 },
            { 5, ChannelErrorCodesStr.FixMlErr05 },
            { 6, ChannelErrorCodesStr.FixMlErr06 },
            { 7, ChannelErrorCodesStr.FixMlErr07 },
            { 8, ChannelErrorCodesStr.FixMlErr08 },
            { 9, ChannelErrorCodesStr.FixMlErr09 },
            { 10, ChannelErrorCodesStr.FixMlErr10 },
            { 11, ChannelErrorCodesStr.FixMlErr11 },
            { 12, ChannelErrorCodesStr.FixMlErr12 },
            { 13, ChannelErrorCodesStr.FixMlErr13 },
            { 14, ChannelErrorCodesStr.FixMlErr14 },
            { 15, ChannelErrorCodesStr.FixMlErr15 },
            { 16, ChannelErrorCodesStr.FixMlErr16 },
            { 17, ChannelErrorCodesStr.FixMlErr17 },
            { 19, ChannelErrorCodesStr.FixMlErr19 },
            { 20, ChannelErrorCodesStr.FixMlErr20 },
            { 21, ChannelErrorCodesStr.FixMlErr21 },
            { 22, ChannelErrorCodesStr.FixMlErr22 },
            { 50, ChannelErrorCodesStr.FixMlErr50 },
            { 51, ChannelErrorCodesStr.FixMlErr51 },
            { 52, ChannelErrorCodesStr.FixMlErr52 },
            { 53, ChannelErrorCodesStr.FixMlErr53 },
            { 54, ChannelErrorCodesStr.FixMlErr54 },
            { 55, ChannelErrorCodesStr.FixMlErr55 },
            { 56, ChannelErrorCodesStr.FixMlErr56 },
            { 57, ChannelErrorCodesStr.FixMlErr57 }
        };
    }
}
