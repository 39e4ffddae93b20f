/*
 * Calls Program.Main with a code and captures what it prints. A guessed code must fail and rattle
 * the door. The memory wall in the printout is then read back as a QR grid, and the code it
 * decodes must open the door.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// The start: the README's example, given the code its wall shows, opens the red door.
public class ExampleTests
{
    static string Start(string code)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Program.Main(new[] { code });
            return output.ToString();
        }
        finally
        {
            // Restored in finally so that a throwing Main does not leave later tests writing into
            // this StringWriter.
            Console.SetOut(console);
        }
    }

    [Fact]
    public void TheCodeOnTheWallOpensTheDoorAndAWrongOneDoesNot()
    {
        string output = Start("111111");
        Assert.Contains("Enter played fail", output);
        Assert.Contains("rattled", output);

        // Takes the 27 lines after the memory wall heading and keeps characters 2 to 55 of each.
        // Every second character is taken because each module is printed two characters wide, and
        // '█' becomes '1'.
        string[] wall = output.Split('\n').SkipWhile(l => !l.StartsWith("The memory wall")).Skip(1).Take(27)
            .Select(l => string.Concat(l.Substring(2, 54).Where((_, i) => i % 2 == 0).Select(m => m == '█' ? '1' : '0'))).ToArray();
        string text = QrReader.Read(string.Join("|", wall));
        Assert.StartsWith("RED DOOR: ", text);

        output = Start(text.Substring("RED DOOR: ".Length));
        Assert.Contains("Enter played success", output);
        Assert.Contains("swung open", output);
    }
}
