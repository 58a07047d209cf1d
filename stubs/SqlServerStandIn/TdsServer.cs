// SQL Server stand-in (not SQL Server): a TDS 7.4 listener on 127.0.0.1 speaking as much of the protocol as
// System.Data.SqlClient needs for this project: pre-login (no encryption), login, SQL batches, RPC
// (sp_executesql and procedures by name), transaction-manager requests, result sets, output parameters,
// return status, errors and the reset-connection flag. Statements are run by Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
  public sealed class TdsServer : IDisposable
  {
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

    readonly TcpListener listener;
    readonly Engine engine;
    readonly byte[] version;
    int lastSpid = 50;

    public ServerState State { get; }
    public int Port { get; }

    // serverVersion: major.minor.build, as the login acknowledgement reports it
    public TdsServer(int port, string saPassword, string serverVersion = "15.0.2000")
    {
      var parts = serverVersion.Split('.').Select(int.Parse).Concat(new[] { 0, 0 }).ToArray();
      version = new[] { (byte)parts[0], (byte)parts[1], (byte)(parts[2] >> 8), (byte)parts[2] };
      State = new ServerState(saPassword);
      engine = new Engine(State);
      listener = new TcpListener(IPAddress.Loopback, port);
      listener.Start();
      Port = ((IPEndPoint)listener.LocalEndpoint).Port;
      new Thread(Accept) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
      listener.Stop();
    }

    void Accept()
    {
      while (true)
      {
        TcpClient client;
        try { client = listener.AcceptTcpClient(); }
        catch (Exception) { return; }
        var session = new Session { Spid = Interlocked.Increment(ref lastSpid) };
        new Thread(() => Serve(client, session)) { IsBackground = true }.Start();
      }
    }

    void Serve(TcpClient client, Session session)
    {
      using (client)
      using (var stream = client.GetStream())
      {
        client.NoDelay = true;
        int packetSize = 4096;
        try
        {
          while (ReadMessage(stream, out byte type, out byte status, out byte[] payload))
          {
            var w = new TokenWriter();
            if (type == 0x12) { PreLogin(w); }
            else if (type == 0x10) { packetSize = Login(w, session, payload); }
            else if (session.Login == null) { return; }
            else
            {
              // Only the database and the transaction id are reset, while SQL Server's reset also
              // clears SET options, temporary tables and other session state.
              if ((status & 0x18) != 0) // reset connection
              {
                session.Database = session.LoginDatabase;
                session.TranId = 0;
                w.EnvChange(18, new byte[0], new byte[0]);
              }
              var r = new BinaryReader(new MemoryStream(payload), Encoding.Unicode);
              if (type != 0x06) { r.ReadBytes(r.ReadInt32() - 4); } // ALL_HEADERS
              if (type == 0x01) { Batch(w, session, Encoding.Unicode.GetString(payload, (int)r.BaseStream.Position, payload.Length - (int)r.BaseStream.Position)); }
              else if (type == 0x03) { Rpc(w, session, r); }
              else if (type == 0x0E) { Transaction(w, session, r); }
              else if (type == 0x06) { w.Done(0xFD, 0x20, 0); }
              else { return; }
            }
            Send(stream, w.ToArray(), packetSize);
            if (type == 0x10 && session.Login == null) { return; }
          }
        }
        catch (Exception e) when (!(e is IOException))
        {
          Console.Error.WriteLine($"SqlServerStandIn: connection {session.Spid} dropped: {e}");
        }
        catch (IOException) { }
      }
    }

    static bool ReadMessage(Stream stream, out byte type, out byte status, out byte[] payload)
    {
      var ms = new MemoryStream();
      type = status = 0;
      payload = null;
      for (bool first = true; ; first = false)
      {
        var header = ReadExact(stream, 8);
        if (header == null) { return false; }
        if (first) { type = header[0]; status = header[1]; }
        var body = ReadExact(stream, ((header[2] << 8) | header[3]) - 8);
        if (body == null) { return false; }
        ms.Write(body, 0, body.Length);
        if ((header[1] & 0x01) != 0) { break; }
      }
      payload = ms.ToArray();
      return true;
    }

    static byte[] ReadExact(Stream stream, int count)
    {
      var buffer = new byte[count];
      for (int read = 0, n; read < count; read += n)
      {
        if ((n = stream.Read(buffer, read, count - read)) == 0) { return null; }
      }
      return buffer;
    }

    static void Send(Stream stream, byte[] data, int packetSize)
    {
      var packets = new MemoryStream();
      int offset = 0;
      byte id = 1;
      do
      {
        int n = Math.Min(packetSize - 8, data.Length - offset);
        bool last = offset + n >= data.Length;
        // Bytes 4 and 5 of the header, which SQL Server fills with the session id, stay 0 here.
        packets.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 }, 0, 8);
        packets.Write(data, offset, n);
        offset += n;
      } while (offset < data.Length);
      stream.Write(packets.ToArray());
    }

    void PreLogin(TokenWriter w)
    {
      // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS (off), terminator
      byte[][] options = { new byte[] { version[0], version[1], version[2], version[3], 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
      int offset = options.Length * 5 + 1;
      for (int i = 0; i < options.Length; i++)
      {
        w.Write(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length });
        offset += options[i].Length;
      }
      w.Write((byte)0xFF);
      foreach (var option in options) { w.Write(option); }
    }

    int Login(TokenWriter w, Session session, byte[] p)
    {
      string Str(int at) => Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, at), BitConverter.ToUInt16(p, at + 2) * 2);
      var password = p.Skip(BitConverter.ToUInt16(p, 44)).Take(BitConverter.ToUInt16(p, 46) * 2)
                      .Select(b => (byte)((((b ^ 0xA5) & 0x0F) << 4) | ((b ^ 0xA5) >> 4))).ToArray();
      string user = Str(40), database = Str(68);
      int packetSize = BitConverter.ToInt32(p, 8);
      lock (State)
      {
        // Only SQL logins are accepted: a request for integrated security (bit 0x80 of byte 25)
        // fails with 18456 here, where SQL Server would try Windows authentication.
        if ((p[25] & 0x80) != 0 || !State.Logins.TryGetValue(user, out var login) || login.Password != Encoding.Unicode.GetString(password))
        {
          w.Fail(new SqlError(18456, $"Login failed for user '{user}'.", 14), 0xFD);
          return packetSize;
        }
        if (!State.Databases.TryGetValue(database == "" ? "master" : database, out var db) || !db.CanOpen(login))
        {
          w.Fail(new SqlError(4060, $"Cannot open database \"{database}\" requested by the login. The login failed.", 11), 0xFD);
          return packetSize;
        }
        session.Login = login;
        session.Database = session.LoginDatabase = db;
      }
      w.EnvChange(1, session.Database.Name, "master");
      w.EnvChange(7, Collation, new byte[0]);
      w.EnvChange(2, "us_english", "");
      // The packet size the client asks for is taken as it is, whereas SQL Server keeps it between
      // 512 and 32767 bytes.
      w.EnvChange(4, packetSize.ToString(), "4096");
      // TDS 7.4 is acknowledged whatever version the client sent, where SQL Server answers with
      // the lower of its own and the client's version.
      w.LoginAck(version);
      w.Done(0xFD, 0, 0);
      return packetSize;
    }

    void Batch(TokenWriter w, Session session, string sql)
    {
      try
      {
        engine.ExecuteBatch(session, sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), res => w.Result(res, 0xFD));
        w.Done(0xFD, 0, 0);
      }
      catch (Exception e)
      {
        // The first error ends the batch here, while SQL Server goes on with the next statement
        // after many statement-level errors.
        w.Fail(e as SqlError ?? new SqlError(50000, e.Message), 0xFD);
      }
    }

    void Rpc(TokenWriter w, Session session, BinaryReader r)
    {
      int nameLength = r.ReadUInt16();
      // Of the numbered system procedures only ProcID 10 is recognized; any other number becomes
      // '?', which then fails as an unknown procedure, whereas SQL Server serves the others too.
      string name = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "?") : new string(r.ReadChars(nameLength));
      r.ReadUInt16(); // option flags
      var parameters = new List<(string Name, byte Status, byte[] TypeInfo, object Value)>();
      while (r.BaseStream.Position < r.BaseStream.Length)
      {
        string paramName = new string(r.ReadChars(r.ReadByte()));
        byte status = r.ReadByte();
        byte[] typeInfo = ReadTypeInfo(r);
        parameters.Add((paramName, status, typeInfo, ReadValue(r, typeInfo)));
      }
      var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
      try
      {
        int returnStatus = 0;
        bool executeSql = name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase);
        foreach (var param in parameters.Skip(executeSql ? 2 : 0))
        {
          if ((param.Status & 0x02) != 0) // sent without a value: these parameters have no default
          {
            throw new SqlError(executeSql ? 8178 : 201, $"The query or procedure expects the parameter '{param.Name}', which was not supplied.");
          }
          values[param.Name.TrimStart('@')] = param.Value;
        }
        if (executeSql)
        {
          engine.ExecuteBatch(session, (string)parameters[0].Value, values, res => w.Result(res, 0xFF));
        }
        else
        {
          var res = engine.ExecuteProcedure(session, name, values);
          w.Result(res, 0xFF);
          returnStatus = res.ReturnStatus;
        }
        w.Write((byte)0x79);
        w.Write(returnStatus);
        for (int i = 0; i < parameters.Count; i++)
        {
          if ((parameters[i].Status & 0x01) != 0) { w.ReturnValue(i, parameters[i].Name, parameters[i].TypeInfo, values[parameters[i].Name.TrimStart('@')]); }
        }
        w.Done(0xFE, 0, 0);
      }
      catch (Exception e)
      {
        w.Fail(e as SqlError ?? new SqlError(50000, e.Message), 0xFE);
      }
    }

    void Transaction(TokenWriter w, Session session, BinaryReader r)
    {
      ushort request = r.ReadUInt16();
      if (request == 5) // begin
      {
        session.TranId = DateTime.UtcNow.Ticks;
        w.EnvChange(8, BitConverter.GetBytes(session.TranId), new byte[0]);
      }
      else if (request == 7 || request == 8) // commit, rollback
      {
        // Nothing is undone on rollback: changes made inside the transaction stay in ServerState,
        // unlike SQL Server.
        w.EnvChange((byte)(request == 7 ? 9 : 10), new byte[0], BitConverter.GetBytes(session.TranId));
        session.TranId = 0;
      }
      else
      {
        // Save points and every other transaction-manager request fail here, where SQL Server
        // carries them out.
        w.Fail(new SqlError(3971, "The SQL Server stand-in does not know this transaction request."), 0xFD);
        return;
      }
      w.Done(0xFD, 0, 0);
    }

    static byte[] ReadTypeInfo(BinaryReader r)
    {
      byte type = r.ReadByte();
      switch (type)
      {
        case 0x26: case 0x68: case 0x6D: case 0x6F: // INTN, BITN, FLTN, DATETIMN
          return new[] { type, r.ReadByte() };
        case 0xA7: case 0xE7: // VARCHAR, NVARCHAR
          return new[] { type }.Concat(r.ReadBytes(7)).ToArray();
        case 0xA5: case 0xAD: // VARBINARY, BINARY
          return new[] { type }.Concat(r.ReadBytes(2)).ToArray();
        case 0x22: // IMAGE
          return new[] { type }.Concat(r.ReadBytes(4)).ToArray();
        case 0x23: case 0x63: // TEXT, NTEXT
          return new[] { type }.Concat(r.ReadBytes(9)).ToArray();
        default:
          throw new NotSupportedException($"The SQL Server stand-in does not know TDS type 0x{type:X2}.");
      }
    }

    static object ReadValue(BinaryReader r, byte[] typeInfo)
    {
      byte[] data;
      if (typeInfo.Length == 2)
      {
        data = r.ReadBytes(r.ReadByte());
        if (data.Length == 0) { return null; }
        switch (typeInfo[0])
        {
          case 0x68: return data[0] != 0;
          case 0x6D: return data.Length == 4 ? (object)BitConverter.ToSingle(data, 0) : BitConverter.ToDouble(data, 0);
          case 0x6F: return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(data, 0)).AddMilliseconds(BitConverter.ToUInt32(data, 4) * 10 / 3.0);
          default: return data.Length == 8 ? BitConverter.ToInt64(data, 0) : data.Length == 4 ? BitConverter.ToInt32(data, 0) : data.Length == 2 ? BitConverter.ToInt16(data, 0) : (object)(int)data[0];
        }
      }
      if (typeInfo[0] == 0x22 || typeInfo[0] == 0x23 || typeInfo[0] == 0x63)
      {
        int length = r.ReadInt32();
        data = length < 0 ? null : r.ReadBytes(length);
      }
      else if (BitConverter.ToUInt16(typeInfo, 1) == 0xFFFF) // PLP
      {
        ulong total = r.ReadUInt64();
        var ms = new MemoryStream();
        for (int chunk; total != ulong.MaxValue && (chunk = r.ReadInt32()) > 0;) { ms.Write(r.ReadBytes(chunk)); }
        data = total == ulong.MaxValue ? null : ms.ToArray();
      }
      else
      {
        int length = r.ReadUInt16();
        data = length == 0xFFFF ? null : r.ReadBytes(length);
      }
      if (data == null) { return null; }
      switch (typeInfo[0])
      {
        case 0xE7: case 0x63: return Encoding.Unicode.GetString(data);
        case 0xA7: case 0x23: return Encoding.Latin1.GetString(data);
        default: return data;
      }
    }

    class TokenWriter : BinaryWriter
    {
      public TokenWriter() : base(new MemoryStream(), Encoding.Unicode) { }

      public byte[] ToArray() => ((MemoryStream)BaseStream).ToArray();

      void BVarChar(string s)
      {
        Write((byte)s.Length);
        Write(Encoding.Unicode.GetBytes(s));
      }

      public void Done(byte token, ushort status, long count)
      {
        Write(token);
        Write(status);
        Write((ushort)0);
        Write(count);
      }

      // an ERROR token and the DONE that ends the request with its error flag
      public void Fail(SqlError error, byte doneToken)
      {
        var body = new TokenWriter();
        body.Write(error.Number);
        body.Write((byte)1);
        body.Write(error.Class);
        body.Write((ushort)error.Message.Length);
        body.Write(Encoding.Unicode.GetBytes(error.Message));
        body.BVarChar("SqlServerStandIn");
        body.BVarChar("");
        body.Write(1);
        Token(0xAA, body.ToArray());
        Done(doneToken, 0x02, 0);
      }

      public void EnvChange(byte type, string newValue, string oldValue)
      {
        var body = new TokenWriter();
        body.Write(type);
        body.BVarChar(newValue);
        body.BVarChar(oldValue);
        Token(0xE3, body.ToArray());
      }

      public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
      {
        Token(0xE3, new[] { type, (byte)newValue.Length }.Concat(newValue).Concat(new[] { (byte)oldValue.Length }).Concat(oldValue).ToArray());
      }

      public void LoginAck(byte[] version)
      {
        var body = new TokenWriter();
        body.Write(new byte[] { 1, 0x74, 0x00, 0x00, 0x04 }); // SQL_TSQL, TDS 7.4
        body.BVarChar("Microsoft SQL Server");
        body.Write(version);
        Token(0xAD, body.ToArray());
      }

      void Token(byte token, byte[] body)
      {
        Write(token);
        Write((ushort)body.Length);
        Write(body);
      }

      public void Result(StatementResult res, byte doneToken)
      {
        if (res.Set == null)
        {
          Done(doneToken, (ushort)(res.RowCount >= 0 ? 0x11 : 0x01), Math.Max(res.RowCount, 0));
          return;
        }
        Write((byte)0x81);
        Write((ushort)res.Set.Columns.Count);
        foreach (var column in res.Set.Columns)
        {
          Write(0u); // user type
          Write((ushort)0x0001); // nullable
          Write(column.TypeInfo);
          BVarChar(column.Name);
        }
        foreach (var row in res.Set.Rows)
        {
          Write((byte)0xD1);
          for (int i = 0; i < row.Length; i++) { Value(res.Set.Columns[i].TypeInfo, row[i]); }
        }
        Done(doneToken, 0x11, res.Set.Rows.Count);
      }

      public void ReturnValue(int ordinal, string name, byte[] typeInfo, object value)
      {
        Write((byte)0xAC);
        Write((ushort)ordinal);
        BVarChar(name);
        Write((byte)0x01);
        Write(0u);
        Write((ushort)0x0001);
        Write(typeInfo);
        Value(typeInfo, value);
      }

      void Value(byte[] typeInfo, object value)
      {
        switch (typeInfo[0])
        {
          case 0x26:
            Write(value == null ? (byte)0 : typeInfo[1]);
            if (value != null) { Write(BitConverter.GetBytes(Convert.ToInt64(value)), 0, typeInfo[1]); }
            break;
          case 0x68:
            Write(value == null ? (byte)0 : (byte)1);
            if (value != null) { Write(Convert.ToBoolean(value)); }
            break;
          case 0x6D:
            Write(value == null ? (byte)0 : typeInfo[1]);
            if (value != null && typeInfo[1] == 4) { Write(Convert.ToSingle(value)); }
            else if (value != null) { Write(Convert.ToDouble(value)); }
            break;
          case 0xE7:
          case 0xA7:
            var bytes = value == null ? null : (typeInfo[0] == 0xE7 ? Encoding.Unicode : Encoding.Latin1).GetBytes(Convert.ToString(value));
            Write(bytes == null ? (ushort)0xFFFF : (ushort)bytes.Length);
            if (bytes != null) { Write(bytes); }
            break;
          default:
            throw new NotSupportedException($"The SQL Server stand-in cannot send TDS type 0x{typeInfo[0]:X2}.");
        }
      }
    }
  }
}
