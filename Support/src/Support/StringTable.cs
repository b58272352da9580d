/*
 * Loads a decoded string blob from the resource named by the assembly name written twice, and
 * returns UTF-16 strings stored at byte offsets behind a length prefix.
 */
using System.IO;
using System.Reflection;

namespace Support
{
	internal class StringTable
	{
		static StringTable()
		{
			if (StringTable.stringData == null)
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + executingAssembly.GetName().Name);
				StringTable.stringData = ResourceDecoder.DecodeResource(manifestResourceStream);
			}
		}

		/// <summary>
		/// Prefix: top bit clear is one byte (0 to 127); bits 10 mean two bytes with 14 length
		/// bits; bits 11 mean four bytes with 30. The length counts bytes: 0x81 0x04 gives 260
		/// bytes, or 130 characters. Results are interned.
		/// </summary>
		internal static string ReadString(int offset)
		{
			int num = 0;
			if ((StringTable.stringData[offset] & 128) == 0)
			{
				num = (int)StringTable.stringData[offset];
				offset++;
			}
			else if ((StringTable.stringData[offset] & 64) == 0)
			{
				num = ((int)StringTable.stringData[offset] & -129) << 8;
				num |= (int)StringTable.stringData[offset + 1];
				offset += 2;
			}
			else
			{
				num = (((int)StringTable.stringData[offset] & -193) << 24);
				num |= ((int)StringTable.stringData[offset + 1] << 16);
				num |= ((int)StringTable.stringData[offset + 2] << 8);
				num |= (int)StringTable.stringData[offset + 3];
				offset += 4;
			}
			if (num < 1)
			{
				return string.Empty;
			}
			return string.Intern(System.Text.Encoding.Unicode.GetString(StringTable.stringData, offset, num));
		}

		internal static readonly byte[] stringData;
	}
}
