// SQL Server stand-in (not SQL Server): runs the statements and procedures this project sends, answered
// from ServerState and the input. It knows only the statement shapes listed in Statements(); any other
// statement answers a SQL error, as an unknown one would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
  public class SqlError : Exception
  {
    public int Number { get; }
    public byte Class { get; }

    public SqlError(int number, string message, byte @class = 16) : base(message)
    {
      Number = number;
      Class = @class;
    }
  }

  public class Session
  {
    public int Spid;
    public Login Login;
    public Database Database;
    public Database LoginDatabase;
    public long TranId;
  }

  public class Column
  {
    public string Name;
    public byte[] TypeInfo;

    public static readonly byte[] Int = { 0x26, 4 };
    public static readonly byte[] SmallInt = { 0x26, 2 };
    public static readonly byte[] Real = { 0x6D, 4 };
    public static readonly byte[] NVarChar = { 0xE7, 0x00, 0x02, 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public Column(string name, byte[] typeInfo)
    {
      Name = name;
      TypeInfo = typeInfo;
    }
  }

  public class ResultSet
  {
    public List<Column> Columns = new List<Column>();
    public List<object[]> Rows = new List<object[]>();

    public static ResultSet Of(string name, byte[] type, params object[] values)
    {
      var set = new ResultSet();
      set.Columns.Add(new Column(name, type));
      foreach (var value in values) { set.Rows.Add(new[] { value }); }
      return set;
    }
  }

  public class StatementResult
  {
    public ResultSet Set;
    public long RowCount = -1;
    public int ReturnStatus;
  }

  public class Engine
  {
    const string V = @"(@\w+|N?'(?:[^']|'')*'|-?\d+(?:\.\d+)?|null)";
    const string N = @"\[?(\w+)\]?";
    const string Q = @"(?:\[?(\w+)\]?\.)?\[?(\w+)\]?";

    readonly ServerState state;
    readonly List<(Regex, Func<Session, Match, Dictionary<string, object>, StatementResult>)> statements;

    public Engine(ServerState state)
    {
      this.state = state;
      statements = Statements().Select(s => (new Regex("^" + s.Item1.Replace("{V}", V).Replace("{N}", N).Replace("{Q}", Q) + "$",
                                                        RegexOptions.IgnoreCase | RegexOptions.Singleline), s.Item2)).ToList();
    }

    IEnumerable<(string, Func<Session, Match, Dictionary<string, object>, StatementResult>)> Statements()
    {
      yield return (@"create login {N} with password ?= ?{V}(?:,.*)?", (s, m, vars) =>
      {
        if (state.Logins.ContainsKey(m.Groups[1].Value)) { throw new SqlError(15025, $"The server principal '{m.Groups[1].Value}' already exists."); }
        state.Logins[m.Groups[1].Value] = new Login { Name = m.Groups[1].Value, Password = (string)Value(m.Groups[2].Value, vars) };
        return new StatementResult();
      });
      yield return (@"create database {N}", (s, m, vars) =>
      {
        if (s.TranId != 0) { throw new SqlError(226, "CREATE DATABASE statement not allowed within multi-statement transaction."); }
        if (state.Databases.ContainsKey(m.Groups[1].Value)) { throw new SqlError(1801, $"Database '{m.Groups[1].Value}' already exists. Choose a different database name."); }
        state.Databases[m.Groups[1].Value] = new Database(m.Groups[1].Value);
        return new StatementResult();
      });
      yield return (@"create user {N} for login {N}", (s, m, vars) =>
      {
        // Unlike SQL Server, this stub does not refuse a login that already has a user under
        // another name in the current database, where SQL Server answers error 15063.
        if (!state.Logins.ContainsKey(m.Groups[2].Value)) { throw new SqlError(15007, $"'{m.Groups[2].Value}' is not a valid login or you do not have permission."); }
        if (s.Database.Users.ContainsKey(m.Groups[1].Value)) { throw new SqlError(15023, $"User, group, or role '{m.Groups[1].Value}' already exists in the current database."); }
        s.Database.Users[m.Groups[1].Value] = m.Groups[2].Value;
        return new StatementResult();
      });
      yield return (@"alter role {N} add member {N}", (s, m, vars) =>
      {
        if (!s.Database.RoleMembers.TryGetValue(m.Groups[1].Value, out var members) || !s.Database.Users.ContainsKey(m.Groups[2].Value))
        {
          throw new SqlError(15151, $"Cannot add the principal '{m.Groups[2].Value}', because it does not exist or you do not have permission.");
        }
        members.Add(m.Groups[2].Value);
        return new StatementResult();
      });
      yield return (@"create (table|procedure|proc|view|function) {Q}(.*)", (s, m, vars) =>
      {
        // Schemas are not checked and table columns are not recorded, so unlike SQL Server a
        // missing schema is accepted and INSERT takes any column names without error 207.
        string key = Key(m.Groups[2].Value, m.Groups[3].Value);
        if (s.Database.Objects.ContainsKey(key)) { throw new SqlError(2714, $"There is already an object named '{m.Groups[3].Value}' in the database."); }
        string type = m.Groups[1].Value.ToUpperInvariant() == "PROC" ? "PROCEDURE" : m.Groups[1].Value.ToUpperInvariant();
        s.Database.Objects[key] = type;
        if (type == "TABLE") { s.Database.Rows[key] = new List<Dictionary<string, object>>(); }
        if (type == "PROCEDURE")
        {
          string header = Regex.Split(m.Groups[4].Value, @"\bas\b", RegexOptions.IgnoreCase)[0];
          s.Database.ProcParameters[key] = Regex.Matches(header, @"@(\w+)").Select(p => p.Groups[1].Value).ToList();
        }
        return new StatementResult();
      });
      yield return (@"insert into {Q} ?\(([^)]*)\) ?values ?\((.*)\)", (s, m, vars) =>
      {
        var rows = Table(s, m.Groups[1].Value, m.Groups[2].Value);
        var names = m.Groups[3].Value.Split(',').Select(c => c.Trim(' ', '[', ']')).ToList();
        var values = Values(m.Groups[4].Value, vars);
        // Fewer column names than values also gets error 109 here, where SQL Server answers error
        // 110 with its own message.
        if (names.Count != values.Count) { throw new SqlError(109, "There are more columns in the INSERT statement than values specified in the VALUES clause."); }
        rows.Add(names.Zip(values).ToDictionary(p => p.First, p => p.Second, StringComparer.OrdinalIgnoreCase));
        return new StatementResult { RowCount = 1 };
      });
      yield return (@"select @@spid(?: as \w+)?", (s, m, vars) =>
        new StatementResult { Set = ResultSet.Of("SPID", Column.SmallInt, s.Spid) });
      yield return (@"select cast\(serverproperty\('engineedition'\) as int\)", (s, m, vars) =>
        new StatementResult { Set = ResultSet.Of("", Column.Int, state.EngineEdition) });
      yield return (@"select case when name in \('master', ?'tempdb', ?'model', ?'msdb'\) then 1 else case when has_dbaccess\({V}\) ?= ?1 then 2 else 0 end end from sys\.databases where name ?= ?{V}", (s, m, vars) =>
      {
        string name = (string)Value(m.Groups[2].Value, vars);
        var found = state.Databases.Values.Where(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
        return new StatementResult
        {
          Set = ResultSet.Of("", Column.Int, found.Select(d => (object)(d.IsSystem ? 1 : HasDbAccess(s, (string)Value(m.Groups[1].Value, vars)) == 1 ? 2 : 0)).ToArray())
        };
      });
      yield return (@"select (?:case when .+? then -?\d+ else -?\d+ end as \w+(?:, ?|$))+", (s, m, vars) =>
      {
        var set = new ResultSet();
        var row = new List<object>();
        foreach (Match c in Regex.Matches(m.Value, @"case when (.+?) then (-?\d+) else (-?\d+) end as (\w+)", RegexOptions.IgnoreCase))
        {
          set.Columns.Add(new Column(c.Groups[4].Value, Column.Int));
          row.Add(int.Parse(new Condition(this, s, vars, c.Groups[1].Value).Evaluate() ? c.Groups[2].Value : c.Groups[3].Value));
        }
        set.Rows.Add(row.ToArray());
        return new StatementResult { Set = set };
      });
      yield return (@"select sum\(cnt\) from \( ?select count\(\*\) as cnt from information_schema\.tables union select count\(\*\) from information_schema\.routines ?\) ?\w*", (s, m, vars) =>
      {
        // UNION keeps distinct counts only
        var counts = new[] { SchemaRows(s, "tables").Count(), SchemaRows(s, "routines").Count() }.Distinct();
        return new StatementResult { Set = ResultSet.Of("", Column.Int, counts.Sum()) };
      });
      yield return (@"select count\(\*\) from information_schema\.routines where (.+)", (s, m, vars) =>
      {
        var rows = SchemaRows(s, "routines");
        foreach (var c in Regex.Split(m.Groups[1].Value, " and ", RegexOptions.IgnoreCase).Select(c => Regex.Match(c, @"^(\w+) ?= ?" + V + "$", RegexOptions.IgnoreCase)))
        {
          if (!c.Success) { throw new SqlError(102, $"Incorrect syntax near '{m.Groups[1].Value}'.", 15); }
          var value = Value(c.Groups[2].Value, vars) as string;
          rows = rows.Where(r => r.TryGetValue(c.Groups[1].Value.ToUpperInvariant(), out var v) && string.Equals(v, value, StringComparison.OrdinalIgnoreCase)).ToList();
        }
        return new StatementResult { Set = ResultSet.Of("", Column.Int, rows.Count()) };
      });
      yield return (@"select major, ?minor from {Q} where version_order ?= ?\( ?select max\(version_order\) from {Q} ?\)", (s, m, vars) =>
      {
        var rows = Table(s, m.Groups[1].Value, m.Groups[2].Value);
        var set = new ResultSet { Columns = { new Column("major", Column.Int), new Column("minor", Column.Int) } };
        // Only one row comes back when several share the highest version_order, whereas SQL
        // Server's WHERE returns every tied row.
        var last = rows.OrderBy(r => Convert.ToInt64(r["version_order"])).LastOrDefault();
        if (last != null) { set.Rows.Add(new object[] { last["major"], last["minor"] }); }
        return new StatementResult { Set = set };
      });
      yield return (@"select isnull\(is_rolemember\({V}, ?{V}\), ?0\)", (s, m, vars) =>
      {
        string user = (string)Value(m.Groups[2].Value, vars);
        bool member = s.Database.Users.ContainsKey(user ?? "") && s.Database.RoleMembers.TryGetValue((string)Value(m.Groups[1].Value, vars) ?? "", out var members) && members.Contains(user);
        return new StatementResult { Set = ResultSet.Of("", Column.Int, member ? 1 : 0) };
      });
      yield return (@"select name from sys\.databases(?: order by name)?", (s, m, vars) =>
        new StatementResult { Set = ResultSet.Of("name", Column.NVarChar, state.Databases.Keys.OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray()) });
      yield return (@"backup database (?:" + V + "|" + N + @") to disk ?= ?{V} with format", (s, m, vars) =>
      {
        if (s.TranId != 0) { throw new SqlError(3021, "Cannot perform a backup or restore operation within a transaction."); }
        string name = m.Groups[1].Success ? (string)Value(m.Groups[1].Value, vars) : m.Groups[2].Value;
        // Unlike SQL Server, a backup of tempdb is not refused here, and the file written is the
        // database serialized as JSON rather than a backup set.
        if (name == null || !state.Databases.TryGetValue(name, out var db)) { throw new SqlError(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly."); }
        state.RunningBackups[s.Spid] = 0;
        try
        {
          File.WriteAllText((string)Value(m.Groups[3].Value, vars), JsonSerializer.Serialize(db, new JsonSerializerOptions { WriteIndented = true }));
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
        {
          throw new SqlError(3201, $"Cannot open backup device '{Value(m.Groups[3].Value, vars)}'. {e.Message}");
        }
        finally
        {
          state.RunningBackups.Remove(s.Spid);
        }
        return new StatementResult();
      });
      yield return (@"select percent_complete from sys\.dm_exec_requests r cross apply sys\.dm_exec_sql_text\(r\.sql_handle\) a where r\.command in \('backup database', ?'restore database'\) and session_id ?= ?(\d+)", (s, m, vars) =>
      {
        int spid = int.Parse(m.Groups[1].Value);
        return new StatementResult { Set = ResultSet.Of("percent_complete", Column.Real, state.RunningBackups.Where(b => b.Key == spid).Select(b => (object)b.Value).ToArray()) };
      });
      yield return (@"exec(?:ute)? (?:(@\w+) ?= ?)?{Q}(?: (.*))?", (s, m, vars) =>
      {
        string key = Key(m.Groups[2].Value, m.Groups[3].Value);
        // Arguments are taken by position only: a named one such as @a = 1 fails the item pattern
        // with error 102, whereas SQL Server accepts named arguments.
        var args = List(m.Groups[4].Value, V + @"( output| out)?");
        var declared = Procedure(s, key);
        // Leaving out declared parameters raises nothing here, while SQL Server answers error 201
        // for one that has no default; the procedure then just finds no entry for those names in
        // procArgs.
        if (args.Count > declared.Count) { throw new SqlError(8144, $"Procedure or function {m.Groups[3].Value} has too many arguments specified."); }
        var procArgs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < args.Count; i++) { procArgs[declared[i]] = Value(args[i].Groups[1].Value, vars); }
        var result = RunProcedure(s, key, procArgs);
        for (int i = 0; i < args.Count; i++)
        {
          if (args[i].Groups[2].Success && args[i].Groups[1].Value.StartsWith("@")) { vars[args[i].Groups[1].Value.Substring(1)] = procArgs[declared[i]]; }
        }
        if (m.Groups[1].Success) { Value(m.Groups[1].Value, vars); vars[m.Groups[1].Value.Substring(1)] = result.ReturnStatus; }
        return result;
      });
    }

    // runs the statements of a batch in order, handing each result on as it is done
    public void ExecuteBatch(Session s, string sql, Dictionary<string, object> vars, Action<StatementResult> done)
    {
      string text = Regex.Replace(Regex.Replace(sql, @"--[^\n]*", ""), @"\s+", " ").Trim();
      var parts = Regex.IsMatch(text, @"^create (procedure|proc|view|function|trigger) ", RegexOptions.IgnoreCase)
                  ? new List<string> { text }
                  : Regex.Split(text, @";(?=(?:[^']*'[^']*')*[^']*$)").ToList();
      lock (state)
      {
        foreach (var part in parts.Select(p => p.Trim()).Where(p => p.Length > 0))
        {
          var statement = statements.Select(st => (st.Item1.Match(part), st.Item2)).FirstOrDefault(st => st.Item1.Success);
          if (statement.Item2 == null)
          {
            throw new SqlError(102, $"Incorrect syntax near '{part}': the SQL Server stand-in does not know this statement.", 15);
          }
          done(statement.Item2(s, statement.Item1, vars));
        }
      }
    }

    public StatementResult ExecuteProcedure(Session s, string name, Dictionary<string, object> args)
    {
      var m = Regex.Match(name, "^" + Q + "$");
      lock (state)
      {
        string key = Key(m.Groups[1].Value, m.Groups[2].Value);
        Procedure(s, key);
        return RunProcedure(s, key, args);
      }
    }

    List<string> Procedure(Session s, string key)
    {
      if (!s.Database.ProcParameters.TryGetValue(key, out var declared))
      {
        throw new SqlError(2812, $"Could not find stored procedure '{key}'.");
      }
      return declared;
    }

    // the behaviour of the project's procedures, each plainly
    StatementResult RunProcedure(Session s, string key, Dictionary<string, object> p)
    {
      var db = s.Database;
      string name = key.Substring(key.IndexOf('.') + 1).ToLowerInvariant();
      if (key.StartsWith("dldb_writer.", StringComparison.OrdinalIgnoreCase))
      {
        db.Calls.Add(new ProcCall { Procedure = key, Parameters = new Dictionary<string, object>(p, StringComparer.OrdinalIgnoreCase) });
      }
      int Int(string param) => p.TryGetValue(param, out var v) && v != null ? Convert.ToInt32(v) : 0;
      Match m;

      if (name == "procverifyallobjects")
      {
        db.Rows.TryGetValue("dbo.keyVersion", out var rows);
        var last = rows?.OrderBy(r => Convert.ToInt64(r["version_order"])).LastOrDefault();
        p["all_exists"] = rows != null;
        p["keys_ok"] = last != null;
        p["version_check_result"] = last == null ? 0
          : Math.Sign(Int("version_major") != Convert.ToInt32(last["major"]) ? Int("version_major") - Convert.ToInt32(last["major"]) : Int("version_minor") - Convert.ToInt32(last["minor"]));
        return new StatementResult { ReturnStatus = 0 };
      }
      if (name == "procinsertsource")
      {
        p["id_source"] = ++db.LastId;
        db.Sources.Add(db.LastId);
        return new StatementResult();
      }
      if (name.EndsWith("batch"))
      {
        int rows = Int("rows_cnt");
        bool known = db.Sources.Contains(Int("id_source"));
        var set = new ResultSet { Columns = { new Column("inserted", Column.Int), new Column("ignored", Column.Int) } };
        set.Rows.Add(new object[] { known ? rows : 0, known ? 0 : rows });
        return new StatementResult { Set = set };
      }
      if ((m = Regex.Match(name, "^procinsert(mul|ulogger|logger)$")).Success)
      {
        db.Loggers.Add(m.Groups[1].Value + ":" + Int("serial_number"));
        return new StatementResult();
      }
      if ((m = Regex.Match(name, "^procinsert(mul|ulogger|logger)channel$")).Success)
      {
        string logger = m.Groups[1].Value + ":" + Int("serial_number");
        p["id_virtual_channel"] = p["id_data_type"] = 0;
        if (!db.Loggers.Contains(logger)) { return new StatementResult { ReturnStatus = 1 }; }
        if (!db.Channels.TryGetValue(logger + ":" + Int("phys_chan_number"), out var ids))
        {
          db.Channels[logger + ":" + Int("phys_chan_number")] = ids = new[] { ++db.LastId, ++db.LastId };
        }
        p["id_virtual_channel"] = ids[0];
        p["id_data_type"] = ids[1];
        return new StatementResult();
      }
      if (Regex.IsMatch(name, "^procinsert(mul|ulogger|logger)(dataanalog|databinary|alarm)$"))
      {
        return new StatementResult { ReturnStatus = db.Channels.Values.Any(ids => ids[0] == Int("id_virtual_channel")) ? 0 : 1 };
      }
      if (name == "procinsertonlinemuldatatotmp" || name == "procinsertdatalinkmul")
      {
        return new StatementResult();
      }
      throw new SqlError(2812, $"The SQL Server stand-in has no behaviour for stored procedure '{key}'.");
    }

    static string Key(string schema, string name)
    {
      // Unqualified names always fall to dbo here, whereas SQL Server first tries the user's
      // default schema.
      return (string.IsNullOrEmpty(schema) ? "dbo" : schema) + "." + name;
    }

    static List<Dictionary<string, object>> Table(Session s, string schema, string name)
    {
      if (!s.Database.Rows.TryGetValue(Key(schema, name), out var rows)) { throw new SqlError(208, $"Invalid object name '{name}'."); }
      return rows;
    }

    static IEnumerable<Dictionary<string, string>> SchemaRows(Session s, string view)
    {
      return s.Database.Objects
        .Where(o => view == "routines" ? o.Value == "PROCEDURE" || o.Value == "FUNCTION" : o.Value == "TABLE" || o.Value == "VIEW")
        .Select(o => new Dictionary<string, string>
        {
          ["ROUTINE_TYPE"] = o.Value, ["ROUTINE_SCHEMA"] = o.Key.Split('.')[0], ["ROUTINE_NAME"] = o.Key.Split('.')[1]
        });
    }

    static List<object> Values(string list, Dictionary<string, object> vars)
    {
      return List(list, V).Select(v => Value(v.Groups[1].Value, vars)).ToList();
    }

    // the items of a comma-separated list, each matching the pattern
    static List<Match> List(string list, string pattern)
    {
      if (list.Trim().Length == 0) { return new List<Match>(); }
      return Regex.Split(list, @",(?=(?:[^']*'[^']*')*[^']*$)").Select(item =>
      {
        var m = Regex.Match(item.Trim(), "^" + pattern + "$", RegexOptions.IgnoreCase);
        return m.Success ? m : throw new SqlError(102, $"Incorrect syntax near '{item.Trim()}'.", 15);
      }).ToList();
    }

    static object Value(string token, Dictionary<string, object> vars)
    {
      if (token.StartsWith("@"))
      {
        if (!vars.TryGetValue(token.Substring(1), out var v)) { throw new SqlError(137, $"Must declare the scalar variable \"{token}\".", 15); }
        return v;
      }
      if (token.EndsWith("'")) { return token.Substring(token.IndexOf('\'') + 1, token.Length - token.IndexOf('\'') - 2).Replace("''", "'"); }
      if (token.Equals("null", StringComparison.OrdinalIgnoreCase)) { return null; }
      return token.Contains('.') ? double.Parse(token, CultureInfo.InvariantCulture) : (object)int.Parse(token, CultureInfo.InvariantCulture);
    }

    int? HasDbAccess(Session s, string database)
    {
      if (database == null || !state.Databases.TryGetValue(database, out var db)) { return null; }
      return db.CanOpen(s.Login) ? 1 : 0;
    }

    // a WHEN condition: comparisons of role functions and values, AND, OR, parentheses
    class Condition
    {
      readonly Engine engine;
      readonly Session s;
      readonly Dictionary<string, object> vars;
      readonly List<string> tokens;
      int pos;

      public Condition(Engine engine, Session s, Dictionary<string, object> vars, string text)
      {
        this.engine = engine;
        this.s = s;
        this.vars = vars;
        tokens = Regex.Matches(text, @"N?'(?:[^']|'')*'|@?\w+|\S").Select(t => t.Value).ToList();
      }

      public bool Evaluate()
      {
        bool result = Or();
        if (pos != tokens.Count) { throw new SqlError(102, $"Incorrect syntax near '{tokens[pos]}'.", 15); }
        return result;
      }

      string Next() => pos < tokens.Count ? tokens[pos++] : throw new SqlError(102, "Incorrect syntax near the end of the condition.", 15);
      bool Is(string word) => pos < tokens.Count && tokens[pos].Equals(word, StringComparison.OrdinalIgnoreCase) && ++pos > 0;

      bool Or()
      {
        bool result = And();
        while (Is("or")) { result = And() | result; }
        return result;
      }

      bool And()
      {
        bool result = Atom();
        while (Is("and")) { result = Atom() & result; }
        return result;
      }

      bool Atom()
      {
        if (Is("("))
        {
          bool inner = Or();
          if (!Is(")")) { throw new SqlError(102, "Incorrect syntax: ')' expected.", 15); }
          return inner;
        }
        object left = Operand();
        if (!Is("=")) { throw new SqlError(102, "Incorrect syntax: '=' expected.", 15); }
        object right = Operand();
        return left != null && right != null && Convert.ToString(left, CultureInfo.InvariantCulture) == Convert.ToString(right, CultureInfo.InvariantCulture);
      }

      object Operand()
      {
        string token = Next();
        if (!Is("(")) { return Value(token, vars); }
        object arg = Value(Next(), vars);
        if (!Is(")")) { throw new SqlError(102, "Incorrect syntax: ')' expected.", 15); }
        string role = arg as string;
        switch (token.ToLowerInvariant())
        {
          // Only the sysadmin role is known: any other role gives 0, where SQL Server reports the
          // real membership, or NULL for a name that is not a server role.
          case "is_srvrolemember": return string.Equals(role, "sysadmin", StringComparison.OrdinalIgnoreCase) && s.Login.IsSysAdmin ? 1 : 0;
          case "has_dbaccess": return engine.HasDbAccess(s, role);
          case "is_member":
            if (role == null || !s.Database.RoleMembers.TryGetValue(role, out var members)) { return null; }
            if (s.Login.IsSysAdmin && role.Equals("db_owner", StringComparison.OrdinalIgnoreCase)) { return 1; }
            return members.Contains(s.Database.UserOf(s.Login) ?? "") ? 1 : 0;
          default: throw new SqlError(195, $"'{token}' is not a recognized built-in function name.", 15);
        }
      }
    }
  }
}
