/*
 * Checks PopulateQR's module strings by decoding them with QrReader. Each call to Manager makes a
 * new scene holding an object tagged QRManager, with the chosen error correction level and mask.
 * Parallel test runs are switched off for the whole assembly, so tests that reset the shared scene
 * and stats run one at a time.
 */
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Job 1: the QR code on the object tagged QRManager.
public class PopulateQRTests
{
    static PopulateQR Manager(string level, int mask)
    {
        Host.NewScene();
        GameObject manager = new GameObject("QRManager") { tag = "QRManager" };
        PopulateQR qr = manager.AddComponent<PopulateQR>();
        qr.errorCorrectionLevel = level;
        qr.tryMask = mask;
        return qr;
    }

    [Fact]
    public void EveryMaskAtLevelQReadsBack()
    {
        for (int mask = 0; mask < 8; mask++)
        {
            // With the third argument true, the string carries a zero border and has 27 by 27 =
            // 729 characters, which QrReader reads at its default width.
            string code = Manager("Q", mask).ReturnQRBinaryString("BLUE DOOR: 123456", false, true);
            Assert.Equal(27 * 27, code.Length);
            Assert.Equal("BLUE DOOR: 123456", QrReader.Read(code));
        }
    }

    // Each text meets a zero lead term in the error correction division at its level.
    [Theory]
    [InlineData("L", 7, "GALLERY EXIT: 258100")]
    [InlineData("M", 2, "YELLOW STAND: 385734")]
    [InlineData("Q", 6, "YELLOW STAND: 427621")]
    [InlineData("H", 6, "YELLOW STAND: 721685")]
    public void EveryLevelReadsBack(string level, int mask, string text)
    {
        // With both flags false, the string is 25 by 25 = 625 characters, so it is read at width
        // 25.
        Assert.Equal(text, QrReader.Read(Manager(level, mask).ReturnQRBinaryString(text, false, false), 25));
    }

    [Fact]
    public void DelimiterAndBorderShapeTheRows()
    {
        PopulateQR qr = Manager("Q", 3);
        string plain = qr.ReturnQRBinaryString("RED DOOR: 654321", false, false);
        // Each row ends in '|', so splitting gives 27 rows and an empty 28th. Row 1 is a zero,
        // then the first 25 plain modules, then a zero.
        string[] rows = qr.ReturnQRBinaryString("RED DOOR: 654321", true, true).Split('|');
        Assert.Equal(625, plain.Length);
        Assert.Equal(28, rows.Length);
        Assert.Equal(new string('0', 27), rows[0]);
        Assert.Equal("0" + plain.Substring(0, 25) + "0", rows[1]);
        Assert.Equal(new string('0', 27), rows[26]);
        Assert.Equal(string.Empty, rows[27]);
    }
}
