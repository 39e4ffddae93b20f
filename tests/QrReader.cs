using System;
using System.Linq;
using ZXing.Common;
using ZXing.QrCode.Internal;

// Reads a grid of '0'/'1' modules with a real QR decoder: rows split by '|', or one run of
// width * width characters; a one-module border of zeros is taken off.
static class QrReader
{
    public static string Read(string modules, int width = 27)
    {
        string[] rows = modules.Contains('|')
            ? modules.Split('|', StringSplitOptions.RemoveEmptyEntries)
            : Enumerable.Range(0, modules.Length / width).Select(r => modules.Substring(r * width, width)).ToArray();
        int border = rows.Length == 27 ? 1 : 0;
        BitMatrix matrix = new BitMatrix(25);
        for (int r = 0; r < 25; r++)
            for (int c = 0; c < 25; c++)
                matrix[c, r] = rows[r + border][c + border] == '1';
        return new Decoder().decode(matrix, null)?.Text;
    }
}
