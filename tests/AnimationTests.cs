/*
 * Loads a two-line page through the player's own subroutines, shows it, hides it, and checks where
 * the first line's hide animation leaves it.
 */
using System.Threading;
using Microsoft.SmallBasic.Library;
using Xunit;
using SBFile = Microsoft.SmallBasic.Library.File;

public class AnimationTests
{
    [Fact]
    public void HideAnimationSlidesTheLineItsOwnWay()
    {
        string folder = Session.Folder("hide",
            "1\ntype:text;data:Slides,Red,Arial,20;location:300,100;show_animation:100,3,False;hide_animation:100,7,False;\n" +
            "type:text;data:Drops,Blue,Arial,20;location:300,200;show_animation:100,1,False;hide_animation:100,0,False;\n");
        Player.Reset();
        Player.Set("filestoload", SBFile.GetFiles(folder));
        Player.Call("load");
        Player.Call("loadpages");
        Player.Set("pagenum", 1);
        Player.Call("loadpage");
        // Each 300 ms wait outlasts the 100 ms show and hide animations, so positions are read
        // after they end.
        Thread.Sleep(300);
        Player.Call("unloadpage");
        Thread.Sleep(300);
        Primitive line = Player.Get("object")["1"]["1"];
        Assert.True(Shapes.GetLeft(line) < 0, "left at " + Shapes.GetLeft(line).ToString());
        Assert.Equal("100", Shapes.GetTop(line).ToString());
    }
}
