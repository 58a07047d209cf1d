/*
 * Wraps access to one SQL Server database described by a ConnPars. The constructor derives two
 * connection strings, one with the database and one without, and every instance method opens a
 * short-lived CdbContext from one of them. The checks run in a fixed chain: server reachability,
 * then database access rights, then schema and version. CheckServiceability combines them into a
 * read-write, read-only or unavailable verdict. UpgradeDB walks a multi-section alter script and
 * runs each section whose FROM version matches the database, splitting parts on GO lines, while
 * the remaining members back up the database with polled progress and forward inserts to stored
 * procedures on the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.ComponentModel;
using System.Threading;

using Melvitia.Types;
using Melvitia.Utils;
using ConvertUtils = Melvitia.Utils.ConvertUtils;
using Melvitia.StringUtils;

namespace Melvitia.ObtaZa
{
  /// <summary>
  /// No connection is held between calls; only the connection strings and ConnPars are kept, so
  /// each call opens and disposes its own context.
  /// </summary>
  public class Cdb
  {
    /// <summary>
    /// API version that CheckObtaZa passes to procVerifyAllObjects and compares against the newest
    /// keyVersion row.
    /// </summary>
    public const int DB_API_VER_MAJOR = 21;
    public const int DB_API_VER_MINOR = 0;

    /// <summary>
    /// Ordered FROM versions of the sections in an alter script. UpgradeDB requires the section at
    /// index n to declare exactly UPGRADE_DB_VER_LIST[n] as its FROM version, and the list count is
    /// the denominator of the section progress.
    /// </summary>
    public static readonly List<DbVer> UPGRADE_DB_VER_LIST = new List<DbVer>() {
      new DbVer() { Major = 0, Minor = 0 },
      new DbVer() { Major = 4, Minor = 0 },
      new DbVer() { Major = 4, Minor = 1 },
      new DbVer() { Major = 5, Minor = 0 },
      new DbVer() { Major = 6, Minor = 0 },
      new DbVer() { Major = 7, Minor = 0 },
      new DbVer() { Major = 7, Minor = 1 },
      new DbVer() { Major = 8, Minor = 0 },
      new DbVer() { Major = 9, Minor = 0 },
      new DbVer() { Major = 10, Minor = 0 },
      new DbVer() { Major = 11, Minor = 0 },
      new DbVer() { Major = 12, Minor = 0 },
      new DbVer() { Major = 13, Minor = 0 },
      new DbVer() { Major = 14, Minor = 0 },
      new DbVer() { Major = 15, Minor = 0 },
      new DbVer() { Major = 16, Minor = 0 },
      new DbVer() { Major = 16, Minor = 1 },
      new DbVer() { Major = 17, Minor = 0 },
      new DbVer() { Major = 18, Minor = 0 },
      new DbVer() { Major = 19, Minor = 0 },
      new DbVer() { Major = 20, Minor = 0 },
      new DbVer() { Major = 20, Minor = 1 },
      new DbVer() { Major = 20, Minor = 2 }
    };

    /// <summary>
    /// Connection string including InitialCatalog, used by every call that needs the target
    /// database.
    /// </summary>
    string connStr;
    public string ConnStr { get { return connStr; } }
    /// <summary>
    /// Same server and credentials but no database, for server-level queries that must work even
    /// when the database is missing or inaccessible.
    /// </summary>
    string connStrWithoutDatabase;
    /// <summary>
    /// Kept for the database name passed as a query parameter in CheckConnectionToDatabase.
    /// </summary>
    ConnPars connPars;

    /// <summary>
    /// Row shape for the rights query in CheckConnectionToDatabase. The property names match the
    /// column aliases is_reader and is_writer so SqlQuery can map them, and each holds 0 or 1.
    /// </summary>
    private class ReaderWriterRow
    {
      public int is_reader { get; set; }
      public int is_writer { get; set; }
    }

    /*
     * float and state to real DB value
    */
    public static double? FloatAndStateToDBDouble(FloatAndState value)
    {
      // A null value maps to a database NULL. Otherwise Undefinited passes the number through, and
      // Unsupported subtracts it from -1.0E+9, so a value of 5 gives -1000000005. Each remaining
      // listed state maps to its own fixed negative constant, and an unlisted state throws.
      if (value == null) { return null; }

      switch (value.State)
      {
        case (ConvertUtils.FloatStateEnum.Undefinited):
          { return value.Value; }

        case (ConvertUtils.FloatStateEnum.Unsupported):
          { return -1.0E+9 - value.Value; }

        case (ConvertUtils.FloatStateEnum.ComputationError):
          { return -1000001001.0; }

        case (ConvertUtils.FloatStateEnum.OverRange):
          { return -1000001002.0; }

        case (ConvertUtils.FloatStateEnum.ChannelOff):
          { return -1000001003.0; }

        case (ConvertUtils.FloatStateEnum.UnderRange):
          { return -1000001004.0; }

        default:
          {
            throw new Exception("ObtaZaModel.FloatToDBFloat: Unknown floatState");
          }
      }
    }
    /*
     * Database
    */
    public const string DBROLE_DLDBREADER = "dldb_reader";
    /// <summary>
    /// The same role names appear literally in the rights query of CheckConnectionToDatabase, where
    /// writer status also requires the reader role.
    /// </summary>
    public const string DBROLE_DLDBWRITER = "dldb_writer";

    /// <summary>
    /// Orders versions by major first and looks at minor only on a tie: (4,1) against (5,0) gives
    /// -1, (5,0) against (4,9) gives 1, and (7,1) against (7,1) gives 0.
    /// </summary>
    public static int CompareDBVer(int majorA, int minorA, int majorB, int minorB)
    {
      if (majorA < majorB) { return -1; }
      if (majorA == majorB)
      {
        if (minorA < minorB) { return -1; }
        if (minorA == minorB) { return 0; }
        return 1;
      }
      return 1;
    }

    public static int CompareDBVer(DbVer A, DbVer B)
    {
      return CompareDBVer(A.Major, A.Minor, B.Major, B.Minor);
    }

    /// <summary>
    /// Equal versions give Equals; otherwise the sign of CompareDBVer picks one of the other two
    /// values, so the argument order decides which of them is returned.
    /// </summary>
    public static VersionCheckResultEnum CompareApiVerDbVer(int majorApi, int minorApi, int majorDb, int minorDb)
    {
      int cmp = CompareDBVer(majorApi, minorApi, majorDb, minorDb);
      if (cmp < 0)
      {
        return VersionCheckResultEnum.AppVerNewerThenDbVer;
      }
      if (cmp > 0)
      {
        return VersionCheckResultEnum.AppVerOlderThenDbVer;
      }
      return VersionCheckResultEnum.Equals;
    }

    /// <summary>
    /// Trims, then splits on the first dot, so " 20.1 " yields Major 20 and Minor 1. A string with
    /// no dot makes Substring throw, and non-numeric parts make int.Parse throw; UpgradeDB turns
    /// either into its own parse error.
    /// </summary>
    public static DbVer StrToVer(string str)
    {
      str = str.Trim();
      int idx = str.IndexOf(".");

      return new DbVer()
      {
        Major = int.Parse(str.Substring(0, idx)),
        Minor = int.Parse(str.Substring(idx + 1, str.Length - (idx + 1))),
      };
    }

    /// <summary>
    /// Building both strings here means a bad ConnPars fails at construction rather than at the
    /// first query.
    /// </summary>
    public Cdb(ConnPars connPars)
    {
      this.connPars = connPars;

      connStr = BuildConnString(connPars);
      connStrWithoutDatabase = BuildConnString(connPars, false);
    }

    public CheckConnectionToSqlServerResultEnum CheckConnectionToSqlServer()
    {
      // Clearing the pools first makes the Open below create a new physical connection instead of
      // reusing a pooled one, so the result reflects the server as it is now. This affects every
      // SqlClient pool in the process.
      ClearConnectionPool();
      // Connects without a database so the server check does not depend on the database existing;
      // ConnectTimeout of 3 seconds bounds the wait.
      using (var ctx = new CdbContext(new SqlConnectionStringBuilder(connStrWithoutDatabase) { ConnectTimeout = 3 }.ConnectionString))
      {
        try
        {
          // pro zkraceni timeoutu ConnectTimeout (v connection stringu) a CommandTimeout nastavim. Po ukonceni CommandTimeout obnovim.
          var originalCommandTimeout = ctx.Database.CommandTimeout;
          ctx.Database.CommandTimeout = 3; // vteriny
          try
          {
            ctx.Database.Connection.Open();
          }
          finally
          {
            ctx.Database.CommandTimeout = originalCommandTimeout;
          }
        }
        catch (SqlException sqlEx)
        {
          // Any other SQL error, and any non-SQL exception below, is reported as unreachable.
          if (sqlEx.Number == 18456/*login failed*/)
          {
            return CheckConnectionToSqlServerResultEnum.UnableToLogIn;
          }
          else
          {
            return CheckConnectionToSqlServerResultEnum.DBServerUnreachable;
          }
        }
        catch(Exception)
        {
          return CheckConnectionToSqlServerResultEnum.DBServerUnreachable;
        }
        // ServerVersion is a dotted string such as 10.50.1600; the digits before the first dot are
        // the major version, here 10, which passes the check.
        var serverVersion = ctx.Database.Connection.ServerVersion;

        try
        {
          // chci aby verze uvedena v serverVersion byla alespon 9.x
          if (int.Parse(serverVersion.Substring(0, serverVersion.IndexOf('.'))) < 9)
          {
            return CheckConnectionToSqlServerResultEnum.OldNotSupportedVersionOfSQLServer;
          }
        }
        catch
        {
          // A version string that cannot be parsed is treated the same as a server that is too
          // old.
          return CheckConnectionToSqlServerResultEnum.OldNotSupportedVersionOfSQLServer;
        }

        return CheckConnectionToSqlServerResultEnum.Ok;
      }
    }

    public CheckConnectionToDatabaseResultEnum CheckConnectionToDatabase()
    {
      // priprava na otestovani pripojeni k databazi apod
      using (var ctx = new CdbContext(connStrWithoutDatabase))
      {
        // Returns 1 for the four system databases, 2 when the login has access to the named
        // database, and 0 when it has no access. When no database of that name exists there is no
        // row at all, and FirstOrDefault yields 0.
        var res = @"SELECT" + Environment.NewLine +
                  @"  CASE WHEN NAME IN ('master', 'tempdb', 'model', 'msdb')" + Environment.NewLine +
                  @"    THEN 1" + Environment.NewLine +
                  @"    ELSE CASE WHEN HAS_DBACCESS(@database) = 1 THEN 2 ELSE 0 END" + Environment.NewLine +
                  @"  END" + Environment.NewLine +
                  @"FROM sys.databases" + Environment.NewLine +
                  @"WHERE NAME = @database";
        switch(ctx.Database.SqlQuery<int>(res, new SqlParameter("@database", connPars.Database)).FirstOrDefault())
        {
          case 0: // database neexistuje nebo nema prava
            {
              return CheckConnectionToDatabaseResultEnum.DbNotExistsOrNoRights;
            }
          case 1: // is system database
            {
              return CheckConnectionToDatabaseResultEnum.DbIsSystem;
            }
          case 2: // database existuje a mohu se pripojit
            {
              //ok
            }
            break;
          default:
            {
              throw new Exception("Cdb.CheckConnectionToDatabase: Unexpected query (1) result");
            }
        }
      }
      // otestuji pripojeni a opravneni a pripad muzu konstatovat vysledek
      using (var ctx = new CdbContext(connStr))
      {
        // Runs inside the target database so that IS_MEMBER sees that database's roles. Reader
        // means sysadmin, db_owner, or dldb_reader without db_denydatareader; writer additionally
        // needs dldb_writer without db_denydatawriter. A SELECT with no FROM always returns one
        // row, so First cannot fail for lack of rows.
        var res = @"SELECT" + Environment.NewLine +
                  @"  CASE WHEN (IS_SRVROLEMEMBER('sysadmin') = 1) OR (IS_MEMBER('db_owner') = 1) OR" + Environment.NewLine +
                  @"            ( (IS_MEMBER('dldb_reader') = 1) AND (IS_MEMBER('db_denydatareader') = 0) )" + Environment.NewLine +
                  @"    THEN 1 ELSE 0 END AS is_reader," + Environment.NewLine +
                  @"  CASE WHEN (IS_SRVROLEMEMBER('sysadmin') = 1) OR (IS_MEMBER('db_owner') = 1) OR" + Environment.NewLine +
                  @"            ( (IS_MEMBER('dldb_reader') = 1) AND (IS_MEMBER('db_denydatareader') = 0) AND" + Environment.NewLine +
                  @"              (IS_MEMBER('dldb_writer') = 1) AND (IS_MEMBER('db_denydatawriter') = 0) )" + Environment.NewLine +
                  @"    THEN 1 ELSE 0 END AS is_writer" + Environment.NewLine;
        var row = ctx.Database.SqlQuery<ReaderWriterRow>(res).First();
        // Writer rights imply reader rights in the query, so the read-write case is tested first,
        // and any row with is_reader 0 falls through to insufficient rights.
        if (row.is_reader == 1 && row.is_writer == 1)
        {
          return CheckConnectionToDatabaseResultEnum.DbIsReadWriteAccesible;
        }
        else if (row.is_reader == 1)
        {
          return CheckConnectionToDatabaseResultEnum.DbIsReadAccesible;
        }
        return CheckConnectionToDatabaseResultEnum.DbIsAccesibleButInsufficientRights;
      }
    }

    public CheckObtaZaResultEnum CheckObtaZa()
    {
      // otestuji, zda je prazdna
      using (var ctx = new CdbContext(connStr))
      {
        // Adds the table count to the routine count; a total of zero means a database with no user
        // objects, which is reported as empty before any version check.
        var res = @"select sum(cnt)" + Environment.NewLine +
                  @"from (" + Environment.NewLine +
                  @"SELECT count(*) as cnt FROM INFORMATION_SCHEMA.TABLES" + Environment.NewLine +
                  @"UNION" + Environment.NewLine +
                  @"SELECT count(*) FROM INFORMATION_SCHEMA.ROUTINES" + Environment.NewLine +
                  @") i" + Environment.NewLine;
        if (ctx.Database.SqlQuery<int>(res).First() == 0)
        {
          return CheckObtaZaResultEnum.EmptyDb;
        }
      }
      // otestuji zda existuji vsechny Melvitia databazove objekty
      using (var ctx = new CdbContext(connStr))
      {
        // A database is recognized only if it has exactly one dbo procedure named
        // procVerifyAllObjects, which the next step calls.
        var res = @"SELECT count(*)" + Environment.NewLine +
                  @"FROM INFORMATION_SCHEMA.ROUTINES" + Environment.NewLine +
                  @"WHERE ROUTINE_TYPE = 'PROCEDURE'" + Environment.NewLine +
                  @"  AND ROUTINE_SCHEMA = 'dbo'" + Environment.NewLine +
                  @"  AND ROUTINE_NAME = 'procVerifyAllObjects'";
        if (ctx.Database.SqlQuery<int>(res).First() != 1)
        {
          return CheckObtaZaResultEnum.UnknownDb;
        }
      }
      VersionCheckResultEnum vcres;
      // otestuji, zda je DB ve shodě s apiverzi
      using (var ctx = new CdbContext(connStr))
      {
        try
        {
          bool tabs;
          bool procs;
          // The procedure reports through out parameters whether tables and procedures are
          // complete and how the given API version compares with the database. Any exception from
          // it or from the query below is reported as corrupted.
          ctx.procVerifyAllObjects(Cdb.DB_API_VER_MAJOR, Cdb.DB_API_VER_MINOR, out tabs, out procs, out vcres);
          if (vcres == VersionCheckResultEnum.AppVerOlderThenDbVer)
          {
            return CheckObtaZaResultEnum.AppVerOlderThenDBVer;
          }
          else if (vcres == VersionCheckResultEnum.AppVerNewerThenDbVer)
          {
            return CheckObtaZaResultEnum.AppVerNewerThenDBVer;
          }
          else if ((tabs & procs) != true)
          {
            return CheckObtaZaResultEnum.CorruptedObtaZa;
          }
          // Takes the keyVersion row with the highest version_order. When the procedure reported
          // equality, this newest recorded version is compared with the API constants.
          var res = @"SELECT major, minor FROM keyVersion where version_order = (select MAX(version_order) FROM keyVersion)";
          var row = ctx.Database.SqlQuery<DbVer>(res).First();
          if (vcres == VersionCheckResultEnum.Equals)
          {
            vcres = CompareApiVerDbVer(Cdb.DB_API_VER_MAJOR,
                                       Cdb.DB_API_VER_MINOR,
                                       row.Major,
                                       row.Minor);
            // jeste mi zbyva, mozna, equal
          }
        }
        catch
        {
          return CheckObtaZaResultEnum.CorruptedObtaZa;
        }
        switch (vcres)
        {
          case VersionCheckResultEnum.AppVerOlderThenDbVer: return CheckObtaZaResultEnum.AppVerNewerThenDBVer;
          case VersionCheckResultEnum.Equals: return CheckObtaZaResultEnum.IsObtaZaWithSameAppVerDbVer;
          case VersionCheckResultEnum.AppVerNewerThenDbVer: return CheckObtaZaResultEnum.AppVerOlderThenDBVer;
          default:
            {
              throw new InvalidOperationException("Unknown CheckDatabaseResultEnum value");
            }
        }
      }
    }

    /// <summary>
    /// Each step assumes the previous one passed: the database checks need a reachable server, and
    /// CheckObtaZa needs read access. Only a database that passes all three with matching versions
    /// is usable, and the rights found in the second step choose between read-write and read-only.
    /// </summary>
    public CheckServiceabilityResult CheckServiceability()
    {
      if (CheckConnectionToSqlServer() != CheckConnectionToSqlServerResultEnum.Ok)
      { return CheckServiceabilityResult.unavailable; }

      var ctdb = CheckConnectionToDatabase();
      if (ctdb != CheckConnectionToDatabaseResultEnum.DbIsReadAccesible && ctdb != CheckConnectionToDatabaseResultEnum.DbIsReadWriteAccesible)
      { return CheckServiceabilityResult.unavailable; }

      if (CheckObtaZa() != CheckObtaZaResultEnum.IsObtaZaWithSameAppVerDbVer)
      { return CheckServiceabilityResult.unavailable; }

      if (ctdb == CheckConnectionToDatabaseResultEnum.DbIsReadWriteAccesible)
      { return CheckServiceabilityResult.availableForReadWrite; }

      return CheckServiceabilityResult.availableForReadOnly;
    }

    /// <summary>
    /// The static overloads use a caller-owned context, which is how UpgradeDB reads the version
    /// inside its own context before each section.
    /// </summary>
    public static void GetVersion(CdbContext ctx, out int major, out int minor)
    {
      ctx.GetVersion(out major, out minor);
    }

    /// <summary>
    /// The instance overloads open and dispose their own context from connStr.
    /// </summary>
    public void GetVersion(out int major, out int minor)
    {
      using (var ctx = new CdbContext(connStr))
      {
        GetVersion(ctx, out major, out minor);
      }
    }

    public static DbVer GetVersion(CdbContext ctx)
    {
      int major, minor;
      GetVersion(ctx, out major, out minor);
      return new DbVer() { Major = major, Minor = minor };
    }

    public DbVer GetVersion()
    {
      int major, minor;
      this.GetVersion(out major, out minor);
      return new DbVer() { Major = major, Minor = minor };
    }

    public bool IsUserAndInRole(string user, string role)
    {
      // Apostrophes in user and role are doubled before being formatted into the resource query
      // text, so a name containing an apostrophe stays inside a T-SQL string literal. The first
      // integer of the result is read as false for 0 and true for anything else.
      var res = string.Format(Properties.Resources.IS_USER_IN_ROLE,
                              user == null ? null : user.Replace("'", "''"),
                              role == null ? null : role.Replace("'", "''"));
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.Database.SqlQuery<int>(res).First<int>() == 0 ? false : true;
      }
    }

    public bool ExistsUserAsReader(string user)
    {
      return IsUserAndInRole(user, DBROLE_DLDBREADER);
    }

    /// <summary>
    /// Writer status requires both roles, matching the rights query in CheckConnectionToDatabase;
    /// &amp;&amp; skips the second query when the reader check already fails.
    /// </summary>
    public bool ExistsUserAsWriter(string user)
    {
      return IsUserAndInRole(user, DBROLE_DLDBREADER) && IsUserAndInRole(user, DBROLE_DLDBWRITER);
    }

    public List<string> EnumerateDatabases()
    {
      // Runs on the server-level connection string, so listing works without a valid target
      // database; the single string column of each row becomes one entry.
      var res = Properties.Resources.ENUMERATE_DATABASES;
      List<string> ret = new List<string>();
      using (var ctx = new CdbContext(connStrWithoutDatabase))
      {
        foreach (var row in ctx.Database.SqlQuery<string>(res))
        {
          ret.Add(row);
        }
      }
      return ret;
    }

    /// <summary>
    /// Opens a context for this one command only and disposes it afterwards.
    /// </summary>
    public int ExecuteStoreCommand(string sql, bool ensureTransaction = false, int? commandTimeout = null)
    {
      using(var ctx = new CdbContext(connStr))
      {
        return ExecuteStoreCommand(ctx, sql, ensureTransaction, commandTimeout);
      }
    }

    public static int ExecuteStoreCommand(CdbContext ctx, string sql, bool ensureTransaction = false, int? commandTimeout = null)
    {
      // The timeout is saved and restored in finally, so a caller-owned context such as the one in
      // UpgradeDB keeps its own timeout after this call. A null commandTimeout leaves the provider
      // default, and 0 means no limit.
      var oldCommandTimeout = ctx.Database.CommandTimeout;
      try
      {
        ctx.Database.CommandTimeout = commandTimeout;
        ctx.Configuration.LazyLoadingEnabled = false;
        System.Data.Entity.TransactionalBehavior transactionalBehavior = 
          System.Data.Entity.TransactionalBehavior.DoNotEnsureTransaction;
        // EnsureTransaction wraps the batch in a transaction when none is active; the default runs
        // the statements without one.
        if (ensureTransaction)
        {
          transactionalBehavior = System.Data.Entity.TransactionalBehavior.EnsureTransaction;
        }
        return ctx.Database.ExecuteSqlCommand(transactionalBehavior, sql);
      }
      finally
      {
        ctx.Database.CommandTimeout = oldCommandTimeout;
      }
    }

    /// <summary>
    /// The script is a sequence of sections separated by a splitter key. Each section has a header
    /// with FROM:, TO:, PARTS_CNT: and a header end key, followed by parts separated by a next-part
    /// key. Sections must appear in UPGRADE_DB_VER_LIST order, and a section runs only if the
    /// version read through ctx equals its FROM version, so earlier sections are validated but
    /// skipped. setProgress receives a section percentage and a part percentage.
    /// </summary>
    public static void UpgradeDB(CdbContext ctx,
                                 Stream alterScriptStream,
                                 Action<double, double> setProgress)
    {
      StreamSearcher reader = new StreamSearcher(alterScriptStream);

      // Shared by the header reads, which leave in it the text found before each key.
      string buffer = null;
      int upgradeIdx = 0;

      long readed;
      do // for all parts in file
      {
        using (MemoryStream ms = new MemoryStream())
        {
          // Copies the next section into ms; a return of 0 means nothing more was read and ends
          // the outer loop after this pass.
          readed = reader.ReadUntilKey("ALTER_DB_SCRIPT_SPLITTER__6A32B6DF-125E-49FD-A058-C0E03664D905", ms);
          if (readed > 0)
          {
            ms.Seek(0, SeekOrigin.Begin);
            StreamSearcher headerReader = new StreamSearcher(ms);

            // header
            headerReader.ReadUntilKey("FROM:", ref buffer);
            // The previous read skips everything up to FROM:, and this one leaves the FROM version
            // text in buffer; a return below 3 is treated as missing.
            if (headerReader.ReadUntilKey("TO:", ref buffer) < 3)
            {
              throw new Exception(string.Format("Getting \"FROM:\" failed (upgradeIdx = {0}).", upgradeIdx));
            }
            DbVer dbVerFrom;
            try { dbVerFrom = StrToVer(buffer); }
            catch 
            {
              throw new Exception(string.Format("Failed to parse \"from\" DB version (upgradeIdx = {0}).", upgradeIdx));
            }


            // In the same way, the TO version is the text between TO: and PARTS_CNT:.
            if (headerReader.ReadUntilKey("PARTS_CNT:", ref buffer) < 3)
            {
              throw new Exception(string.Format("Getting \"TO:\" failed (upgradeIdx = {0}).", upgradeIdx));
            }
            DbVer dbVerTo;
            try { dbVerTo = StrToVer(buffer); }
            catch
            {
              throw new Exception(string.Format("Failed to parse \"to\" DB version (upgradeIdx {0}).", upgradeIdx));
            }

            // The part count is the text between PARTS_CNT: and the header end key, and it needs a
            // return of at least 1.
            if (headerReader.ReadUntilKey("ALTER_DB_SCRIPT_HEADER_END__6A32B6DF-125E-49FD-A058-C0E03664D905", ref buffer) < 1)
            {
              throw new Exception(string.Format("Getting \"PARTS_CNT:\" failed (upgradeIdx = {0}).", upgradeIdx));
            }

            int partsCnt;
            try { partsCnt = int.Parse(buffer); }
            catch
            {
              throw new Exception(string.Format("Failed to convert \"parts count\" to int (upgradeIdx = {0}).", upgradeIdx));
            }

            // Having more sections than list entries is an error, and so is a section whose FROM
            // differs from the list entry at the same index.
            if (upgradeIdx >= UPGRADE_DB_VER_LIST.Count())
            {
              throw new Exception("Upgrades in alter script file are different then entered int constant array UPGRADE_DB_VER_LIST.");
            }
            if (CompareDBVer(UPGRADE_DB_VER_LIST[upgradeIdx], dbVerFrom) != 0)
            {
              throw new Exception("\"From\" version is different then current in constant array UPGRADE_DB_VER_LIST.");
            }

            // Section progress is one-based: with the 23 list entries, the first section reports
            // about 4.35 and the last reports 100. The part percentage starts at 0.
            setProgress((double)(upgradeIdx + 1) / UPGRADE_DB_VER_LIST.Count() * 100.0, 0);

            // check cdb version before
            if (CompareDBVer(GetVersion(ctx), dbVerFrom) == 0)
            {
              // parts
              int partIdx = 0;
              // Reached only when the version just read from the database equals this section's
              // FROM. Because the version is read again for each section, a section applies only
              // if the database is at its FROM version at that moment.
              bool foundPart;
              do
              {
                using (MemoryStream partMs = new MemoryStream())
                using (StreamReader partReader = new StreamReader(partMs))
                {
                  // Each part is copied into partMs up to the next-part key; a return of 0 ends
                  // the part loop.
                  foundPart = (headerReader.ReadUntilKey("NEXT_PART__6A32B6DF-125E-49FD-A058-C0E03664D905", partMs)) > 0;
                  if (foundPart)
                  {
                    // If there are more parts than PARTS_CNT declares, this throws before the
                    // extra part runs.
                    if (partIdx >= partsCnt)
                    {
                      throw new Exception("Parts count is different then entered in \"parts count\" in header.");
                    }

                    // Part progress is also one-based: with 4 parts the reports are 25, 50, 75 and
                    // 100.
                    setProgress((double)(upgradeIdx + 1) / UPGRADE_DB_VER_LIST.Count() * 100.0, 
                                (double)(partIdx + 1) / partsCnt * 100.0);

                    // Rewinds so that partReader reads the part from its start.
                    partMs.Seek(0, SeekOrigin.Begin);
                    try
                    {
                      StringBuilder sbGoPart = new StringBuilder();
                      string line;
                      // Sends the accumulated lines as one batch and empties the buffer.
                      // Whitespace-only batches are skipped, and commandTimeout 0 lets long alter
                      // statements run without a time limit.
                      Action ExecAlterSqlBufGo = () =>
                      {
                        var strCmd = sbGoPart.ToString();
                        sbGoPart.Clear();
                        if (!string.IsNullOrWhiteSpace(strCmd))
                        {
                          ExecuteStoreCommand(ctx, strCmd, false, 0);
                        }
                      };
                      while ((line = partReader.ReadLine()) != null)
                      {
                        // if line is GO commit else apend row to sqlBuf
                        if (line.Trim().ToUpper() == "GO")
                        {
                          // GO is a client-side batch separator that SQL Server itself does not
                          // accept. A line that is only GO, in any letter case and with
                          // surrounding spaces, ends the batch instead of being sent.
                          ExecAlterSqlBufGo();
                        }
                        else
                        {
                          sbGoPart.AppendLine(line);
                        }
                      }
                      // Sends the lines after the last GO.
                      ExecAlterSqlBufGo();
                    }
                    catch(Exception ex)
                    {
                      // Any failure in a part is rethrown with the FROM and TO versions and the
                      // one-based part number. Batches that already ran stay applied, since no
                      // transaction is requested.
                      throw new Exception(string.Format("Execution alter script part failed (From: {0} To: {1} Part: {2} Exception: {3}",
                                                        dbVerFrom, dbVerTo, partIdx + 1, ex.Message));
                    }
                    partIdx++;
                  }
                }
              } while (foundPart);
            }
          }
        }
        // Counts every pass, including the final empty read, so each section's index matches its
        // position in UPGRADE_DB_VER_LIST.
        upgradeIdx++;
      }
      while (readed > 0);
    }

    /// <summary>
    /// sysdefDatabase yields a string with only an empty DataSource, leaving every other setting at
    /// its default. Otherwise server and credentials are always set, and the database only when
    /// requested.
    /// </summary>
    static string BuildConnString(ConnPars connPars, bool isSetDatabaseRequested = true)
    {
      if (connPars == null) throw new ArgumentNullException("ConnPars");

      SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder();

      if (connPars.ServerType == ServerTypeEnum.sysdefDatabase)
      {
        // pro system db chci nastavit vsechny subparametry "EMPTY" aby se pouzily vychozi
        cs.Clear();
        cs.DataSource = string.Empty;
        return cs.ConnectionString;
      }

      try
      {
        cs.DataSource = connPars.Server;
        cs.IntegratedSecurity = connPars.OSAuth;
        cs.UserID = connPars.User;
        cs.Password = connPars.Password;
        // Returns before InitialCatalog is set, producing the server-level string used for
        // connStrWithoutDatabase.
        if (!isSetDatabaseRequested) { return cs.ConnectionString; }
        cs.InitialCatalog = connPars.Database;
        return cs.ConnectionString;
      }
      catch (Exception ex)
      {
        // Setter failures from SqlConnectionStringBuilder are rewrapped, with the original
        // exception kept as the inner exception.
        throw new Exception(string.Format("BuildConnString(): Wrong parameters in connPars : {0}", ex.Message), ex);
      }
    }
    /// <summary>
    /// Lets callers that hold only a ConnPars get a context, for example to pass into the static
    /// GetVersion, ExecuteStoreCommand or UpgradeDB.
    /// </summary>
    public static CdbContext CreateCdbContext(ConnPars connPars, bool isSetDatabaseRequested = true)
    {
      return new CdbContext(BuildConnString(connPars, isSetDatabaseRequested));
    }

    /// <summary>
    /// Affects every SqlClient pool in the process, not just the pool for this database.
    /// </summary>
    public static void ClearConnectionPool()
    {
      SqlConnection.ClearAllPools();
    }

    /// <summary>
    /// Runs BACKUP DATABASE on a background worker while the calling thread blocks and polls
    /// sys.dm_exec_requests every 50 ms, passing the backup session's percent_complete to
    /// setProgress. The session id is read first from the same opened connection that later runs
    /// the backup, which lets the progress query find that request. Errors from the backup are
    /// rethrown after the worker finishes.
    /// </summary>
    public void BackupDatabase(string file, string database, Action<double> setProgress)
    {
      bool bwDone = false;
      RunWorkerCompletedEventArgs bwCompletedEA = null;
      short bkpDBSessionId = 0;
      bool bkpDBSessionIdReaded = false;
      using (var ctx = new CdbContext(connStr))
      {
        // Opening the connection explicitly keeps it open across commands on this context, so the
        // SPID read here belongs to the session that later runs BACKUP.
        ctx.Database.Connection.Open();
        var cmd = ctx.Database.Connection.CreateCommand();
        cmd.CommandText = "select @@spid as SPID";
        try
        {
          using (var dr = cmd.ExecuteReader())
          {
            if (!dr.HasRows) { throw new Exception("unexpected result set row count"); }
            if (dr.FieldCount != 1) { throw new Exception("unexpected result set fields count"); }
            dr.Read();
            // @@spid is a smallint, hence GetInt16. If reading it fails, the flag stays false and
            // progress is reported as a constant 50.
            bkpDBSessionId = dr.GetInt16(0);
            bkpDBSessionIdReaded = true;
          }
        }
        catch(Exception) { }

        // nemuzu pouzit ctx, protoze pokud se a asynchronni vlakno vyuziva, nelze ho vyuzit
        // v hlavnim vlaknu do te doby nez se asynchronni vlakno dokonci.
        ctx.Database.CommandTimeout = 0; // infinity
        ctx.Configuration.LazyLoadingEnabled = false;

        BackgroundWorker bw = new BackgroundWorker();
        bw.DoWork += (s, e) =>
        {
          // The database and file are sent as parameters, with null mapped to DBNull. WITH FORMAT
          // writes a new media set, overwriting any backup sets already in the file.
          ctx.Database.ExecuteSqlCommand(System.Data.Entity.TransactionalBehavior.DoNotEnsureTransaction,
                                       "BACKUP DATABASE @database TO DISK = @file WITH FORMAT",
                                       new SqlParameter("@database", (object)database ?? DBNull.Value),
                                       new SqlParameter("@file", (object)file ?? DBNull.Value));
        };
        // The completion handler stores the result for the check after the loop and sets the flag
        // that ends polling.
        bw.RunWorkerCompleted += (s, e) => { bwCompletedEA = e; bwDone = true; };
        bw.RunWorkerAsync();

        while (!bwDone)
        {
          if (bkpDBSessionIdReaded)
          {
            // Polling uses a separate context because ctx is busy on the worker thread until the
            // backup ends; a new one is opened on every pass.
            using (var ctxProgress = new CdbContext(connStr))
            {
              try
              {
                using var cmdProgress = ctxProgress.Database.Connection.CreateCommand();
                cmdProgress.CommandText = string.Format(@"SELECT percent_complete " +
                                           "FROM sys.dm_exec_requests r CROSS APPLY sys.dm_exec_sql_text(r.sql_handle) a " +
                                           "WHERE r.command in ('BACKUP DATABASE','RESTORE DATABASE') and session_id = {0}", bkpDBSessionId);
                if (ctxProgress.Database.Connection.State == ConnectionState.Closed ||
                    ctxProgress.Database.Connection.State == ConnectionState.Broken)
                {
                  ctxProgress.Database.Connection.Open();
                }
                using ( var dr = cmdProgress.ExecuteReader())
                {
                  if(!dr.HasRows) { throw new Exception("unexpected result set row count"); }
                  if(dr.FieldCount != 1) { throw new Exception("unexpected result set fields count"); }
                  dr.Read();
                  // percent_complete is a real column, hence GetFloat. When no backup request is
                  // found for the session, the missing row throws and 50 is reported instead.
                  setProgress(dr.GetFloat(0));
                }
              }
              catch
              {
                setProgress(50);
              }
            }
          }
          else
          {
            setProgress(50);
          }
          // Waits between polls; the loop ends only once RunWorkerCompleted has set bwDone.
          Thread.Sleep(50);
        }
      }

      // Only the message of the worker's error is carried into the new exception.
      if (bwCompletedEA.Error != null)
      {
        throw new Exception(string.Format("Database backup failed: {0}", bwCompletedEA.Error.Message));
      }
    }
    //*****************************************
    // stored procs wrappers
    //*****************************************
    public bool procInsertSource(SourceTypeEnum id_source_type,
                                            string name, string description,
                                            DateTime? start_time, DateTime? end_time,
                                            out int id_source)
    {
      // Each stored-procedure wrapper below follows the same pattern: open a CdbContext from
      // connStr, call the method of the same name on it with the arguments unchanged, and dispose
      // the context. No connection or transaction spans two calls.
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertSource(id_source_type, name, description, start_time, end_time, out id_source);
      }
    }

    public bool procInsertMul(int? serial_number,
                              string name, int? code, int? id_source,
                              bool? online, int? sample_rate_in_sec,
                              string last_sample_from_ip)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertMul(serial_number,
                                 name, code, id_source,
                                 online, sample_rate_in_sec,
                                 last_sample_from_ip);
      }
    }

    public bool procInsertULogger(int? serial_number,
                                  string name, int? code, int? id_source,
                                  bool? online, int? sample_rate_in_sec,
                                  string last_sample_from_ip,
                                  bool? is_buffered_mode,
                                  int? buffered_mode_max_msg_cnt)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertULogger(serial_number,
                                     name, code, id_source,
                                     online, sample_rate_in_sec,
                                     last_sample_from_ip,
                                     is_buffered_mode,
                                     buffered_mode_max_msg_cnt);
      }
    }

    public bool procInsertRSLogger(int? serial_number,
                                   string name, int? code, int? id_source)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertRSLogger(serial_number, name, code, id_source);
      }
    }

    public bool procInsertMulChannel(int? serial_number,
                                     int? phys_chan_number,
                                     GenericDataTypeEnum generic_data_type,
                                     string description, string quantity_name, string data_unit,
                                     byte? decimal_places,
                                     bool? is_average_value,
                                     string bin_desc_0, string bin_desc_1,
                                     DataOriginEnum id_data_origin,
                                     int? id_source,
                                     out int id_virtual_channel, out int id_data_type)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertMulChannel(serial_number, phys_chan_number,
                                        generic_data_type, description, quantity_name, data_unit, decimal_places, is_average_value,
                                        bin_desc_0, bin_desc_1, id_data_origin, id_source,
                                        out id_virtual_channel, out id_data_type);
      }
    }

    public bool procInsertULoggerChannel(int? serial_number,
                                     int? phys_chan_number,
                                     GenericDataTypeEnum generic_data_type,
                                     string description, string quantity_name, string data_unit,
                                     byte? decimal_places,
                                     bool? is_average_value,
                                     string bin_desc_0, string bin_desc_1,
                                     DataOriginEnum id_data_origin,
                                     int? id_source,
                                     out int id_virtual_channel, out int id_data_type)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertULoggerChannel(serial_number, phys_chan_number,
                                            generic_data_type, description, quantity_name, data_unit, decimal_places, is_average_value,
                                            bin_desc_0, bin_desc_1, id_data_origin, id_source,
                                            out id_virtual_channel, out id_data_type);
      }
    }

    public bool procInsertRSLoggerChannel(int? serial_number,
                                          int? phys_chan_number,
                                          string description, string data_unit,
                                          byte? decimal_places,
                                          bool? computed,
                                          string bin_desc_0, string bin_desc_1,
                                          bool? binary,
                                          int? id_source,
                                          out int id_virtual_channel, out int id_data_type)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertRSLoggerChannel(serial_number,
                                             phys_chan_number,
                                             description, data_unit, decimal_places,
                                             computed, bin_desc_0, bin_desc_1,
                                             binary, id_source,
                                             out id_virtual_channel, out id_data_type);
      }
    }

    public bool procInsertMulDataAnalog(int? id_virtual_channel,
                                        DateTime? date_time,  int? id_source,
                                        FloatAndState value, FloatAndState value_min, FloatAndState value_max,
                                        bool? interrupt, bool? alarm_1, bool? alarm_2)
    {
      using (var ctx = new CdbContext(connStr))
      {
        // The FloatAndState values are handed to the context unconverted.
        return ctx.procInsertMulDataAnalog(id_virtual_channel, date_time, id_source,
                                           value, value_min, value_max,
                                           interrupt, alarm_1, alarm_2);
      }
    }

    public bool procInsertULoggerDataAnalog(int? id_virtual_channel,
                                            DateTime? date_time, int? id_source,
                                            FloatAndState value, FloatAndState value_min, FloatAndState value_max,
                                            bool? interrupt, bool? alarm_1, bool? alarm_2)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertULoggerDataAnalog(id_virtual_channel, date_time, id_source,
                                           value, value_min, value_max,
                                           interrupt, alarm_1, alarm_2);
      }
    }

    public bool procInsertRSLoggerDataAnalog(int? id_virtual_channel,
                                             DateTime? date_time, int? id_source,
                                             FloatAndState value,
                                             bool? interrupt)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertRSLoggerDataAnalog(id_virtual_channel, date_time, id_source,
                                                value, interrupt);
      }
    }

    /// <summary>
    /// Virtual, so a subclass can replace this insert; the same holds for the other virtual
    /// wrappers.
    /// </summary>
    public virtual bool procInsertMulDataBinary(int? id_virtual_channel,
                                                DateTime? date_time, int? id_source,
                                                bool? state,
                                                bool? interrupt, bool? alarm_1, bool? alarm_2)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertMulDataBinary(id_virtual_channel, date_time, id_source,
                                           state,
                                           interrupt, alarm_1, alarm_2);
      }
    }

    public virtual bool procInsertULoggerDataBinary(int? id_virtual_channel,
                                                    DateTime? date_time, int? id_source,
                                                    bool? state,
                                                    bool? interrupt, bool? alarm_1, bool? alarm_2)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertULoggerDataBinary(id_virtual_channel, date_time, id_source,
                                               state,
                                               interrupt, alarm_1, alarm_2);
      }
    }

    public virtual bool procInsertRSLoggerDataBinary(int? id_virtual_channel,
                                                     DateTime? date_time, int? id_source,
                                                     bool? state,
                                                     bool? interrupt)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertRSLoggerDataBinary(id_virtual_channel, date_time, id_source,
                                                state,
                                                interrupt);
      }
    }

    public virtual bool procInsertMulAlarm(int? id_virtual_channel,
                                           DateTime? date_time, int? id_source,
                                           bool? interrupt,
                                           byte[] alarms_1, byte[] alarms_2, byte[] flags,
                                           byte? action)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertMulAlarm(id_virtual_channel, date_time, id_source,
                                      interrupt,
                                      alarms_1, alarms_2, flags,
                                      action);
      }
    }

    public virtual bool procInsertULoggerAlarm(int? id_virtual_channel,
                                               DateTime? date_time, int? id_source,
                                               bool? interrupt,
                                               byte[] alarms_1, byte[] alarms_2, byte[] flags,
                                               byte? action)
    {
      using (var ctx = new CdbContext(connStr))
      {
        return ctx.procInsertULoggerAlarm(id_virtual_channel, date_time, id_source,
                                      interrupt,
                                      alarms_1, alarms_2, flags,
                                      action);
      }
    }

    /// <summary>
    /// The batch wrappers pass rows_cnt and an encoded byte block in one call and return the
    /// procedure's inserted and ignored counts through out parameters.
    /// </summary>
    public virtual void procInsertMulDataAnalogBatch(int? id_source, int? rows_cnt, byte[] enc_data,
                                                     out int inserted, out int ignored)
    {
      using (var ctx = new CdbContext(connStr))
      {
        ctx.procInsertMulDataAnalogBatch(id_source, rows_cnt, enc_data, out inserted, out ignored);
      }
    }

    public virtual void procInsertULoggerDataAnalogBatch(int? id_source, int? rows_cnt, byte[] enc_data,
                                                 out int inserted, out int ignored)
    {
      using (var ctx = new CdbContext(connStr))
      {
        ctx.procInsertULoggerDataAnalogBatch(id_source, rows_cnt, enc_data, out inserted, out ignored);
      }
    }

    public virtual void procInsertRSLoggerDataAnalogBatch(int? id_source, int? rows_cnt, byte[] enc_data,
                                                 out int inserted, out int ignored)
    {
      using (var ctx = new CdbContext(connStr))
      {
        ctx.procInsertRSLoggerDataAnalogBatch(id_source, rows_cnt, enc_data, out inserted, out ignored);
      }
    }

    public virtual void procInsertMulDataBinaryBatch(int? id_source, int? rows_cnt, byte[] enc_data,
                                                     out int inserted, out int ignored)
    {
      using (var ctx = new CdbContext(connStr))
      {
        ctx.procInsertMulDataBinaryBatch(id_source, rows_cnt, enc_data, out inserted, out ignored);
      }
    }

    public virtual void procInsertULoggerDataBinaryBatch(int? id_source, int? rows_cnt, byte[] enc_data,
                                                 out int inserted, out int ignored)
    {
      using (var ctx = new CdbContext(connStr))
      {
        ctx.procInsertULoggerDataBinaryBatch(id_source, rows_cnt, enc_data, out inserted, out ignored);
      }
    }

    public virtual void procInsertRSLoggerDataBinaryBatch(int? id_source, int? rows_cnt, byte[] enc_data,
                                                 out int inserted, out int ignored)
    {
      using (var ctx = new CdbContext(connStr))
      {
        ctx.procInsertRSLoggerDataBinaryBatch(id_source, rows_cnt, enc_data, out inserted, out ignored);
      }
    }

    /// <summary>
    /// Unlike the data batch wrappers, the alarm batch wrappers are not virtual.
    /// </summary>
    public void procInsertMulAlarmBatch(int? id_source, int? rows_cnt, byte[] enc_data,
                                        out int inserted, out int ignored)
    {
      using (var ctx = new CdbContext(connStr))
      {
        ctx.procInsertMulAlarmBatch(id_source, rows_cnt, enc_data, out inserted, out ignored);
      }
    }

    public void procInsertULoggerAlarmBatch(int? id_source, int? rows_cnt, byte[] enc_data,
                                        out int inserted, out int ignored)
    {
      using (var ctx = new CdbContext(connStr))
      {
        ctx.procInsertULoggerAlarmBatch(id_source, rows_cnt, enc_data, out inserted, out ignored);
      }
    }


    public MultiloggerOnlineCdbStorer CreateMultiloggerOnlineCdbStorer()
    {
      // The storer receives the connection string that includes the database, not a context or
      // ConnPars.
      return new MultiloggerOnlineCdbStorer(connStr);
    }

  }
}
