// Stand-in for SQL Server, a database engine this machine lacks: it speaks enough of TDS 7.4 (MS-TDS) for
// the SqlClient that Mono ships to log in without encryption, send SQL batches and sp_executesql calls, and
// read rows and errors. What the statements do is computed by Engine.cs from databases kept in memory.
// Start it with: mono SqlServer.exe <settings file> (see Settings.cs).
namespace SqlServerStandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    public sealed class Server : IDisposable
    {
        const byte SqlBatch = 0x01, Rpc = 0x03, TabularResult = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        readonly Engine _engine;
        readonly int _port;
        TcpListener _listener;

        public Server(Settings settings)
        {
            _engine = new Engine(settings);
            _port = settings.Port;
        }

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: mono SqlServer.exe <settings file>");
                return 1;
            }
            var server = new Server(Settings.Read(args[0]));
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0}", server.Start());
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Listens on the loopback port of the settings and returns the port taken.</summary>
        public int Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, _port);
            _listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "SqlServer.Accept" }.Start();
            return ((IPEndPoint) _listener.LocalEndpoint).Port;
        }

        public void Dispose()
        {
            if (_listener != null) _listener.Stop();
            _engine.CloseAll();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "SqlServer.Session" }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            Session session = null;
            try
            {
                using (client)
                {
                    Stream stream = client.GetStream();
                    while (true)
                    {
                        byte type;
                        byte[] message = ReadMessage(stream, out type);
                        if (message == null) return;
                        var response = new TokenWriter();
                        switch (type)
                        {
                            case PreLogin: WritePreLoginAnswer(response); break;
                            case Login7: session = LogIn(message, client, response); break;
                            case SqlBatch: Run(session, ReadBatchText(message), null, false, response); break;
                            case Rpc: RunRpc(session, message, response); break;
                            // Answers an attention with a DONE whose 0x20 flag acknowledges it.
                            // Batches here run to completion before the next message is read, so
                            // nothing is cancelled, whereas SQL Server stops the running request.
                            case Attention: response.WriteDone(Token.Done, 0x20, 0); break;
                            default: return;
                        }
                        WriteMessage(stream, response.ToArray(), session == null ? 4096 : session.PacketSize);
                        if (type == Login7 && session == null) return;
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                if (session != null) _engine.Close(session);
            }
        }

        static byte[] ReadMessage(Stream stream, out byte type)
        {
            type = 0;
            var message = new MemoryStream();
            var header = new byte[8];
            while (true)
            {
                if (!ReadExactly(stream, header, 8)) return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                var payload = new byte[length - 8];
                if (!ReadExactly(stream, payload, payload.Length)) return null;
                message.Write(payload, 0, payload.Length);
                if ((header[1] & 0x01) != 0) return message.ToArray();
            }
        }

        static bool ReadExactly(Stream stream, byte[] buffer, int count)
        {
            for (int read = 0; read < count; )
            {
                int got = stream.Read(buffer, read, count - read);
                if (got <= 0) return false;
                read += got;
            }
            return true;
        }

        static void WriteMessage(Stream stream, byte[] data, int packetSize)
        {
            int chunk = packetSize - 8, packetId = 1;
            for (int offset = 0; offset < data.Length || offset == 0; offset += chunk, packetId++)
            {
                int length = Math.Min(chunk, data.Length - offset);
                bool last = offset + length >= data.Length;
                var packet = new byte[length + 8];
                packet[0] = TabularResult;
                packet[1] = (byte) (last ? 0x01 : 0x00);
                packet[2] = (byte) ((length + 8) >> 8);
                packet[3] = (byte) (length + 8);
                // Header bytes 4 and 5 stay zero here, where SQL Server sends the session's
                // process id.
                packet[6] = (byte) packetId;
                Buffer.BlockCopy(data, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                if (last) break;
            }
            stream.Flush();
        }

        static void WritePreLoginAnswer(TokenWriter response)
        {
            // Options: VERSION (6 bytes), ENCRYPTION (1: ENCRYPT_NOT_SUP), INSTOPT (1), THREADID (0), MARS (1).
            byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int index = 0; index < options.Length; index++)
            {
                response.WriteByte((byte) index);
                response.WriteUInt16BigEndian(offset);
                response.WriteUInt16BigEndian(options[index].Length);
                offset += options[index].Length;
            }
            response.WriteByte(0xFF);
            foreach (byte[] option in options) response.WriteBytes(option);
        }

        Session LogIn(byte[] message, TcpClient client, TokenWriter response)
        {
            string userName = ReadLoginText(message, 40, false);
            string password = ReadLoginText(message, 44, true);
            string database = ReadLoginText(message, 68, false);
            int packetSize = BitConverter.ToInt32(message, 8);
            try
            {
                Session session = _engine.Open(userName, password, database, client);
                session.PacketSize = packetSize >= 512 && packetSize <= 32767 ? packetSize : 4096;
                response.WriteEnvChange(1, session.Database, "master");
                response.WriteByte(Token.EnvChange);
                response.WriteUInt16(3 + Collation.Length);
                response.WriteByte(7);
                response.WriteByte((byte) Collation.Length);
                response.WriteBytes(Collation);
                response.WriteByte(0);
                response.WriteEnvChange(4, session.PacketSize.ToString(), "4096");
                var programName = Encoding.Unicode.GetBytes("Microsoft SQL Server");
                response.WriteByte(Token.LoginAck);
                response.WriteUInt16(1 + 4 + 1 + programName.Length + 4);
                response.WriteByte(1);
                response.WriteBytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                response.WriteByte((byte) (programName.Length / 2));
                response.WriteBytes(programName);
                response.WriteBytes(new byte[] { 15, 0, 0x07, 0xD0 });
                response.WriteDone(Token.Done, 0, 0);
                return session;
            }
            catch (SqlError error)
            {
                response.WriteError(error);
                response.WriteDone(Token.Done, 0x02, 0);
                return null;
            }
        }

        static string ReadLoginText(byte[] message, int position, bool isPassword)
        {
            int offset = BitConverter.ToUInt16(message, position), length = BitConverter.ToUInt16(message, position + 2) * 2;
            var bytes = new byte[length];
            Buffer.BlockCopy(message, offset, bytes, 0, length);
            if (isPassword)
            {
                for (int index = 0; index < length; index++)
                {
                    int value = bytes[index] ^ 0xA5;
                    bytes[index] = (byte) (((value << 4) & 0xF0) | (value >> 4));
                }
            }
            return Encoding.Unicode.GetString(bytes);
        }

        static int SkipAllHeaders(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        static string ReadBatchText(byte[] message)
        {
            int start = SkipAllHeaders(message);
            return Encoding.Unicode.GetString(message, start, message.Length - start);
        }

        void RunRpc(Session session, byte[] message, TokenWriter response)
        {
            var reader = new BinaryReader(new MemoryStream(message));
            reader.BaseStream.Position = SkipAllHeaders(message);
            int nameLength = reader.ReadUInt16();
            // Only a call by procedure id 10, sp_executesql, is run here; SQL Server also runs
            // stored procedures called by name or by other ids.
            if (nameLength != 0xFFFF || reader.ReadUInt16() != 10)
            {
                response.WriteError(new SqlError(2812, 16, "Could not find stored procedure. The stand-in runs sp_executesql only."));
                response.WriteDone(Token.DoneProc, 0x02, 0);
                return;
            }
            reader.ReadUInt16();
            var values = new List<KeyValuePair<string, object>>();
            while (reader.BaseStream.Position < message.Length)
            {
                string name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
                reader.ReadByte();
                values.Add(new KeyValuePair<string, object>(name, ReadValue(reader)));
            }
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // The second value, the parameter declaration list, is skipped, so declared types are
            // not checked against the values sent, unlike in SQL Server.
            for (int index = 2; index < values.Count; index++) parameters[values[index].Key] = values[index].Value;
            Run(session, (string) values[0].Value, parameters, true, response);
        }

        static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                    reader.ReadByte();
                    int length = reader.ReadByte();
                    if (length == 0) return DBNull.Value;
                    byte[] bytes = reader.ReadBytes(length);
                    return length == 1 ? bytes[0] : length == 2 ? BitConverter.ToInt16(bytes, 0) : length == 4 ? BitConverter.ToInt32(bytes, 0) : (object) BitConverter.ToInt64(bytes, 0);
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                    int maxLength = reader.ReadUInt16();
                    reader.ReadBytes(Collation.Length);
                    if (maxLength != 0xFFFF)
                    {
                        int textLength = reader.ReadUInt16();
                        return textLength == 0xFFFF ? (object) DBNull.Value : Encoding.Unicode.GetString(reader.ReadBytes(textLength));
                    }
                    if (reader.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
                    var text = new MemoryStream();
                    for (int chunk = reader.ReadInt32(); chunk > 0; chunk = reader.ReadInt32()) text.Write(reader.ReadBytes(chunk), 0, chunk);
                    return Encoding.Unicode.GetString(text.ToArray());
                default:
                    throw new NotSupportedException("The stand-in reads int, bit and nvarchar parameters only; got type 0x" + type.ToString("X2") + ".");
            }
        }

        void Run(Session session, string text, Dictionary<string, object> parameters, bool isRpc, TokenWriter response)
        {
            byte doneToken = isRpc ? Token.DoneInProc : Token.Done;
            try
            {
                foreach (Result result in _engine.Execute(session, text, parameters ?? new Dictionary<string, object>()))
                {
                    if (result.NewDatabase != null)
                    {
                        response.WriteEnvChange(1, result.NewDatabase, result.OldDatabase);
                        continue;
                    }
                    if (result.Columns != null) response.WriteRows(result);
                    response.WriteDone(doneToken, (ushort) (0x01 | (result.HasCount ? 0x10 : 0)), result.RowCount);
                }
                response.WriteDone(isRpc ? Token.DoneProc : Token.Done, 0, 0);
            }
            catch (SqlError error)
            {
                response.WriteError(error);
                response.WriteDone(isRpc ? Token.DoneProc : Token.Done, 0x02, 0);
            }
        }

        static class Token
        {
            public const byte ColMetadata = 0x81, Error = 0xAA, LoginAck = 0xAD, Row = 0xD1, EnvChange = 0xE3, Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        }

        sealed class TokenWriter
        {
            readonly MemoryStream _stream = new MemoryStream();

            public byte[] ToArray() { return _stream.ToArray(); }
            public void WriteByte(byte value) { _stream.WriteByte(value); }
            public void WriteBytes(byte[] value) { _stream.Write(value, 0, value.Length); }
            public void WriteUInt16(int value) { WriteBytes(BitConverter.GetBytes((ushort) value)); }
            public void WriteUInt16BigEndian(int value) { WriteByte((byte) (value >> 8)); WriteByte((byte) value); }

            public void WriteBVarChar(string text)
            {
                WriteByte((byte) text.Length);
                WriteBytes(Encoding.Unicode.GetBytes(text));
            }

            public void WriteEnvChange(byte type, string newValue, string oldValue)
            {
                WriteByte(Token.EnvChange);
                WriteUInt16(3 + (newValue.Length + oldValue.Length) * 2);
                WriteByte(type);
                WriteBVarChar(newValue);
                WriteBVarChar(oldValue);
            }

            public void WriteDone(byte token, ushort status, long rowCount)
            {
                WriteByte(token);
                WriteUInt16(status);
                WriteUInt16(0xC1);
                WriteBytes(BitConverter.GetBytes(rowCount));
            }

            public void WriteError(SqlError error)
            {
                byte[] text = Encoding.Unicode.GetBytes(error.Message), server = Encoding.Unicode.GetBytes("localhost");
                WriteByte(Token.Error);
                WriteUInt16(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4);
                WriteBytes(BitConverter.GetBytes(error.Number));
                WriteByte(1);
                WriteByte(error.Class);
                WriteUInt16(text.Length / 2);
                WriteBytes(text);
                WriteByte((byte) (server.Length / 2));
                WriteBytes(server);
                WriteByte(0);
                WriteBytes(BitConverter.GetBytes(1));
            }

            public void WriteRows(Result result)
            {
                WriteByte(Token.ColMetadata);
                WriteUInt16(result.Columns.Length);
                for (int column = 0; column < result.Columns.Length; column++)
                {
                    WriteBytes(new byte[] { 0, 0, 0, 0 });
                    // Every column is flagged nullable whatever its definition, whereas SQL Server
                    // sets the flag from the column.
                    WriteUInt16(0x01);
                    // A column's type comes from its first non-null value: int gives a nullable
                    // four-byte INTN and anything else gives nvarchar(4000). A column of only
                    // nulls, or one in a result with no rows, goes out as nvarchar, whereas SQL
                    // Server sends each column's declared type.
                    if (IsInteger(result, column))
                    {
                        WriteByte(0x26);
                        WriteByte(4);
                    }
                    else
                    {
                        WriteByte(0xE7);
                        WriteUInt16(8000);
                        WriteBytes(Collation);
                    }
                    WriteBVarChar(result.Columns[column]);
                }
                foreach (object[] row in result.Rows)
                {
                    WriteByte(Token.Row);
                    for (int column = 0; column < row.Length; column++)
                    {
                        object value = row[column];
                        if (IsInteger(result, column))
                        {
                            WriteByte((byte) (value == null ? 0 : 4));
                            if (value != null) WriteBytes(BitConverter.GetBytes((int) value));
                        }
                        else if (value == null)
                        {
                            WriteUInt16(0xFFFF);
                        }
                        else
                        {
                            byte[] text = Encoding.Unicode.GetBytes((string) value);
                            WriteUInt16(text.Length);
                            WriteBytes(text);
                        }
                    }
                }
            }

            static bool IsInteger(Result result, int column)
            {
                foreach (object[] row in result.Rows)
                    if (row[column] != null) return row[column] is int;
                return false;
            }
        }
    }
}
