// Stand-in game server: the byte layout of the game's TCP port, as the client's ByteBuffer,
// ByteKit and NetMessageModel write and read it. Numbers are big-endian; a string is a two-byte
// big-endian byte count and its UTF-8 bytes; every message starts with ByteKit's length header
// (first byte 0xxxxxxx: 1 byte, 10xxxxxx: 2 bytes, 11xxxxxx: 4 bytes; the length counts the
// bytes after the header).
using System;
using System.IO;
using System.Text;

namespace GameServer
{
	/// <summary>
	/// Builds a message body value by value.
	/// </summary>
	public class MsgWriter
	{
		readonly MemoryStream ms = new MemoryStream();

		public MsgWriter Byte(int v) { ms.WriteByte((byte)v); return this; }
		public MsgWriter Bool(bool v) { ms.WriteByte(v ? (byte)1 : (byte)0); return this; }
		public MsgWriter Short(int v) { ms.WriteByte((byte)(v >> 8)); ms.WriteByte((byte)v); return this; }

		public MsgWriter Int(int v)
		{
			for (int s = 24; s >= 0; s -= 8) ms.WriteByte((byte)(v >> s));
			return this;
		}

		public MsgWriter Long(long v)
		{
			for (int s = 56; s >= 0; s -= 8) ms.WriteByte((byte)(v >> s));
			return this;
		}

		public MsgWriter Str(string v)
		{
			byte[] data = Encoding.UTF8.GetBytes(v ?? string.Empty);
			Short(data.Length);
			ms.Write(data, 0, data.Length);
			return this;
		}

		public MsgWriter Bytes(byte[] data) { ms.Write(data, 0, data.Length); return this; }

		public byte[] ToArray() { return ms.ToArray(); }
	}

	/// <summary>
	/// Reads a message body in order; a read past the end throws EndOfStreamException.
	/// </summary>
	public class MsgReader
	{
		readonly byte[] data;
		int pos;

		public MsgReader(byte[] data, int start = 0) { this.data = data; pos = start; }

		public int Remaining { get { return data.Length - pos; } }

		/// <summary>A reader at the same place, for a look at a request another area answers.</summary>
		public MsgReader Copy() { return new MsgReader(data, pos); }

		byte Next()
		{
			if (pos >= data.Length) throw new EndOfStreamException();
			return data[pos++];
		}

		public int Byte() { return Next(); }
		public bool Bool() { return Next() != 0; }
		public short Short() { return (short)((Next() << 8) | Next()); }
		public int Int() { return (Next() << 24) | (Next() << 16) | (Next() << 8) | Next(); }

		public long Long()
		{
			long v = 0;
			for (int i = 0; i < 8; i++) v = (v << 8) | Next();
			return v;
		}

		public string Str()
		{
			int len = (Next() << 8) | Next();
			if (pos + len > data.Length) throw new EndOfStreamException();
			string s = Encoding.UTF8.GetString(data, pos, len);
			pos += len;
			return s;
		}
	}

	/// <summary>
	/// The message frame: ByteKit's length header around a body.
	/// </summary>
	public static class Frame
	{
		/// <summary>
		/// The length header in as few bytes as the length allows, then the body.
		/// </summary>
		public static byte[] Wrap(byte[] body)
		{
			int len = body.Length;
			MemoryStream ms = new MemoryStream();
			if (len < 0x80)
			{
				ms.WriteByte((byte)len);
			}
			else if (len < 0x4000)
			{
				ms.WriteByte((byte)(0x80 | (len >> 8)));
				ms.WriteByte((byte)len);
			}
			else
			{
				ms.WriteByte((byte)(0xC0 | ((len >> 24) & 0x3F)));
				ms.WriteByte((byte)(len >> 16));
				ms.WriteByte((byte)(len >> 8));
				ms.WriteByte((byte)len);
			}
			ms.Write(body, 0, body.Length);
			return ms.ToArray();
		}

		/// <summary>
		/// Reads one whole frame's body from the stream; null at the end of the stream.
		/// </summary>
		public static byte[] Read(Stream s)
		{
			int first = s.ReadByte();
			if (first < 0) return null;
			int size = (first & 0x80) == 0 ? 1 : ((first & 0x40) == 0 ? 2 : 4);
			int len = size == 1 ? first : first & 0x3F;
			for (int i = 1; i < size; i++)
			{
				int b = s.ReadByte();
				if (b < 0) return null;
				len = (len << 8) | b;
			}
			byte[] body = new byte[len];
			int read = 0;
			while (read < len)
			{
				int n = s.Read(body, read, len - read);
				if (n <= 0) return null;
				read += n;
			}
			return body;
		}

		/// <summary>
		/// A client request, as NetMessageModel.GetMessageByte builds it: short port, short port
		/// again, int sequence number, then the values.
		/// </summary>
		public static MsgReader ParseRequest(byte[] body, out int port, out int num)
		{
			MsgReader r = new MsgReader(body);
			port = r.Short();
			r.Short();
			num = r.Int();
			return r;
		}

		/// <summary>
		/// A reply, as DataAccess.receive reads it: short port, int count (the request's
		/// number), short result, then the payload (which the readers open with an int status).
		/// </summary>
		public static byte[] Reply(int port, int num, int result, byte[] payload)
		{
			MsgWriter w = new MsgWriter().Short(port).Int(num).Short(result).Bytes(payload);
			return Wrap(w.ToArray());
		}

		/// <summary>
		/// A server push on port 4444: the port, then the payload.
		/// </summary>
		public static byte[] Broadcast(byte[] payload)
		{
			return Wrap(new MsgWriter().Short(4444).Bytes(payload).ToArray());
		}
	}

	/// <summary>
	/// Standard CRC-32 (the zip polynomial), as DataFileDownloader.verifyCRC computes it over
	/// the downloaded file.
	/// </summary>
	public static class Crc32
	{
		static uint[] table;

		public static uint Compute(byte[] data)
		{
			if (table == null)
			{
				uint[] t = new uint[256];
				for (uint i = 0; i < 256; i++)
				{
					uint c = i;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					t[i] = c;
				}
				table = t;
			}
			uint crc = 0xFFFFFFFF;
			for (int i = 0; i < data.Length; i++) crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFF;
		}
	}
}
