/// <summary>
/// The variable-length length header that starts every message, both ways. The top bits of the
/// first byte give the header size:
///   0xxxxxxx                     1 byte,  lengths 0..0x7F
///   10xxxxxx xxxxxxxx            2 bytes, lengths up to 0x3FFF
///   11xxxxxx xxxxxxxx x.. x..    4 bytes, lengths up to 0x3FFFFFFF
/// The rest of the bits hold the length, big-endian. ByteBuffer.writeLength writes it.
/// </summary>
public class ByteKit
{
	/// <summary>
	/// Size of the whole header (1, 2 or 4) announced by its first byte.
	/// </summary>
	public static int getReadLength(byte first)
	{
		if ((first & 0x80) == 0)
		{
			return 1;
		}
		if ((first & 0x40) == 0)
		{
			return 2;
		}
		return 4;
	}

	/// <summary>
	/// Length held by the header that starts at pos.
	/// </summary>
	public static int readLength(byte[] data, int pos)
	{
		int size = getReadLength(data[pos]);
		if (size == 1)
		{
			return data[pos];
		}
		if (size == 2)
		{
			return ((data[pos] & 0x3F) << 8) | data[pos + 1];
		}
		return ((data[pos] & 0x3F) << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
	}
}
