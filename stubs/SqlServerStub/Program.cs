// Stand-in for the SQL Server that the notifier reads (a SQL Server cannot be had here). A small
// TDS server on 127.0.0.1: it answers the client's pre-login (encryption not supported) and
// accepts its login, then serves the two stored procedures of notifier/Notifications.sql from its
// own data, read at start from a JSON file, by the same rules as that script. Any other request
// gets a TDS error.
//   dotnet SqlServerStub.dll <port> <data file>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

/// <summary>
/// Serves the notifier's two stored procedures over TDS on the loopback address: Main loads the
/// JSON data into the shared static field once, then gives each accepted connection its own thread.
/// Serve reads one whole message at a time, answers it according to its type with a Tokens reply,
/// and writes that reply back as result packets until the client closes or an IOException ends the
/// connection.
/// </summary>
record Notification(Guid NotificationId, Guid NotificationScheduleId, bool IsActive, string MessageSubject, string MessageBody, string[] Recipients);

record NotificationData(Notification[] Notifications);

static class Program
{
    const byte PreLogin = 0x12, Login7 = 0x10, Rpc = 0x03, Attention = 0x06, TabularResult = 0x04;
    /// <summary>
    /// The packet size is fixed here and reported to the client at login whatever size the client
    /// asked for, unlike SQL Server, which honours the client's requested size within its limits.
    /// </summary>
    const int PacketSize = 4096;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static NotificationData data;

