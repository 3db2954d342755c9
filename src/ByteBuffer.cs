using System;
using System.IO;
using System.Text;

/// <summary>
/// Byte buffer over a MemoryStream, written when a request is built and read when a reply is
/// taken apart. Numbers go in and out in host order; NetMessageModel turns them to and from
/// network order (IPAddress.HostToNetworkOrder). Strings are UTF-8 with a two-byte big-endian
/// length in front; the message length header is ByteKit's.
/// </summary>
public class ByteBuffer
{
	public MemoryStream ms;

	public ByteBuffer()
	{
		ms = new MemoryStream();
	}

	/// <summary>
	/// A buffer to read the given bytes from the start.
	/// </summary>
	public ByteBuffer(byte[] data)
	{
		ms = new MemoryStream(data);
	}

	/// <summary>
	/// Number of bytes held.
	/// </summary>
	public long length
	{
		get { return ms.Length; }
	}

	/// <summary>
	/// Read position; Position == Capacity means everything has been read.
	/// </summary>
	public long Position
	{
		get { return ms.Position; }
		set { ms.Position = value; }
	}

	public long Capacity
	{
		get { return ms.Length; }
	}

	public byte[] ToArray()
	{
		return ms.ToArray();
	}

	//写入
	public void write(short value)
	{
		writeBytes(BitConverter.GetBytes(value));
	}

	public void write(int value)
	{
		writeBytes(BitConverter.GetBytes(value));
	}

	public void write(bool value)
	{
		ms.WriteByte(value ? (byte)1 : (byte)0);
	}

	public void writeByte(byte value)
	{
		ms.WriteByte(value);
	}

	public void writeLong(long value)
	{
		writeBytes(BitConverter.GetBytes(value));
	}

	/// <summary>
	/// Two-byte big-endian byte count, then the UTF-8 bytes.
	/// </summary>
	public void writeUTF(string value)
	{
		byte[] data = Encoding.UTF8.GetBytes(value);
		ms.WriteByte((byte)(data.Length >> 8));
		ms.WriteByte((byte)data.Length);
		writeBytes(data);
	}

	/// <summary>
	/// The message length header in ByteKit's layout, in as few bytes as the length allows.
	/// </summary>
	public void writeLength(int len)
	{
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
	}

	private void writeBytes(byte[] data)
	{
		ms.Write(data, 0, data.Length);
	}

	//读取
	public byte ReadByte()
	{
		int value = ms.ReadByte();
		if (value < 0)
		{
			throw new EndOfStreamException();
		}
		return (byte)value;
	}

	public bool ReadBoolean()
	{
		return ReadByte() != 0;
	}

	public short ReadInt16()
	{
		return BitConverter.ToInt16(readBytes(2), 0);
	}

	public int ReadInt32()
	{
		return BitConverter.ToInt32(readBytes(4), 0);
	}

	public long readLong()
	{
		return BitConverter.ToInt64(readBytes(8), 0);
	}

	public string readUTF()
	{
		int len = (ReadByte() << 8) | ReadByte();
		return Encoding.UTF8.GetString(readBytes(len));
	}

	/// <summary>
	/// A block of raw bytes: a ByteKit length header, then that many bytes.
	/// </summary>
	public byte[] readData()
	{
		byte[] head = new byte[4];
		head[0] = ReadByte();
		int size = ByteKit.getReadLength(head[0]);
		for (int i = 1; i < size; i++)
		{
			head[i] = ReadByte();
		}
		return readBytes(ByteKit.readLength(head, 0));
	}

	private byte[] readBytes(int count)
	{
		byte[] data = new byte[count];
		int read = 0;
		while (read < count)
		{
			int n = ms.Read(data, read, count - read);
			if (n <= 0)
			{
				throw new EndOfStreamException();
			}
			read += n;
		}
		return data;
	}
}
