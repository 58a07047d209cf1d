using System;
using System.Collections.Generic;
using System.IO;
using Melvitia.ObtaZa;
using SqlServerStandIn;
using Xunit;

namespace Backend.Tests
{
    // the SQL Server stand-in from stubs/, started in-process on a free port
    public sealed class StandInFixture : IDisposable
    {
        public const string SaPassword = "Sa-Passw0rd";

        /// <summary>
        /// Passing 0 leaves the port choice to the server; Pars reads the port it chose from
        /// Server.Port.
        /// </summary>
        public TdsServer Server { get; } = new TdsServer(0, SaPassword);

        /// <summary>
        /// The comma in "host,port" is how a SQL Server connection string names a port.
        /// </summary>
        public ConnPars Pars(string database, string user = "sa", string password = SaPassword)
        {
            return new ConnPars { Server = "127.0.0.1," + Server.Port, User = user, Password = password, Database = database };
        }

        public Cdb Sa(string database)
        {
            return new Cdb(Pars(database));
        }

        public Database State(string database)
        {
            return Server.State.Databases[database];
        }

        // a database at version 0.0, its keyVersion made with ExecuteStoreCommand
        public Cdb NewDatabase(string name)
        {
            // Runs on master because the new database cannot be connected to before it exists.
            Sa("master").ExecuteStoreCommand("CREATE DATABASE " + name);
            var cdb = Sa(name);
            cdb.ExecuteStoreCommand("CREATE TABLE keyVersion (version_order int, major int, minor int);" +
                                    "INSERT INTO keyVersion (version_order, major, minor) VALUES (1, 0, 0)");
            return cdb;
        }

        // a database laid by UpgradeDB with the tests' alter script (version 4.1)
        public Cdb LaidDatabase(string name, List<(double, double)> progress = null)
        {
            var cdb = NewDatabase(name);
            using (var ctx = Cdb.CreateCdbContext(Pars(name)))
            using (var script = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Data", "alter.sql")))
            {
                // With a null list the callback does nothing, so callers may leave progress out.
                Cdb.UpgradeDB(ctx, script, (all, part) => progress?.Add((all, part)));
            }
            return cdb;
        }

        // a login with a user in the database, member of the given roles
        public Cdb LoginWithRoles(string database, string login, params string[] roles)
        {
            // The password is built from the login name, so login reader gets Pw-reader; the
            // returned Cdb logs in with it.
            Sa("master").ExecuteStoreCommand($"CREATE LOGIN {login} WITH PASSWORD = 'Pw-{login}'");
            Sa(database).ExecuteStoreCommand($"CREATE USER {login} FOR LOGIN {login}");
            foreach (var role in roles) { Sa(database).ExecuteStoreCommand($"ALTER ROLE {role} ADD MEMBER {login}"); }
            return new Cdb(Pars(database, login, "Pw-" + login));
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// Tests in this collection share one server, so each must use database names no other test
    /// uses.
    /// </summary>
    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }
}
