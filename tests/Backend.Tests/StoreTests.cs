/*
 * Exercises the Cdb store methods end to end against the shared in-process server. Each test lays
 * its own database with the alter script, registers a source, loggers and channels, and then
 * writes samples, batches, online data or datalink records. Results are checked in two ways: by
 * the bool or out values the Cdb methods return, and by the parameters the server recorded for the
 * last procedure call. Failure cases cover unknown loggers, channels and sources, which come back
 * as false or as ignored counts. They also cover a database lacking a procedure or given empty
 * arguments, where a CdbModelException is expected whose message starts with the method name.
 */
using System;
using System.Linq;
using Melvitia.Exceptions;
using Melvitia.ObtaZa;
using Melvitia.Types;
using Melvitia.Utils.ConvertUtils;
using SqlServerStandIn;
using Xunit;

namespace Backend.Tests
{
    [Collection("stand-in")]
    public class StoreTests
    {
        /// <summary>
        /// A fixed timestamp lets the recorded date_time and sample_date parameters be compared
        /// exactly.
        /// </summary>
        static readonly DateTime When = new DateTime(2026, 12, 10, 8, 30, 0);
        readonly StandInFixture standIn;

        public StoreTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Undefinited is the state the tests use for a plain value that should reach the server
        /// unchanged, as 21.5 arrives as 21.5.
        /// </summary>
        static FloatAndState Value(float value, FloatStateEnum state = FloatStateEnum.Undefinited)
        {
            return new FloatAndState { Value = value, State = state };
        }

        /// <summary>
        /// Only the newest recorded call is read, so each assertion must come directly after the
        /// call it checks, before another call on the same database.
        /// </summary>
        ProcCall LastCall(string database)
        {
            return standIn.State(database).Calls.Last();
        }

        [Fact]
        public void RegisterSourcesLoggersAndChannels()
        {
            var cdb = standIn.LaidDatabase("register_db");
            Assert.True(cdb.procInsertSource((SourceTypeEnum)1, "source", "first source", When, null, out int source));
            Assert.True(cdb.procInsertMul(1001, "multilogger", 7, source, true, 60, "local"));
            Assert.True(cdb.procInsertULogger(2002, "u-logger", 8, source, true, 60, "local", false, 10));
            Assert.True(cdb.procInsertRSLogger(3003, "rs-logger", 9, source));

            Assert.True(cdb.procInsertMulChannel(1001, 1, (GenericDataTypeEnum)1, "t1", "temperature", "°C", 1, true, null, null, (DataOriginEnum)1, source, out int mulChannel, out int mulType));
            // Registering an identical channel a second time must return the same channel and type
            // ids as the first time.
            Assert.True(cdb.procInsertMulChannel(1001, 1, (GenericDataTypeEnum)1, "t1", "temperature", "°C", 1, true, null, null, (DataOriginEnum)1, source, out int again, out int againType));
            Assert.Equal((mulChannel, mulType), (again, againType));
            // The unit text must reach the server intact, non-ASCII degree sign included.
            Assert.Equal("°C", LastCall("register_db").Parameters["data_unit"]);
            Assert.True(cdb.procInsertULoggerChannel(2002, 1, (GenericDataTypeEnum)2, "b1", null, null, 0, false, "off", "on", (DataOriginEnum)1, source, out int uChannel, out _));
            Assert.True(cdb.procInsertRSLoggerChannel(3003, 1, "rh", "%", 1, false, null, null, false, source, out int rsChannel, out _));
            // Channels on the three logger kinds each get their own id.
            Assert.Equal(3, new[] { mulChannel, uChannel, rsChannel }.Distinct().Count());

            // a channel of a logger that was never registered (or registered as another kind)
            Assert.False(cdb.procInsertMulChannel(2002, 1, (GenericDataTypeEnum)1, "t", null, null, 1, false, null, null, (DataOriginEnum)1, source, out _, out _));
            // The same check is made directly on a context, with serial number 9999, which this
            // database never registered.
            using (var ctx = Cdb.CreateCdbContext(standIn.Pars("register_db")))
            {
                Assert.False(ctx.procInsertRSLoggerChannel(9999, 1, "x", null, 0, false, null, null, true, source, out _, out _));
            }
        }