    static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        data = JsonSerializer.Deserialize<NotificationData>(File.ReadAllText(args[1]));
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0} with {1} notifications", port, data.Notifications.Length);
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)).Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            try
            {
                byte[] message;
                for (byte type; (type = ReadMessage(stream, out message)) != 0;)
                {
                    var reply = new Tokens();
                    if (type == PreLogin)
                        reply.PreLoginAnswer();
                    else if (type == Login7)
                        reply.LoginAccepted();
                    else if (type == Rpc)
                        Call(message, reply);
                    else if (type == Attention)
                        reply.Done(0xFD, 0x0020, 0, 0);
                    else
                        reply.Error(2812, "Only the notifier's stored procedures are served here.");
                    WriteMessage(stream, reply.ToArray());
                }
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>Reads the packets of one message; gives its type, or 0 when the client closed.</summary>
    static byte ReadMessage(Stream stream, out byte[] message)
    {
        var payload = new MemoryStream();
        var header = new byte[8];
        message = null;
        do
        {
            if (!ReadFully(stream, header, 8))
                return 0;
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadFully(stream, body, body.Length))
                return 0;
            payload.Write(body);
        } while ((header[1] & 0x01) == 0);
        message = payload.ToArray();
        return header[0];
    }

    static bool ReadFully(Stream stream, byte[] buffer, int count)
    {
        for (int read = 0, n; read < count; read += n)
            if ((n = stream.Read(buffer, read, count - read)) == 0)
                return false;
        return true;
    }

    static void WriteMessage(Stream stream, byte[] message)
    {
        byte packetId = 1;
        for (int offset = 0; offset < message.Length || offset == 0; offset += PacketSize - 8)
        {
            int length = Math.Min(PacketSize - 8, message.Length - offset);
            bool last = offset + length >= message.Length;
            stream.Write(new byte[] { TabularResult, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 });
            stream.Write(message, offset, length);
            if (last)
                break;
        }
    }

    /// <summary>An RPC request: the procedure's name and its NVARCHAR parameters.</summary>
    static void Call(byte[] message, Tokens reply)
    {
        var reader = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
        reader.ReadBytes(reader.ReadInt32() - 4);
        ushort nameLength = reader.ReadUInt16();
        if (nameLength == 0xFFFF)
        {
            reply.Error(2812, "Only the notifier's stored procedures are served here.");
            return;
        }
        string procedure = Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
        reader.ReadUInt16();
        var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        while (reader.BaseStream.Position < reader.BaseStream.Length)
        {
            string name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
            reader.ReadByte();
            byte type = reader.ReadByte();
            ushort maxLength = reader.ReadUInt16();
            if (type != 0xE7 || maxLength == 0xFFFF)
            {
                reply.Error(206, "Parameter " + name + " is not an NVARCHAR(4000) value, the only kind served here.");
                return;
            }
            reader.ReadBytes(5);
            ushort length = reader.ReadUInt16();
            parameters[name] = length == 0xFFFF ? null : Encoding.Unicode.GetString(reader.ReadBytes(length));
        }
        Console.WriteLine("EXEC {0} {1}", procedure, string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));

        if (procedure.Equals("USP_GETACTIVENOTIFICATIONLIST", StringComparison.OrdinalIgnoreCase))
        {
            reply.Result(new[] { "NOTIFICATIONID", "NOTIFICATIONSCHEDULEID" }, new[] { true, true },
                data.Notifications.Where(n => n.IsActive)
                    .Select(n => new object[] { n.NotificationId, n.NotificationScheduleId }));
        }
        else if (procedure.Equals("USP_NOTIFICATIONRECIPIENTS", StringComparison.OrdinalIgnoreCase))
        {
            var ids = new List<Guid>();
            foreach (string name in new[] { "@NOTIFICATIONID", "@NOTIFICATIONSCHEDULEID" })
            {
                Guid id = Guid.Empty;
                if (!parameters.ContainsKey(name))
                {
                    reply.Error(201, "Procedure or function '" + procedure + "' expects parameter '" + name + "', which was not supplied.");
                    return;
                }
                if (parameters[name] != null && !Guid.TryParse(parameters[name], out id))
                {
                    reply.Error(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
                    return;
                }
                ids.Add(id);
            }
            reply.Result(new[] { "EMAILADDRESS", "MESSAGE_SUBJECT", "MESSAGE_BODY" }, new[] { false, false, false },
                from n in data.Notifications
                where n.NotificationId == ids[0] && n.NotificationScheduleId == ids[1]
                from address in n.Recipients
                select new object[] { address, n.MessageSubject, n.MessageBody });
        }
        else
            reply.Error(2812, "Could not find stored procedure '" + procedure + "'.");
    }

    /// <summary>The tokens of one reply, little-endian as TDS writes them.</summary>
    class Tokens : BinaryWriter
    {
        public Tokens() : base(new MemoryStream(), Encoding.Unicode)
        {
        }

        public byte[] ToArray()
        {
            return ((MemoryStream)OutStream).ToArray();
        }

        void Text(string text, bool shortLength = false)
        {
            if (shortLength)
                Write((ushort)text.Length);
            else
                Write((byte)text.Length);
            Write(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>Options VERSION, ENCRYPTION (not supported), INSTOPT and MARS (off).</summary>
        public void PreLoginAnswer()
        {
            Write(new byte[] { 0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF });
            Write(new byte[] { 15, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00, 0x00 });
        }

        /// <summary>
        /// Any Login7 gets this answer without its user name or password being read, unlike SQL
        /// Server, which rejects bad credentials. The database reported is always Notifications,
        /// whatever database the login named.
        /// </summary>
        public void LoginAccepted()
        {
            EnvChange(1, "Notifications", "master");
            EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
            Write((byte)0xE3);
            Write((ushort)8);
            Write((byte)7);
            Write((byte)5);
            Write(Collation);
            Write((byte)0);

            var name = "SQL Server stand-in";
            Write((byte)0xAD);
            Write((ushort)(1 + 4 + 1 + name.Length * 2 + 4));
            Write((byte)1);
            Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            Text(name);
            Write(new byte[] { 15, 0, 0, 0 });
            Done(0xFD, 0, 0, 0);
        }

        void EnvChange(byte type, string newValue, string oldValue)
        {
            Write((byte)0xE3);
            Write((ushort)(3 + (newValue.Length + oldValue.Length) * 2));
            Write(type);
            Text(newValue);
            Text(oldValue);
        }

        public void Done(byte token, ushort status, ushort command, long rows)
        {
            Write(token);
            Write(status);
            Write(command);
            Write(rows);
        }

        /// <summary>One result set of UNIQUEIDENTIFIER and NVARCHAR(4000) columns, then the
        /// procedure's end with return status 0.</summary>
        public void Result(string[] columns, bool[] isGuid, IEnumerable<object[]> rows)
        {
            Write((byte)0x81);
            Write((ushort)columns.Length);
            for (int i = 0; i < columns.Length; i++)
            {
                Write(0u);
                Write((ushort)0x0001);
                if (isGuid[i])
                    Write(new byte[] { 0x24, 16 });
                else
                {
                    Write((byte)0xE7);
                    Write((ushort)8000);
                    Write(Collation);
                }
                Text(columns[i]);
            }
            long count = 0;
            foreach (var row in rows)
            {
                Write((byte)0xD1);
                for (int i = 0; i < columns.Length; i++)
                {
                    if (isGuid[i])
                    {
                        Write((byte)16);
                        Write(((Guid)row[i]).ToByteArray());
                    }
                    else
                    {
                        var bytes = Encoding.Unicode.GetBytes((string)row[i] ?? "");
                        Write((ushort)bytes.Length);
                        Write(bytes);
                    }
                }
                count++;
            }
            Done(0xFF, 0x0010, 0xC1, count);
            Write((byte)0x79);
            Write(0);
            Done(0xFE, 0, 0, 0);
        }

        public void Error(int number, string message)
        {
            var server = "stand-in";
            Write((byte)0xAA);
            Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            Write(number);
            Write((byte)1);
            Write((byte)16);
            Text(message, true);
            Text(server);
            Text("");
            Write(1);
            Done(0xFD, 0x0002, 0, 0);
        }
    }
}
