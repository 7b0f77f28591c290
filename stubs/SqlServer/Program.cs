// Stand-in for SQL Server, which can't be had here. It listens on 127.0.0.1:1433, where SqlClient goes for
// "Data Source=.", and speaks only the part of TDS 7.4 that SqlClient uses for the page's methods: PRELOGIN
// (no encryption), LOGIN7 (any login is taken), SQL batches and RPC calls to sp_executesql with nvarchar
// parameters. It hands the SQL, unchanged, to an in-memory SQLite database built at start from the schema file.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

var db = new SqliteConnection("Data Source=:memory:");
db.Open();
using (var create = db.CreateCommand())
{
    // SQLite has no IDENTITY; an INTEGER PRIMARY KEY numbers new rows the same way.
    create.CommandText = Regex.Replace(File.ReadAllText(args[0]),
        @"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER", RegexOptions.IgnoreCase);
    create.ExecuteNonQuery();
}
// SQL_Latin1_General_CP1_CI_AS; SqlClient writes the server's collation into every nvarchar parameter.
byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
Console.WriteLine("SQL Server stand-in on 127.0.0.1:1433");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() =>
    {
        using (client)
            try { Serve(client.GetStream()); }
            catch (IOException) { }
    });
}

void Serve(Stream stream)
{
    var header = new byte[8];
    while (true)
    {
        // A message is one or more packets; the last has the end-of-message bit in its status.
        var message = new MemoryStream();
        do
        {
            stream.ReadExactly(header);
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(body);
            message.Write(body);
        } while ((header[1] & 1) == 0);
        var reply = Reply(header[0], message.ToArray());
        for (int offset = 0, packet = 1; offset < reply.Length; packet++)
        {
            int size = Math.Min(4088, reply.Length - offset);
            stream.Write([0x04, (byte)(offset + size == reply.Length ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, (byte)packet, 0]);
            stream.Write(reply, offset, size);
            offset += size;
        }
    }
}

byte[] Reply(byte type, byte[] message)
{
    var w = new BinaryWriter(new MemoryStream());
    var r = new BinaryReader(new MemoryStream(message));
    try
    {
        switch (type)
        {
            case 0x12: // PRELOGIN: VERSION (16.0) and ENCRYPTION (NOT_SUP), then the terminator
                w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 0x02 });
                break;
            case 0x10: // LOGIN7: the database's name stands at the offset and length read at 68
                r.BaseStream.Position = 68;
                var database = Encoding.Unicode.GetString(message, r.ReadUInt16(), r.ReadUInt16() * 2);
                var server = "SqlServer stand-in";
                w.Write((byte)0xAD); w.Write((ushort)(10 + 2 * server.Length));
                w.Write(new byte[] { 1, 0x74, 0, 0, 4 }); Name(w, server); w.Write(new byte[] { 16, 0, 0, 0 });
                w.Write((byte)0xE3); w.Write((ushort)(3 + 2 * database.Length)); w.Write((byte)1); Name(w, database); Name(w, "");
                w.Write((byte)0xE3); w.Write((ushort)8); w.Write((byte)7); w.Write((byte)5); w.Write(collation); w.Write((byte)0);
                Done(w, 0, 0);
                break;
            case 0x01: // SQL batch: ALL_HEADERS, then the text
                Execute(w, Encoding.Unicode.GetString(message, BitConverter.ToInt32(message), message.Length - BitConverter.ToInt32(message)), []);
                break;
            case 0x03: // RPC: ALL_HEADERS, the procedure (sp_executesql), its flags, then @stmt, @params and the values
                r.BaseStream.Position = BitConverter.ToInt32(message);
                var procedure = r.ReadUInt16();
                if (procedure != 0xFFFF) r.ReadBytes(2 * procedure); else r.ReadUInt16();
                r.ReadUInt16();
                var values = new List<(string Name, object Value)>();
                while (r.BaseStream.Position < message.Length)
                {
                    var name = Encoding.Unicode.GetString(r.ReadBytes(2 * r.ReadByte()));
                    r.ReadByte();
                    if (r.ReadByte() != 0xE7) throw new NotSupportedException("Only nvarchar parameters are taken.");
                    var max = r.ReadUInt16();
                    r.ReadBytes(5);
                    values.Add((name, Text(r, max == 0xFFFF)));
                }
                Execute(w, (string)values[0].Value, values.Skip(2));
                break;
            default:
                throw new NotSupportedException($"TDS packet type {type} is not taken.");
        }
    }
    catch (Exception e) when (e is not IOException)
    {
        // An ERROR token (class 16) and DONE with its error flag, so that SqlClient throws SqlException.
        w = new BinaryWriter(new MemoryStream());
        w.Write((byte)0xAA); w.Write((ushort)(14 + 2 * e.Message.Length));
        w.Write(50000); w.Write((byte)1); w.Write((byte)16);
        w.Write((ushort)e.Message.Length); w.Write(Encoding.Unicode.GetBytes(e.Message));
        Name(w, ""); Name(w, ""); w.Write(1);
        Done(w, 0x02, 0);
    }
    return ((MemoryStream)w.BaseStream).ToArray();
}

void Execute(BinaryWriter w, string sql, IEnumerable<(string Name, object Value)> values)
{
    lock (db)
    {
        using var command = db.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in values) command.Parameters.AddWithValue(name, value);
        using var reader = command.ExecuteReader();
        if (reader.FieldCount == 0)
        {
            Done(w, 0x10, reader.RecordsAffected);
            return;
        }
        // Integer columns go as int (INTN), the rest as nvarchar(max), whose values are sent in chunks.
        var integer = Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetDataTypeName(i).Contains("INT", StringComparison.OrdinalIgnoreCase)).ToArray();
        w.Write((byte)0x81); w.Write((ushort)reader.FieldCount);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            w.Write(0); w.Write((ushort)1);
            if (integer[i]) w.Write(new byte[] { 0x26, 4 });
            else { w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(collation); }
            Name(w, reader.GetName(i));
        }
        int rows = 0;
        for (; reader.Read(); rows++)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (integer[i] && reader.IsDBNull(i)) w.Write((byte)0);
                else if (integer[i]) { w.Write((byte)4); w.Write(Convert.ToInt32(reader.GetValue(i))); }
                else if (reader.IsDBNull(i)) w.Write(ulong.MaxValue);
                else
                {
                    var bytes = Encoding.Unicode.GetBytes(reader.GetString(i));
                    w.Write((ulong)bytes.Length);
                    if (bytes.Length > 0) { w.Write(bytes.Length); w.Write(bytes); }
                    w.Write(0);
                }
            }
        }
        Done(w, 0x10, rows);
    }
}

// An nvarchar value: a length (0xFFFF for NULL), or for nvarchar(max) a total length (all ones for NULL) and chunks.
object Text(BinaryReader r, bool chunked)
{
    if (!chunked)
    {
        var length = r.ReadUInt16();
        return length == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(length));
    }
    if (r.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
    var text = new MemoryStream();
    for (var chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32()) text.Write(r.ReadBytes((int)chunk));
    return Encoding.Unicode.GetString(text.ToArray());
}

void Name(BinaryWriter w, string name)
{
    w.Write((byte)name.Length);
    w.Write(Encoding.Unicode.GetBytes(name));
}

void Done(BinaryWriter w, ushort status, long rows)
{
    w.Write((byte)0xFD); w.Write(status); w.Write((ushort)0); w.Write(rows);
}