        [Fact]
        public void StoreSingleSamples()
        {
            var cdb = standIn.LaidDatabase("samples_db");
            cdb.procInsertSource((SourceTypeEnum)1, "source", null, null, null, out int source);
            cdb.procInsertMul(1001, "multilogger", 7, source, true, 60, null);
            cdb.procInsertMulChannel(1001, 1, (GenericDataTypeEnum)1, "t1", null, null, 1, false, null, null, (DataOriginEnum)1, source, out int channel, out _);

            // The value is sent as given, while the minimum and maximum carry OverRange and
            // Unsupported states; the server receives the fixed numbers asserted below, not 0 and
            // 3.
            Assert.True(cdb.procInsertMulDataAnalog(channel, When, source, Value(21.5f), Value(0, FloatStateEnum.OverRange), Value(3, FloatStateEnum.Unsupported), false, true, false));
            var sent = LastCall("samples_db").Parameters;
            Assert.Equal(21.5, sent["value"]);
            Assert.Equal(-1000001002.0, sent["value_min"]);
            Assert.Equal(-1000000003.0, sent["value_max"]);
            Assert.Equal(When, sent["date_time"]);
            Assert.Equal(true, sent["alarm_1"]);

            Assert.True(cdb.procInsertULoggerDataAnalog(channel, When, source, Value(1), null, null, null, null, null));
            // Null minimum and maximum samples arrive as NULL parameters.
            Assert.Null(LastCall("samples_db").Parameters["value_min"]);
            Assert.True(cdb.procInsertRSLoggerDataAnalog(channel, When, source, Value(0, FloatStateEnum.ChannelOff), false));
            // A ChannelOff state likewise replaces the sent value with a fixed number.
            Assert.Equal(-1000001003.0, LastCall("samples_db").Parameters["value"]);
            Assert.True(cdb.procInsertMulDataBinary(channel, When, source, true, false, false, false));
            Assert.True(cdb.procInsertULoggerDataBinary(channel, When, source, false, false, false, false));
            Assert.True(cdb.procInsertRSLoggerDataBinary(channel, When, source, true, false));
            Assert.True(cdb.procInsertMulAlarm(channel, When, source, false, new byte[] { 1, 2 }, new byte[] { 3 }, new byte[] { 4 }, 1));
            Assert.Equal(new byte[] { 1, 2 }, LastCall("samples_db").Parameters["alarms_1"]);
            Assert.True(cdb.procInsertULoggerAlarm(channel, When, source, false, null, null, null, null));
            // Eight of the calls above are data or alarm writes that name id_virtual_channel; the
            // filter leaves out the channel registrations, whose procedure names end in Channel.
            Assert.Equal(8, standIn.State("samples_db").Calls.Count(c => c.Parameters.ContainsKey("id_virtual_channel") && !c.Procedure.EndsWith("Channel")));

            // an unknown virtual channel
            Assert.False(cdb.procInsertMulDataAnalog(channel + 100, When, source, Value(1), Value(1), Value(1), false, false, false));
            Assert.False(cdb.procInsertRSLoggerDataBinary(channel + 100, When, source, true, false));
            Assert.False(cdb.procInsertULoggerAlarm(channel + 100, When, source, false, null, null, null, null));
        }

