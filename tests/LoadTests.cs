/*
 * Loads a normal page and a legacy short-key page through the player's load subroutine, then
 * checks the parsed fields in txt and the picture sizes in img.
 */
using System.Drawing;
using System.IO;
using LitDev;
using Microsoft.SmallBasic.Library;
using Xunit;
using SBFile = Microsoft.SmallBasic.Library.File;

public class LoadTests
{
    [Fact]
    public void LoadParsesNormalAndLegacyPages()
    {
        string folder = Path.Combine(Path.GetTempPath(), "player-load-test");
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Directory.CreateDirectory(folder);
        // A 40 × 30 picture, so the size that load reads can be checked as 40 and 30.
        using (var bitmap = new Bitmap(40, 30)) bitmap.Save(Path.Combine(folder, "pic.png"));
        System.IO.File.WriteAllText(Path.Combine(folder, "a.txt"),
            "1\ntype:text;data:Hello/, world,Red;location:10,20;\ntype:img;data:pic.png,5,6\n");
        System.IO.File.WriteAllText(Path.Combine(folder, "b.txt"),
            "2\nimgn:pic.png,5,6,tip/;s;loc:1,2;anims:100,3,False;\n");

        Player.Reset();
        Player.Set("filestoload", SBFile.GetFiles(folder));
        Player.Call("load");

        Primitive txt = Player.Get("txt");
        Assert.Equal("3", txt["1"]["length"].ToString());
        Assert.Equal("text", txt["1"]["line1"]["type"]["1"].ToString());
        Assert.Equal("Hello, world", txt["1"]["line1"]["data"]["1"].ToString());
        Assert.Equal("20", txt["1"]["line1"]["location"]["2"].ToString());
        // The last value of a line without its closing ';' is lost.
        Assert.Equal("5", txt["1"]["line2"]["data"]["2"].ToString());
        Assert.Equal("", txt["1"]["line2"]["data"]["3"].ToString());
        Assert.Equal("tip;s", txt["2"]["line1"]["imgn"]["4"].ToString());
        Assert.Equal("3", txt["2"]["line1"]["anims"]["2"].ToString());
        Primitive img = Player.Get("img");
        Assert.Equal("40", img["pic.png"]["width"].ToString());
        Assert.Equal("30", img["pic.png"]["height"].ToString());
    }
}
