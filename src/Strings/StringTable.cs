/*
 * Holds fifteen strings packed into one byte buffer, which the static constructor transforms in
 * place once. Each accessor reads its own slice as UTF-8 on first use and stores the result in a
 * matching slot. The slices are contiguous, each starting where the previous one ends, and
 * together they cover the buffer's 411 bytes.
 */
namespace Strings
{
  using System.Runtime.InteropServices;
  using System.Text;

  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  internal class StringTable
  {
    #region Variables

    /// <summary>
    /// Holds the transformed bytes once the static constructor has finished; Decode reads from it
    /// by byte offset and count.
    /// </summary>
    internal static byte[] encodedData;

    /// <summary>
    /// One slot per accessor, indexed by that accessor's number; each slot stays null until its
    /// first call.
    /// </summary>
    internal static string[] cachedStrings;

    #endregion

    #region Constructors

    static StringTable()
    {
      cachedStrings = new string[15];
      encodedData = new byte[]
      {
        231, 202, 198, 192, 200, 202, 223, 217, 244, 198, 210, 210, 207, 200, 202, 225, 233, 211, 217, 203, 206, 243, 213, 223, 192, 210, 194, 200, 230, 197, 219, 197,
        239, 249, 252, 224, 235, 252, 205, 253, 235, 202, 238, 232, 242, 238, 229, 233, 243, 232, 253, 235, 203, 241, 253, 255, 254, 246, 176, 229, 249, 183, 249, 240,
        152, 140, 141, 201, 220, 207, 154, 140, 144, 138, 129, 143, 146, 148, 196, 138, 156, 219, 156, 144, 152, 153, 153, 143, 151, 157, 132, 209, 130, 142, 132, 144,
        159, 165, 169, 171, 162, 170, 236, 185, 173, 227, 173, 164, 180, 160, 161, 229, 232, 251, 174, 184, 172, 182, 189, 179, 166, 160, 240, 190, 176, 247, 176, 188,
        76, 77, 77, 91, 75, 65, 88, 13, 76, 66, 77, 68, 115, 73, 69, 71, 86, 94, 24, 77, 81, 31, 80, 82, 81, 82, 68, 84, 22, 84, 91, 91,
        108, 98, 111, 124, 124, 110, 120, 100, 109, 109, 32, 103, 105, 117, 36, 83, 123, 105, 113, 120, 112, 107, 38, 61, 73, 104, 32, 108, 75, 55, 123, 115,
        74, 63, 17, 25, 11, 85, 76, 54, 25, 82, 29, 60, 29, 85, 25, 48, 20, 26, 26, 21, 27, 95, 8, 18, 82, 20, 21, 31, 19, 5, 21, 1,
        47, 107, 36, 32, 40, 42, 56, 36, 47, 38, 96, 44, 39, 41, 37, 34, 63, 41, 120, 63, 49, 45, 124, 11, 51, 33, 57, 48, 56, 35, 110, 117,
        241, 208, 152, 212, 243, 143, 195, 203, 130, 247, 217, 209, 195, 157, 132, 254, 193, 138, 197, 228, 197, 141, 193, 232, 220, 210, 210, 221, 211, 151, 192, 218,
        170, 231, 231, 232, 234, 175, 232, 232, 242, 230, 238, 229, 227, 233, 231, 236, 255, 232, 184, 255, 241, 237, 188, 203, 243, 225, 249, 240, 248, 227, 174, 181,
        177, 144, 216, 148, 179, 207, 131, 139, 194, 183, 153, 145, 131, 221, 196, 190, 129, 202, 133, 164, 133, 205, 129, 171, 147, 129, 153, 144, 152, 131, 135, 213,
        172, 164, 186, 233, 158, 174, 190, 168, 172, 183, 250, 225, 157, 188, 244, 184, 135, 136, 189, 171, 168, 182, 191, 184, 132, 178, 162, 184, 183, 185, 160, 166,
        122, 106, 107, 98, 111, 104, 105, 126, 71, 81, 86, 72, 69, 66, 114, 68, 72, 82, 89, 87, 74, 76, 108, 79, 93, 75, 73
      };

      // Each byte is XORed with its own position and the constant 170. The byte cast keeps only
      // the low eight bits, so positions above 255 contribute only their low eight bits. This has
      // to finish before any accessor runs, which the static constructor guarantees.
      for (int index = 0; index < encodedData.Length; index++)
      {
        encodedData[index] = (byte)(encodedData[index] ^ index ^ 170);
      }
    }

    #endregion

    #region Members

    /// <summary>
    /// Offset and count are byte positions, not character positions. Two threads calling at once
    /// may both decode the slice, but each stores an equal string.
    /// </summary>
    private static string Decode(int index, int offset, int count)
    {
      string value = Encoding.UTF8.GetString(encodedData, offset, count);
      cachedStrings[index] = value;
      return value;
    }

    /// <summary>
    /// The offsets follow the contiguous layout: slot 0 covers bytes 0 to 14, slot 1 starts at 0 +
    /// 15 = 15 and covers 6 bytes, so slot 2 starts at 21.
    /// </summary>
    public static string GetStringResource0()
    {
      return cachedStrings[0] ?? Decode(0, 0, 15);
    }

    public static string GetStringResource1()
    {
      return cachedStrings[1] ?? Decode(1, 15, 6);
    }

    public static string GetManifestLibraryKey()
    {
      return cachedStrings[2] ?? Decode(2, 21, 17);
    }

    public static string GetManifestExportsKey()
    {
      return cachedStrings[3] ?? Decode(3, 38, 3);
    }

    public static string GetManifestInitialiserKey()
    {
      return cachedStrings[4] ?? Decode(4, 41, 11);
    }

    public static string GetTypeMismatchMessage()
    {
      return cachedStrings[5] ?? Decode(5, 52, 44);
    }

    public static string GetNameMismatchMessage()
    {
      return cachedStrings[6] ?? Decode(6, 96, 44);
    }

    public static string GetLocateConfigurationMessage()
    {
      return cachedStrings[7] ?? Decode(7, 140, 67);
    }

    public static string GetLifetimeManagerMessage()
    {
      return cachedStrings[8] ?? Decode(8, 207, 72);
    }

    public static string GetDependencyMessage()
    {
      return cachedStrings[9] ?? Decode(9, 279, 64);
    }

    /// <summary>
    /// Used as the category for every warning that VariantWarningLogger writes.
    /// </summary>
    public static string GetLoggerCategory()
    {
      return cachedStrings[10] ?? Decode(10, 343, 8);
    }

    public static string GetParentFormat()
    {
      return cachedStrings[11] ?? Decode(11, 351, 18);
    }

    public static string GetVariantsSectionName()
    {
      return cachedStrings[12] ?? Decode(12, 369, 15);
    }

    /// <summary>
    /// Used by the variant builder's IsReady as the key when querying package availability.
    /// </summary>
    public static string GetPackageAvailabilityKey()
    {
      return cachedStrings[13] ?? Decode(13, 384, 7);
    }

    public static string GetServiceVariantsProxyName()
    {
      // Last slice: it starts at 391 and covers 20 bytes, ending exactly at the buffer's length of
      // 411.
      return cachedStrings[14] ?? Decode(14, 391, 20);
    }

    #endregion
  }
}
