/*
 * Checks the error code tables and two view models from the cloud types. The DEV_ERR_CODE tables
 * and GetMessageByErrorCode are tested for known codes, unknown codes and unparseable culture
 * names; in the last two cases the text falls back to ERROR followed by the code.
 * AlarmConfigurationVM is tested for the mapping between its numeric Direction and the enum in
 * both directions. UserRecalculationVM and DeviceUserRecalculationVM are tested for the linear
 * raw-to-final recalculation and for the serie-dependent form of KeyIdent.
 */
using System;
using Melvitia.Types.Cloud;
using Melvitia.Types.Cloud.Configuration;
using Melvitia.Types.ErrorCodes;
using Xunit;

namespace Backend.Tests
{
    public class TypesTests
    {
        [Fact]
        public void DevErrCodeTablesGiveTheirTexts()
        {
            Assert.Equal("Compute error", RSLoggerChannelErrorCodes.DEV_ERR_CODE[RSLoggerChannelErrorCodes.INIT_VALUE]);
            Assert.Equal("Missing value 1", RSLoggerChannelErrorCodes.DEV_ERR_CODE[RSLoggerChannelErrorCodes.MISS_VAL1_COMPUTE_DIF_COUNTER]);
            // Multilogger code 57 appears in its text as the same number.
            Assert.Equal("Multilogger error 57", MultiLoggerChannelErrorCodes.DEV_ERR_CODE[57]);
            Assert.Equal("U-Logger error 10", ULoggerChannelErrorCodes.DEV_ERR_CODE[10]);
            // U-Logger entry 5 holds a Multilogger text with 17, so a key and the number in its
            // text need not match.
            Assert.Equal("Multilogger error 17", ULoggerChannelErrorCodes.DEV_ERR_CODE[5]);
        }

        [Fact]
        public void GetMessageByErrorCodeByCodeAndLanguage()
        {
            Assert.Equal("U-Logger error 16", ULoggerChannelErrorCodes.GetMessageByErrorCode(16, "en"));
            Assert.Equal("Wi-Fi error 55", WifiSensorChannelErrorCodes.GetMessageByErrorCode(55, "cs-CZ"));
            // Code 14 gives Sigfox error 12, another case where the code and the number in the
            // text differ.
            Assert.Equal("Sigfox error 12", SigfoxChannelErrorCodes.GetMessageByErrorCode(14, "en", false));
            // With the third argument true, code 1 is looked up in the voltage texts.
            Assert.Equal("Voltage channel error 1", SigfoxChannelErrorCodes.GetMessageByErrorCode(1, "en", true));
            // With the fourth argument true, code 1 gives a thermocouple text, but code 2 gives a
            // voltage text.
            Assert.Equal("Thermocouple channel error 1", SigfoxChannelErrorCodes.GetMessageByErrorCode(1, "en", false, true));
            Assert.Equal("Voltage channel error 2", SigfoxChannelErrorCodes.GetMessageByErrorCode(2, "en", false, true));
        }

        [Fact]
        public void GetMessageByErrorCodeFallsBackForUnknownCodeOrLanguage()
        {
            Assert.Equal("ERROR 99", ULoggerChannelErrorCodes.GetMessageByErrorCode(99, "en"));
            Assert.Equal("ERROR 99", WifiSensorChannelErrorCodes.GetMessageByErrorCode(99, "en"));
            Assert.Equal("ERROR 99", SigfoxChannelErrorCodes.GetMessageByErrorCode(99, "en", false));
            // a code the voltage table lacks falls back to the common Sigfox table
            Assert.Equal("Sigfox error 3", SigfoxChannelErrorCodes.GetMessageByErrorCode(3, "en", true));
            // An unparseable culture name gives the generic text rather than an exception.
            Assert.Equal("ERROR 1", ULoggerChannelErrorCodes.GetMessageByErrorCode(1, "no such culture!"));
            Assert.Equal("ERROR 1", WifiSensorChannelErrorCodes.GetMessageByErrorCode(1, "no such culture!"));
            Assert.Equal("ERROR 1", SigfoxChannelErrorCodes.GetMessageByErrorCode(1, "no such culture!", true));
        }

        [Fact]
        public void AlarmDirectionBothWaysAndNull()
        {
            // Direction 1 maps to GREATER and 0 to LESS. Setting the enum writes the same numbers
            // back, and setting it to null clears Direction.
            var alarm = new AlarmConfigurationVM { Direction = 1 };
            Assert.Equal(AlarmDirectionEnum.GREATER, alarm.DirectionEnum);
            alarm.Direction = 0;
            Assert.Equal(AlarmDirectionEnum.LESS, alarm.DirectionEnum);
            // A number other than 0 and 1, such as 7, has no enum value.
            alarm.Direction = 7;
            Assert.Null(alarm.DirectionEnum);
            alarm.Direction = null;
            Assert.Null(alarm.DirectionEnum);

            alarm.DirectionEnum = AlarmDirectionEnum.GREATER;
            Assert.Equal(1, alarm.Direction);
            alarm.DirectionEnum = AlarmDirectionEnum.LESS;
            Assert.Equal(0, alarm.Direction);
            alarm.DirectionEnum = null;
            Assert.Null(alarm.Direction);
        }

        [Fact]
        public void UserRecalculationIsLinearBothWays()
        {
            // the line through (4, 0) and (20, 100): k = 6.25, q = -25
            var recalc = new UserRecalculationVM { Raw1 = 4, Final1 = 0, Raw2 = 20, Final2 = 100 };
            Assert.Equal(6.25, recalc.GetK(), 9);
            // Raw 12 gives 6.25 · 12 − 25 = 50, and RecalculationX inverts this, taking 50 back to
            // 12.
            Assert.Equal(50.0, recalc.RecalculationY(12), 9);
            Assert.Equal(12.0, recalc.RecalculationX(50), 9);
            // At raw 0 the line gives its intercept, −25.
            Assert.Equal(-25.0, recalc.RecalculationY(0), 9);
        }

        [Fact]
        public void KeyIdentModifyDropsLeadingZerosOnlyForSerie1()
        {
            // With serie 1, "000120" loses its leading zeros and becomes "120".
            var device = new DeviceUserRecalculationVM { SerieId = 1, KeyIdent = "000120" };
            device.UserRecalculationChannels[1] = new UserRecalculationVM { Raw1 = 0, Final1 = 0, Raw2 = 1, Final2 = 2 };
            Assert.Equal("120", device.KeyIdentModify);
            // Changing SerieId afterwards changes KeyIdentModify, so the value is worked out each
            // time it is read.
            device.SerieId = 2;
            Assert.Equal("000120", device.KeyIdentModify);
            // Channel 1's line runs through (0, 0) and (1, 2), so k is 2 and raw 2 gives 4.
            Assert.Equal(4.0, device.UserRecalculationChannels[1].RecalculationY(2), 9);
        }
    }
}
