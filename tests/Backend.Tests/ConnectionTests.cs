using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using Melvitia.ObtaZa;
using SqlServerStandIn;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, so tests that create databases
    /// on the shared server do not overlap.
    /// </summary>
    [Collection("stand-in")]
    public class ConnectionTests
    {
        readonly StandInFixture standIn;

        public ConnectionTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void ConnectBuildsConnectionStringsAndOpensAContext()
        {
            // The connection string is parsed back with SqlConnectionStringBuilder, so the test
            // checks keys and not the exact text layout.
            var sql = new SqlConnectionStringBuilder(new Cdb(standIn.Pars("master")).ConnStr);
            Assert.Equal("master", sql.InitialCatalog);
            Assert.False(sql.IntegratedSecurity);
            Assert.Equal("sa", sql.UserID);

            // OSAuth set to true turns on integrated security even though User and Password are
            // empty.
            var os = new SqlConnectionStringBuilder(new Cdb(new ConnPars { Server = "db-host", OSAuth = true, Database = "dl" }).ConnStr);
            Assert.True(os.IntegratedSecurity);
            Assert.Equal("db-host", os.DataSource);
            // sysdefDatabase gives an empty data source even though Server is set.
            Assert.Equal("", new SqlConnectionStringBuilder(new Cdb(new ConnPars { ServerType = ServerTypeEnum.sysdefDatabase, Server = "db-host" }).ConnStr).DataSource);

            // Passing false leaves Initial Catalog empty, yet after Open the session reports
            // master as its database.
            using (var ctx = Cdb.CreateCdbContext(standIn.Pars("master"), false))
            {
                Assert.Equal("", new SqlConnectionStringBuilder(ctx.Database.Connection.ConnectionString).InitialCatalog);
                ctx.Database.Connection.Open();
                Assert.Equal(ConnectionState.Open, ctx.Database.Connection.State);
                Assert.Equal("master", ctx.Database.Connection.Database);
            }
            Cdb.ClearConnectionPool();
        }

        [Fact]
        public void CheckConnectionToSqlServerResults()
        {
            Assert.Equal(CheckConnectionToSqlServerResultEnum.Ok, standIn.Sa("master").CheckConnectionToSqlServer());
            // A wrong password and an unknown login both give UnableToLogIn, so the check does not
            // tell the two apart.
            Assert.Equal(CheckConnectionToSqlServerResultEnum.UnableToLogIn, new Cdb(standIn.Pars("master", "sa", "wrong")).CheckConnectionToSqlServer());
            Assert.Equal(CheckConnectionToSqlServerResultEnum.UnableToLogIn, new Cdb(standIn.Pars("master", "nobody", "x")).CheckConnectionToSqlServer());

            // Binding to port 0 takes a free port from the OS, and stopping the listener right
            // away leaves a port that nothing listens on, which yields DBServerUnreachable.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            var unreachable = new ConnPars { Server = "127.0.0.1," + port, User = "sa", Password = "x" };
            Assert.Equal(CheckConnectionToSqlServerResultEnum.DBServerUnreachable, new Cdb(unreachable).CheckConnectionToSqlServer());

            // A second server reporting version 8.0.2039 gives OldNotSupportedVersionOfSQLServer,
            // while the fixture's 15.0.2000 is accepted; the using block shuts it down.
            using (var old = new TdsServer(0, StandInFixture.SaPassword, "8.0.2039"))
            {
                var pars = new ConnPars { Server = "127.0.0.1," + old.Port, User = "sa", Password = StandInFixture.SaPassword };
                Assert.Equal(CheckConnectionToSqlServerResultEnum.OldNotSupportedVersionOfSQLServer, new Cdb(pars).CheckConnectionToSqlServer());
            }
        }

        [Fact]
        public void CheckConnectionToDatabaseResults()
        {
            standIn.Sa("master").ExecuteStoreCommand("CREATE DATABASE conn_db");
            Assert.Equal(CheckConnectionToDatabaseResultEnum.DbIsReadWriteAccesible, standIn.Sa("conn_db").CheckConnectionToDatabase());
            // A missing database gives DbNotExistsOrNoRights, and msdb is reported as a system
            // database.
            Assert.Equal(CheckConnectionToDatabaseResultEnum.DbNotExistsOrNoRights, standIn.Sa("no_such_db").CheckConnectionToDatabase());
            Assert.Equal(CheckConnectionToDatabaseResultEnum.DbIsSystem, standIn.Sa("msdb").CheckConnectionToDatabase());

            // A user with no role can reach the database but has insufficient rights, and
            // db_denydatareader outweighs dldb_reader.
            Assert.Equal(CheckConnectionToDatabaseResultEnum.DbIsAccesibleButInsufficientRights, standIn.LoginWithRoles("conn_db", "conn_plain").CheckConnectionToDatabase());
            Assert.Equal(CheckConnectionToDatabaseResultEnum.DbIsAccesibleButInsufficientRights,
                         standIn.LoginWithRoles("conn_db", "conn_denied", "dldb_reader", "db_denydatareader").CheckConnectionToDatabase());
            Assert.Equal(CheckConnectionToDatabaseResultEnum.DbIsReadAccesible, standIn.LoginWithRoles("conn_db", "conn_reader", "dldb_reader").CheckConnectionToDatabase());
            // db_denydatawriter cuts a reader-writer down to read access, while db_owner on its
            // own counts as read-write.
            Assert.Equal(CheckConnectionToDatabaseResultEnum.DbIsReadAccesible,
                         standIn.LoginWithRoles("conn_db", "conn_nowrite", "dldb_reader", "dldb_writer", "db_denydatawriter").CheckConnectionToDatabase());
            Assert.Equal(CheckConnectionToDatabaseResultEnum.DbIsReadWriteAccesible,
                         standIn.LoginWithRoles("conn_db", "conn_writer", "dldb_reader", "dldb_writer").CheckConnectionToDatabase());
            Assert.Equal(CheckConnectionToDatabaseResultEnum.DbIsReadWriteAccesible, standIn.LoginWithRoles("conn_db", "conn_owner", "db_owner").CheckConnectionToDatabase());

            // a login without a user in the database
            standIn.Sa("master").ExecuteStoreCommand("CREATE LOGIN conn_stranger WITH PASSWORD = 'Pw-x'");
            // A login with no user in the database gets the same result as a database that does
            // not exist.
            Assert.Equal(CheckConnectionToDatabaseResultEnum.DbNotExistsOrNoRights, new Cdb(standIn.Pars("conn_db", "conn_stranger", "Pw-x")).CheckConnectionToDatabase());
        }

        [Fact]
        public void CheckServiceabilityResults()
        {
            // Inserting the 21.0 row makes this database match the application version, which
            // CheckObtaZaResults shows to be 21.0.
            standIn.LaidDatabase("svc_db").ExecuteStoreCommand("INSERT INTO keyVersion (version_order, major, minor) VALUES (9, 21, 0)");
            Assert.Equal(CheckServiceabilityResult.availableForReadWrite, standIn.Sa("svc_db").CheckServiceability());
            Assert.Equal(CheckServiceabilityResult.availableForReadOnly, standIn.LoginWithRoles("svc_db", "svc_reader", "dldb_reader").CheckServiceability());
            Assert.Equal(CheckServiceabilityResult.unavailable, standIn.LoginWithRoles("svc_db", "svc_plain").CheckServiceability());
            // A failed login gives unavailable rather than an exception.
            Assert.Equal(CheckServiceabilityResult.unavailable, new Cdb(standIn.Pars("svc_db", "sa", "wrong")).CheckServiceability());

            standIn.LaidDatabase("svc_old");
            // A laid database left at its scripted version is unavailable even for sa, so
            // serviceability needs the versions to match.
            Assert.Equal(CheckServiceabilityResult.unavailable, standIn.Sa("svc_old").CheckServiceability());
        }

        [Fact]
        public void UsersAndRoles()
        {
            standIn.Sa("master").ExecuteStoreCommand("CREATE DATABASE roles_db");
            standIn.LoginWithRoles("roles_db", "roles_reader", "dldb_reader");
            standIn.LoginWithRoles("roles_db", "roles_writer", "dldb_reader", "dldb_writer");
            // This user has dldb_writer without dldb_reader, and ExistsUserAsWriter rejects it
            // below, so a writer must hold both roles.
            standIn.LoginWithRoles("roles_db", "roles_onlywriter", "dldb_writer");
            var cdb = standIn.Sa("roles_db");

            Assert.True(cdb.IsUserAndInRole("roles_reader", Cdb.DBROLE_DLDBREADER));
            Assert.False(cdb.IsUserAndInRole("roles_reader", Cdb.DBROLE_DLDBWRITER));
            Assert.False(cdb.IsUserAndInRole("nobody", Cdb.DBROLE_DLDBREADER));
            // A name containing a quote finds no user instead of making the query fail.
            Assert.False(cdb.IsUserAndInRole("o'brien", Cdb.DBROLE_DLDBREADER));
            Assert.True(cdb.ExistsUserAsReader("roles_reader"));
            Assert.False(cdb.ExistsUserAsWriter("roles_reader"));
            Assert.True(cdb.ExistsUserAsWriter("roles_writer"));
            Assert.False(cdb.ExistsUserAsWriter("roles_onlywriter"));
        }

        [Fact]
        public void EnumerateDatabasesListsThemAll()
        {
            standIn.Sa("master").ExecuteStoreCommand("CREATE DATABASE enum_db");
            // Called from enum_db, this still lists every database on the server, including ones
            // created by other tests, which is why the count is compared with the server state.
            var names = standIn.Sa("enum_db").EnumerateDatabases();
            Assert.Contains("enum_db", names);
            Assert.Contains("master", names);
            Assert.Equal(standIn.Server.State.Databases.Count, names.Count);
        }
    }
}
