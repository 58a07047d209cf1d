/*
 * Tests the Cdb helpers that need no server: the mapping from a FloatAndState to the double stored
 * in the database, version comparison and parsing, and the friendly text of each check result.
 * Every test calls static members directly, so the tests share no state and need no order.
 */
using System;
using System.Linq;
using Melvitia.ObtaZa;
using Melvitia.Types;
using Melvitia.Utils.ConvertUtils;
using Xunit;

namespace Backend.Tests
{
    public class CdbRulesTests
    {
        /// <summary>
        /// The expected Unsupported number keeps the .5 of Value, while ComputationError through
        /// UnderRange expect whole codes from -1000001001 down to -1000001004.
        /// </summary>
        [Theory]
        [InlineData(FloatStateEnum.Undefinited, 12.5)]
        [InlineData(FloatStateEnum.Unsupported, -1000000012.5)]
        [InlineData(FloatStateEnum.ComputationError, -1000001001.0)]
        [InlineData(FloatStateEnum.OverRange, -1000001002.0)]
        [InlineData(FloatStateEnum.ChannelOff, -1000001003.0)]
        [InlineData(FloatStateEnum.UnderRange, -1000001004.0)]
        public void FloatAndStateToDBDoubleGivesTheDatabaseValue(FloatStateEnum state, double expected)
        {
            Assert.Equal(expected, Cdb.FloatAndStateToDBDouble(new FloatAndState { Value = 12.5f, State = state }));
        }

        [Fact]
        public void FloatAndStateToDBDoubleNullAndUnknownState()
        {
            // A null input gives a null double, and an undeclared state such as 99 must throw
            // exactly System.Exception, because Assert.Throws rejects subclasses.
            Assert.Null(Cdb.FloatAndStateToDBDouble(null));
            Assert.Throws<Exception>(() => Cdb.FloatAndStateToDBDouble(new FloatAndState { State = (FloatStateEnum)99 }));
        }

        [Fact]
        public void VersionsCompareBothWays()
        {
            // Major is compared first and minor only on a tie: 20.2 is below 21.0 even though 2 >
            // 0, and 22.0 is above 21.9.
            Assert.Equal(-1, Cdb.CompareDBVer(20, 2, 21, 0));
            Assert.Equal(-1, Cdb.CompareDBVer(21, 0, 21, 1));
            Assert.Equal(0, Cdb.CompareDBVer(new DbVer { Major = 4, Minor = 1 }, Cdb.StrToVer("4.1")));
            Assert.Equal(1, Cdb.CompareDBVer(21, 1, 21, 0));
            Assert.Equal(1, Cdb.CompareDBVer(22, 0, 21, 9));
            // The database version comes first and the application version second, so database
            // 20.0 with application 21.0 gives AppVerNewerThenDbVer.
            Assert.Equal(VersionCheckResultEnum.AppVerNewerThenDbVer, Cdb.CompareApiVerDbVer(20, 0, 21, 0));
            Assert.Equal(VersionCheckResultEnum.AppVerOlderThenDbVer, Cdb.CompareApiVerDbVer(21, 1, 21, 0));
            Assert.Equal(VersionCheckResultEnum.Equals, Cdb.CompareApiVerDbVer(21, 0, 21, 0));
        }

        [Fact]
        public void StrToVerParsesTrimmedText()
        {
            // Spaces and the CR LF around the text are trimmed before it is parsed; text without a
            // minor part must throw, and Assert.ThrowsAny accepts any exception type.
            var ver = Cdb.StrToVer(" 16.1\r\n");
            Assert.Equal(16, ver.Major);
            Assert.Equal(1, ver.Minor);
            Assert.Equal("16.1", ver.ToString());
            Assert.ThrowsAny<Exception>(() => Cdb.StrToVer("16"));
        }

        [Fact]
        public void ToFriendlyStringGivesEachResultItsText()
        {
            Assert.Equal("The SQL server is unreachable.", CheckConnectionToSqlServerResultEnum.DBServerUnreachable.ToFriendlyString());
            Assert.Equal("The database is a system database.", CheckConnectionToDatabaseResultEnum.DbIsSystem.ToFriendlyString());
            Assert.Equal("The database is corrupted.", CheckObtaZaResultEnum.CorruptedObtaZa.ToFriendlyString());
            Assert.Equal("The database is available for reading only.", CheckServiceabilityResult.availableForReadOnly.ToFriendlyString());

            // Enum.GetValues lists every declared member, so a new member without its own
            // non-empty, distinct text fails here.
            AssertDistinctTexts(Enum.GetValues<CheckConnectionToSqlServerResultEnum>().Select(e => e.ToFriendlyString()));
            AssertDistinctTexts(Enum.GetValues<CheckConnectionToDatabaseResultEnum>().Select(e => e.ToFriendlyString()));
            AssertDistinctTexts(Enum.GetValues<CheckObtaZaResultEnum>().Select(e => e.ToFriendlyString()));
            AssertDistinctTexts(Enum.GetValues<CheckServiceabilityResult>().Select(e => e.ToFriendlyString()));
            // A value outside the enum gives an empty string instead of throwing.
            Assert.Equal(string.Empty, ((CheckObtaZaResultEnum)99).ToFriendlyString());
        }

        /// <summary>
        /// This fails on any null or empty text, then compares the count with the distinct count,
        /// so two members that share a text also fail.
        /// </summary>
        static void AssertDistinctTexts(System.Collections.Generic.IEnumerable<string> texts)
        {
            var list = texts.ToList();
            Assert.All(list, t => Assert.False(string.IsNullOrEmpty(t)));
            Assert.Equal(list.Count, list.Distinct().Count());
        }
    }
}