        [Fact]
        public void StoreBatches()
        {
            var cdb = standIn.LaidDatabase("batches_db");
            cdb.procInsertSource((SourceTypeEnum)1, "source", null, null, null, out int source);
            // The tests treat these bytes as opaque; they only check that the bytes arrive
            // unchanged as enc_data.
            var data = new byte[] { 0x1F, 0x8B, 0x08, 0x00 };

            cdb.procInsertMulDataAnalogBatch(source, 12, data, out int inserted, out int ignored);
            // For a known source, all 12 records are reported as inserted.
            Assert.Equal((12, 0), (inserted, ignored));
            Assert.Equal(data, LastCall("batches_db").Parameters["enc_data"]);
            // This database registered only one source, so source + 50 is unknown and all 7 come
            // back as ignored.
            cdb.procInsertULoggerDataAnalogBatch(source + 50, 7, data, out inserted, out ignored);
            Assert.Equal((0, 7), (inserted, ignored));
            cdb.procInsertRSLoggerDataAnalogBatch(source, 1, data, out inserted, out _);
            cdb.procInsertMulDataBinaryBatch(source, 2, data, out int binary, out _);
            cdb.procInsertULoggerDataBinaryBatch(source, 3, data, out int uBinary, out _);
            cdb.procInsertRSLoggerDataBinaryBatch(source, 4, data, out int rsBinary, out _);
            cdb.procInsertMulAlarmBatch(source, 5, data, out int alarms, out _);
            cdb.procInsertULoggerAlarmBatch(source, 6, data, out int uAlarms, out _);
            // Each batch gets a different count, so a count returned through the wrong out
            // parameter would show here.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, new[] { inserted, binary, uBinary, rsBinary, alarms, uAlarms });
            // Exactly two recorded calls, in this order, name a LoggerData procedure other than a
            // U-Logger one. This pins down which procedures the analog and binary batch methods
            // reach.
            Assert.Equal(new[] { "dldb_writer.procInsertLoggerDataAnalogBatch", "dldb_writer.procInsertLoggerDataBinaryBatch" },
                         standIn.State("batches_db").Calls.Select(c => c.Procedure).Where(p => p.Contains("LoggerData") && !p.Contains("ULogger")));

            // a database without the batch procedures: the error comes wrapped
            var e = Assert.Throws<CdbModelException>(() => standIn.NewDatabase("batches_none").procInsertMulAlarmBatch(source, 1, data, out _, out _));
            // Only the prefix is checked, so the text after it may vary.
            Assert.StartsWith("procInsertMulAlarmBatch failed: ", e.Message);
        }

        [Fact]
        public void OnlineMultiloggerData()
        {
            var cdb = standIn.LaidDatabase("online_db");
            // An online storer can be created on a laid database.
            Assert.NotNull(cdb.CreateMultiloggerOnlineCdbStorer());
            using (var ctx = Cdb.CreateCdbContext(standIn.Pars("online_db")))
            {
                ctx.procInsertOnlineMulDataToTmp(true, 3, 1, "t3", "temperature", "°C", 1, null, null, Value(20), Value(0, FloatStateEnum.UnderRange), Value(0, FloatStateEnum.ComputationError), false, false, true);
            }
            var sent = LastCall("online_db");
            Assert.Equal("dldb_writer.procInsertOnlineMulDataToTmp", sent.Procedure);
            // UnderRange and ComputationError states are each sent as a fixed number, as in
            // StoreSingleSamples.
            Assert.Equal(-1000001004.0, sent.Parameters["value_min"]);
            Assert.Equal(-1000001001.0, sent.Parameters["value_max"]);
            // The physical channel number 3 comes from the second argument.
            Assert.Equal(3, sent.Parameters["phys_chan_number"]);

            // a sample without its minimum and maximum: they are sent as NULL, as by the other procedures
            using (var ctx = Cdb.CreateCdbContext(standIn.Pars("online_db")))
            {
                ctx.procInsertOnlineMulDataToTmp(false, 3, 1, "t3", null, null, 1, null, null, Value(21), null, null, false, false, false);
            }
            // The float 21 arrives as the double 21.0.
            Assert.Equal(21.0, LastCall("online_db").Parameters["value"]);
            Assert.Null(LastCall("online_db").Parameters["value_min"]);
        }

        [Fact]
        public void DataLinkMultilogger()
        {
            standIn.LaidDatabase("datalink_db");
            using (var ctx = Cdb.CreateCdbContext(standIn.Pars("datalink_db")))
            {
                // The second timestamp is one minute earlier than the first, which shows that
                // sample_date comes from the second timestamp.
                ctx.procInsertDataLinkMul("soap", When, When.AddMinutes(-1), 1001, "multilogger", 7, new byte[] { 1 }, new byte[] { 2 }, new byte[] { 3 }, 60, "local");
            }
            var sent = LastCall("datalink_db");
            Assert.Equal("dldb_writer.procInsertDataLinkMul", sent.Procedure);
            Assert.Equal(When.AddMinutes(-1), sent.Parameters["sample_date"]);
            Assert.Equal(1001, sent.Parameters["serial_number"]);

            // Empty and zero arguments make the call throw, wrapped the same way as the failed
            // batch call.
            var e = Assert.Throws<CdbModelException>(() =>
            {
                using (var ctx = Cdb.CreateCdbContext(standIn.Pars("datalink_db")))
                {
                    ctx.procInsertDataLinkMul(null, When, When, 1, null, 0, null, null, null, 0, null);
                }
            });
            Assert.StartsWith("procInsertDataLinkMul failed: ", e.Message);
        }
    }
}
