// One short example of the two libraries: Cdb against a SQL Server (or the stand-in in stubs/).
// Usage: Example <server host,port> <sa password>
using System;
using System.IO;
using Melvitia.ObtaZa;
using Melvitia.Types;
using Melvitia.Types.Cloud.Configuration;
using Melvitia.Types.ErrorCodes;
using Melvitia.Utils.ConvertUtils;

namespace Melvitia.Example
{
  /// <summary>
  /// The steps run once, top to bottom, and each depends on the ones before it: the inserts and
  /// checks need the logins, role memberships, schema and upgrade created first.
  /// </summary>
  public static class Program
  {
    /// <summary>
    /// The same name is used as the catalog in every ConnPars, in CREATE DATABASE and in the backup
    /// file name, so changing it changes all three.
    /// </summary>
    const string Database = "example_dl";

    public static int Main(string[] args)
    {
      // With fewer than two arguments it exits with code 2 before contacting any server; any
      // arguments after the second are ignored.
      if (args.Length < 2)
      {
        Console.Error.WriteLine("usage: Example <server host,port> <sa password>");
        return 2;
      }
      // Every connection goes to args[0]; OSAuth stays false, so the user and password given here
      // are what log in.
      ConnPars Pars(string database, string user, string password) =>
        new ConnPars { Server = args[0], User = user, Password = password, Database = database };

      // a database and two logins (no transaction asked for: CREATE DATABASE must be sent without one)
      new Cdb(Pars("master", "sa", args[1])).ExecuteStoreCommand(
        $"CREATE DATABASE {Database}; CREATE LOGIN example_writer WITH PASSWORD = 'Writer-Pw1'; CREATE LOGIN example_reader WITH PASSWORD = 'Reader-Pw1'");
      // The users must be created inside the new database, so sa reconnects with it as the
      // catalog; the writer gets both dldb roles and the reader only dldb_reader, which makes
      // their serviceability results differ below.
      var sa = new Cdb(Pars(Database, "sa", args[1]));
      sa.ExecuteStoreCommand("CREATE USER example_writer FOR LOGIN example_writer; ALTER ROLE dldb_reader ADD MEMBER example_writer; ALTER ROLE dldb_writer ADD MEMBER example_writer;" +
                             "CREATE USER example_reader FOR LOGIN example_reader; ALTER ROLE dldb_reader ADD MEMBER example_reader");

      // the schema: keyVersion at 0.0, then the alter script
      sa.ExecuteStoreCommand("CREATE TABLE keyVersion (version_order int, major int, minor int); INSERT INTO keyVersion (version_order, major, minor) VALUES (1, 0, 0)");
      // The context and the script stream are both disposed when the block ends; the upgrade
      // starts from the 0.0 row inserted just above.
      using (var ctx = Cdb.CreateCdbContext(Pars(Database, "sa", args[1])))
      using (var script = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "alter.sql")))
      {
        // The first number is the share of versions done and the second is the share of the
        // current section; {0:0.#} prints at most one decimal place, such as 33.3.
        Cdb.UpgradeDB(ctx, script, (all, part) => Console.WriteLine($"UpgradeDB: {all:0.#} % of the versions, {part:0.#} % of the section"));
      }
      // Reading the version right after the upgrade shows which version the alter script reached.
      Console.WriteLine($"GetVersion: {sa.GetVersion()}");

      // the checks, as the writer and the reader
      var writer = new Cdb(Pars(Database, "example_writer", "Writer-Pw1"));
      var reader = new Cdb(Pars(Database, "example_reader", "Reader-Pw1"));
      // These checks run as the writer login, so their results reflect its role memberships.
      Console.WriteLine($"CheckConnectionToSqlServer: {writer.CheckConnectionToSqlServer().ToFriendlyString()}");
      Console.WriteLine($"CheckConnectionToDatabase: {writer.CheckConnectionToDatabase().ToFriendlyString()}");
      Console.WriteLine($"CheckObtaZa: {writer.CheckObtaZa().ToFriendlyString()}");
      Console.WriteLine($"CheckServiceability (writer): {writer.CheckServiceability().ToFriendlyString()}");
      Console.WriteLine($"CheckServiceability (reader): {reader.CheckServiceability().ToFriendlyString()}");

      // a source, a logger and a channel; a sample and a batch
      bool ok = writer.procInsertSource((SourceTypeEnum)1, "example source", "made by the example", DateTime.Now, null, out int source);
      // The id comes back through the out parameter and ok is the procedure's success flag; source
      // is then passed to the logger and channel inserts.
      Console.WriteLine($"procInsertSource: {ok}, id_source = {source}");
      Console.WriteLine($"procInsertMul: {writer.procInsertMul(1001, "example multilogger", 1, source, true, 60, null)}");
      ok = writer.procInsertMulChannel(1001, 1, (GenericDataTypeEnum)1, "channel 1", "temperature", "C", 1, false, null, null, (DataOriginEnum)1, source,
                                       out int channel, out int dataType);
      Console.WriteLine($"procInsertMulChannel: {ok}, id_virtual_channel = {channel}, id_data_type = {dataType}");
      // Undefinited stores the value itself, so 21.5 reaches the database unchanged.
      var value = new FloatAndState { Value = 21.5f, State = FloatStateEnum.Undefinited };
      // With OverRange the Value of 0 is not what gets stored; the tests expect -1000001002 for
      // this state.
      var overRange = new FloatAndState { Value = 0, State = FloatStateEnum.OverRange };
      // value is passed twice and overRange third; the printed FloatAndStateToDBDouble shows the
      // number stored for the third one.
      Console.WriteLine($"procInsertMulDataAnalog: {writer.procInsertMulDataAnalog(channel, DateTime.Now, source, value, value, overRange, false, false, false)}" +
                        $" (value_max sent as {Cdb.FloatAndStateToDBDouble(overRange)})");
      // Three bytes are sent with a count of 3, and the procedure reports how many it inserted and
      // how many it ignored.
      writer.procInsertMulDataAnalogBatch(source, 3, new byte[] { 1, 2, 3 }, out int inserted, out int ignored);
      Console.WriteLine($"procInsertMulDataAnalogBatch: inserted = {inserted}, ignored = {ignored}");

      // a backup
      string file = Path.Combine(Path.GetTempPath(), Database + ".bak");
      // The progress callback ignores the percentages, which the tests expect to stay within 0 to
      // 100.
      sa.BackupDatabase(file, Database, percent => { });
      // FileInfo reads the size of the file the backup just wrote.
      Console.WriteLine($"BackupDatabase: {file}, {new FileInfo(file).Length} bytes");

      // Melvitia.Types: a channel error text and a user recalculation
      Console.WriteLine($"ULoggerChannelErrorCodes.GetMessageByErrorCode(10, \"en\"): {ULoggerChannelErrorCodes.GetMessageByErrorCode(10, "en")}");
      // The two pairs define the line through (4, 0) and (20, 100), so a linear recalculation like
      // LinearRecalculation gives k = 6.25 and maps 12 to 50.
      var recalculation = new UserRecalculationVM { Raw1 = 4, Final1 = 0, Raw2 = 20, Final2 = 100 };
      Console.WriteLine($"UserRecalculationVM (4 -> 0, 20 -> 100): 12 -> {recalculation.RecalculationY(12)}, k = {recalculation.GetK()}");
      // Exit code 0 is reached only if no step threw.
      return 0;
    }
  }
}
