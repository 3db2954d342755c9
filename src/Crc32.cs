/// <summary>
/// CRC-32 (the zip polynomial) over a block. The caller starts from 0xFFFFFFFF and flips the result
/// at the end, so CountCrc only carries the running value through one block.
/// </summary>
public class Crc32
{
	private static uint[] table;

	public static uint CountCrc(byte[] data, uint crc, int len)
	{
		if (table == null)
		{
			uint[] t = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				}
				t[i] = c;
			}
			table = t;
		}
		for (int i = 0; i < len; i++)
		{
			crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
		}
		return crc;
	}
}
