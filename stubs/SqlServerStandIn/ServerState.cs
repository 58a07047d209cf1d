// SQL Server stand-in (not SQL Server): the in-memory state it answers from. See Engine.cs.
using System;
using System.Collections.Generic;

namespace SqlServerStandIn
{
  public class Login
  {
    public string Name { get; set; }
    public string Password { get; set; }
    public bool IsSysAdmin { get; set; }
  }

  public class ProcCall
  {
    public string Procedure { get; set; }
    public Dictionary<string, object> Parameters { get; set; }
  }

  public class Database
  {
    public static readonly string[] Roles = { "dldb_reader", "dldb_writer", "db_owner", "db_denydatareader", "db_denydatawriter" };

    public string Name { get; set; }
    public bool IsSystem { get; set; }
    // user name -> login name
    public Dictionary<string, string> Users { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    // role name -> member user names
    public Dictionary<string, HashSet<string>> RoleMembers { get; set; } = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
    // "schema.name" -> object type (TABLE, PROCEDURE, VIEW, FUNCTION)
    public Dictionary<string, string> Objects { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    // "schema.name" of a procedure -> its parameter names, in order
    public Dictionary<string, List<string>> ProcParameters { get; set; } = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
    // "schema.name" of a table -> rows inserted
    public Dictionary<string, List<Dictionary<string, object>>> Rows { get; set; } = new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
    // what the dldb_writer procedures were sent
    public List<ProcCall> Calls { get; set; } = new List<ProcCall>();
    public HashSet<int> Sources { get; set; } = new HashSet<int>();
    public HashSet<string> Loggers { get; set; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    // "kind:serial:physical channel" -> [id_virtual_channel, id_data_type]
    public Dictionary<string, int[]> Channels { get; set; } = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase);
    public int LastId { get; set; }

    public Database(string name, bool isSystem = false)
    {
      Name = name;
      IsSystem = isSystem;
      foreach (var role in Roles) { RoleMembers[role] = new HashSet<string>(StringComparer.OrdinalIgnoreCase); }
    }

    public string UserOf(Login login)
    {
      foreach (var user in Users) { if (string.Equals(user.Value, login.Name, StringComparison.OrdinalIgnoreCase)) { return user.Key; } }
      return null;
    }

    public bool CanOpen(Login login)
    {
      return IsSystem || login.IsSysAdmin || UserOf(login) != null;
    }
  }

  public class ServerState
  {
    public Dictionary<string, Login> Logins { get; } = new Dictionary<string, Login>(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, Database> Databases { get; } = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);
    // session id -> percent complete of its running backup
    public Dictionary<int, float> RunningBackups { get; } = new Dictionary<int, float>();
    /// <summary>
    /// Fixed at 3 unless a caller sets it, while SQL Server reports the edition actually installed.
    /// </summary>
    public int EngineEdition { get; set; } = 3;

    public ServerState(string saPassword)
    {
      Logins["sa"] = new Login { Name = "sa", Password = saPassword, IsSysAdmin = true };
      foreach (var name in new[] { "master", "tempdb", "model", "msdb" }) { Databases[name] = new Database(name, true); }
    }
  }
}
