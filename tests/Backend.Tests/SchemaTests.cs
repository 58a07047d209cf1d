/*
 * Tests the schema side of Cdb on the fixture's shared TdsServer: how CheckObtaZa classifies a
 * database, reading the version from keyVersion, ExecuteStoreCommand with and without a
 * transaction, UpgradeDB's script sections and progress, and BackupDatabase. Databases are
 * prepared with the fixture's Sa, NewDatabase and LaidDatabase helpers. NewDatabase leaves a
 * keyVersion table at 0.0, and LaidDatabase runs the alter script up to 4.1. Each test uses its
 * own database names.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using Melvitia.Exceptions;
using Melvitia.ObtaZa;
using Xunit;

namespace Backend.Tests
{
    [Collection("stand-in")]
    public class SchemaTests
    {
        /// <summary>
        /// The upgrade script's header end marker and part marker carry this text as a suffix, so
        /// the test scripts must append it exactly.
        /// </summary>
        const string Key = "6A32B6DF-125E-49FD-A058-C0E03664D905";
        readonly StandInFixture standIn;

        public SchemaTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void CheckObtaZaResults()
        {
            standIn.Sa("master").ExecuteStoreCommand("CREATE DATABASE obtaza_empty");
            // An empty database is EmptyDb, and NewDatabase's database, which has a keyVersion
            // table, is UnknownDb.
            Assert.Equal(CheckObtaZaResultEnum.EmptyDb, standIn.Sa("obtaza_empty").CheckObtaZa());
            Assert.Equal(CheckObtaZaResultEnum.UnknownDb, standIn.NewDatabase("obtaza_unknown").CheckObtaZa());

            standIn.Sa("master").ExecuteStoreCommand("CREATE DATABASE obtaza_corrupted");
            // A procVerifyAllObjects that returns without setting its outputs is enough for the
            // database to be judged CorruptedObtaZa.
            standIn.Sa("obtaza_corrupted").ExecuteStoreCommand("CREATE PROCEDURE [dbo].[procVerifyAllObjects] @version_major int, @version_minor int, " +
                                                              "@all_exists bit OUTPUT, @keys_ok bit OUTPUT, @version_check_result int OUTPUT AS RETURN 0");
            Assert.Equal(CheckObtaZaResultEnum.CorruptedObtaZa, standIn.Sa("obtaza_corrupted").CheckObtaZa());

            // A laid database at 4.1 gives AppVerNewerThenDBVer, 21.1 gives AppVerOlderThenDBVer
            // and 21.0 gives the same version, so the application version here is 21.0.
            Assert.Equal(CheckObtaZaResultEnum.AppVerNewerThenDBVer, standIn.LaidDatabase("obtaza_older_db").CheckObtaZa());
            var newer = standIn.LaidDatabase("obtaza_newer_db");
            newer.ExecuteStoreCommand("INSERT INTO keyVersion (version_order, major, minor) VALUES (9, 21, 1)");
            Assert.Equal(CheckObtaZaResultEnum.AppVerOlderThenDBVer, newer.CheckObtaZa());
            var same = standIn.LaidDatabase("obtaza_same");
            same.ExecuteStoreCommand("INSERT INTO keyVersion (version_order, major, minor) VALUES (9, 21, 0)");
            Assert.Equal(CheckObtaZaResultEnum.IsObtaZaWithSameAppVerDbVer, same.CheckObtaZa());
        }

        [Fact]
        public void GetVersionInEveryForm()
        {
            var cdb = standIn.NewDatabase("version_db");
            cdb.ExecuteStoreCommand("INSERT INTO keyVersion (version_order, major, minor) VALUES (5, 16, 1)");
            // The version is read four ways: out parameters or DbVer, each on the Cdb object and
            // on a context.
            cdb.GetVersion(out int major, out int minor);
            Assert.Equal((16, 1), (major, minor));
            Assert.Equal("16.1", cdb.GetVersion().ToString());
            using (var ctx = Cdb.CreateCdbContext(standIn.Pars("version_db")))
            {
                Assert.Equal("16.1", Cdb.GetVersion(ctx).ToString());
                ctx.GetVersion(out major, out minor);
                Assert.Equal((16, 1), (major, minor));
            }

            standIn.Sa("master").ExecuteStoreCommand("CREATE DATABASE version_none");
            // The server error about the missing table comes back wrapped in CdbModelException
            // with the server text kept in the message.
            var e = Assert.Throws<CdbModelException>(() => standIn.Sa("version_none").GetVersion());
            Assert.Contains("Invalid object name 'keyVersion'", e.Message);
        }

        [Fact]
        public void ExecuteStoreCommandWithEitherTransactionChoice()
        {
            var cdb = standIn.NewDatabase("exec_db");
            // The return value is the number of affected rows, here 1, with a transaction and a
            // 30-second timeout.
            Assert.Equal(1, cdb.ExecuteStoreCommand("INSERT INTO keyVersion (version_order, major, minor) VALUES (2, 4, 0)", true, 30));
            using (var ctx = Cdb.CreateCdbContext(standIn.Pars("exec_db")))
            {
                Assert.Equal(1, Cdb.ExecuteStoreCommand(ctx, "INSERT INTO keyVersion (version_order, major, minor) VALUES (3, 4, 1)", false, 5));
                // The timeout passed to the static overload is not left on the context;
                // CommandTimeout is still null afterwards.
                Assert.Null(ctx.Database.CommandTimeout);
            }
            // After rows 2 → 4.0 and 3 → 4.1 are added, the reported version is 4.1.
            Assert.Equal("4.1", cdb.GetVersion().ToString());
            // Dropping the database the connection is using fails.
            Assert.ThrowsAny<Exception>(() => cdb.ExecuteStoreCommand("DROP DATABASE exec_db"));

            // true wraps the command in a transaction, where SQL Server refuses CREATE DATABASE; false (the default) sends it without one
            var refused = Assert.Throws<SqlException>(() => standIn.Sa("master").ExecuteStoreCommand("CREATE DATABASE exec_created", true));
            // Error 226 is the server's refusal, and the following check shows that nothing was
            // created.
            Assert.Equal(226, refused.Number);
            Assert.False(standIn.Server.State.Databases.ContainsKey("exec_created"));
            standIn.Sa("master").ExecuteStoreCommand("CREATE DATABASE exec_created");
            Assert.True(standIn.Server.State.Databases.ContainsKey("exec_created"));
        }

        [Fact]
        public void UpgradeDBRunsTheSectionsFromTheCurrentVersion()
        {
            var progress = new List<(double, double)>();
            var cdb = standIn.LaidDatabase("upgrade_db", progress);
            Assert.Equal("4.1", cdb.GetVersion().ToString());
            Assert.Contains("dldb_writer.procInsertSource", standIn.State("upgrade_db").Objects.Keys);
            Assert.Contains("dbo.tabSample", standIn.State("upgrade_db").Objects.Keys);
            // Worked example: with 4 versions in the list, step is 25, and the expected pairs are
            // (25, 0), (25, 50), (25, 100), (50, 0), (50, 100), meaning the first section reports
            // two parts and the second one.
            double step = 100.0 / Cdb.UPGRADE_DB_VER_LIST.Count;
            Assert.Equal(new[] { (step, 0.0), (step, 50.0), (step, 100.0), (2 * step, 0.0), (2 * step, 100.0) }, progress);

            // run again, nothing is run twice: the sections' FROM no longer matches
            Upgrade("upgrade_db", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "alter.sql")));
            Assert.Equal("4.1", cdb.GetVersion().ToString());
        }

        [Fact]
        public void UpgradeDBErrors()
        {
            standIn.NewDatabase("upgrade_errors");
            // The header lists FROM, TO and PARTS_CNT, one per line, and ends with the marker
            // line; the cases below corrupt one field at a time.
            string header = "FROM: 0.0\nTO: 4.0\nPARTS_CNT: 1\nALTER_DB_SCRIPT_HEADER_END__" + Key + "\n";

            Assert.Contains("Getting \"FROM:\" failed", Upgrade("upgrade_errors", "no header at all"));
            Assert.Contains("Failed to parse \"from\" DB version", Upgrade("upgrade_errors", "FROM: zero\nTO: 4.0\n"));
            Assert.Contains("Failed to convert \"parts count\"", Upgrade("upgrade_errors", header.Replace("PARTS_CNT: 1", "PARTS_CNT: one")));
            Assert.Contains("\"From\" version is different", Upgrade("upgrade_errors", header.Replace("FROM: 0.0", "FROM: 4.0")));
            // Two parts separated by NEXT_PART against a declared count of 1 must fail the count
            // check.
            Assert.Contains("Parts count is different", Upgrade("upgrade_errors", header + "CREATE TABLE t1 (id int)\nNEXT_PART__" + Key + "\nCREATE TABLE t2 (id int)\n"));
            // A failing statement gives a message naming the section's From, To and the part.
            Assert.Contains("Execution alter script part failed (From: 0.0 To: 4.0 Part: 1",
                            Upgrade("upgrade_errors", header.Replace("PARTS_CNT: 1", "PARTS_CNT: 2") + "CREATE TABLE t3 (id int)\nGO\nSELECT nonsense\n"));
            // Every failed run leaves the version at 0.0, so none of the failures moved
            // keyVersion.
            Assert.Equal("0.0", standIn.Sa("upgrade_errors").GetVersion().ToString());
        }

        /// <summary>
        /// Returns null on success or the exception message on failure, so the tests can assert on
        /// the text.
        /// </summary>
        string Upgrade(string database, string script)
        {
            using (var ctx = Cdb.CreateCdbContext(standIn.Pars(database)))
            {
                try
                {
                    Cdb.UpgradeDB(ctx, new MemoryStream(Encoding.UTF8.GetBytes(script)), (all, part) => { });
                    return null;
                }
                catch (Exception e)
                {
                    return e.Message;
                }
            }
        }

        [Fact]
        public void BackupDatabaseWritesTheFile()
        {
            standIn.LaidDatabase("backup_db");
            // A Guid in the name keeps runs from sharing a file, and the finally block deletes it
            // even when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), "backup_db_" + Guid.NewGuid() + ".bak");
            var progress = new List<double>();
            try
            {
                standIn.Sa("backup_db").BackupDatabase(file, "backup_db", p => progress.Add(p));
                // The backup file holds the schema text, so the procedure names show up when the
                // file is read as text.
                Assert.Contains("procInsertSource", File.ReadAllText(file));
                Assert.All(progress, p => Assert.InRange(p, 0, 100));
                // Backing up a database that does not exist must throw exactly System.Exception.
                Assert.Throws<Exception>(() => standIn.Sa("backup_db").BackupDatabase(file, "no_such_db", p => { }));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
