/*
 * Builds a folder with a media page and checks sound and video lines in two ways. The sound test
 * calls the player's load and page subroutines directly and reads playback positions. The video
 * tests start Player.exe and read screen pixels. The cover picture is filled orange, so a pixel
 * equal to Orange means the cover shows there and any other colour means something is drawn over
 * it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using LitDev;
using Microsoft.SmallBasic.Library;
using Xunit;
using SBFile = Microsoft.SmallBasic.Library.File;

public class MediaTests
{
    /// <summary>
    /// Gray is the colour expected at 302,338 while the media bar is shown.
    /// </summary>
    const string Orange = "#FFA500", Gray = "#808080";

    /// <summary>A folder with a cover picture, clip.wav (2 s), long.wav (30 s), movie.mp4 and one page of these lines.</summary>
    static string Media(string name, params string[] lines)
    {
        string folder = Session.Folder(name, "1\ntype:title;data:Media;\n" + string.Join("\n", lines) + "\n", "2\ntype:title;data:Two;\n");
        using (var bitmap = new Bitmap(320, 240))
        {
            using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.Orange);
            bitmap.Save(Path.Combine(folder, "cover.png"));
        }
        Session.Wave(Path.Combine(folder, "clip.wav"), 2);
        Session.Wave(Path.Combine(folder, "long.wav"), 30);
        System.IO.File.WriteAllBytes(Path.Combine(folder, "movie.mp4"), new byte[100]);
        return folder;
    }

    static string Video(string file, int x, int y, string flags)
    {
        // Each video line shows the cover at 320 × 240 from x, y, so one placed at 300,100 spans x
        // 300 to 619 and y 100 to 339 in the coordinates the tests use.
        return "type:video;data:" + file + ",cover.png,320,240," + flags + ";location:" + x + "," + y + ";show_animation:100,0,False;hide_animation:100,0,False;";
    }

    [Fact]
    public void SoundPlaysWithItsPageLoopsAndStopsWhenLeft()
    {
        string folder = Media("sound", "type:sound;data:clip.wav,True;");
        Player.Reset();
        // Hooks the program's private onaudiocomp handler to MediaPlayerEnded so the clip's end
        // reaches the player; the finally block removes it again.
        var ended = (SmallBasicCallback)Delegate.CreateDelegate(typeof(SmallBasicCallback),
            Type.GetType("_SmallBasicProgram, Player").GetMethod("onaudiocomp", BindingFlags.Static | BindingFlags.NonPublic));
        LDControls.MediaPlayerEnded += ended;
        try
        {
            Player.Set("filestoload", SBFile.GetFiles(folder));
            Player.Call("load");
            Player.Call("loadpages");
            Player.Set("pagenum", 1);
            Player.Call("loadpage");
            // Dequeue then Enqueue reads the player id held in AUDIO1 and puts it back.
            Primitive sound = LDQueue.Dequeue("AUDIO1");
            LDQueue.Enqueue("AUDIO1", sound);
            Thread.Sleep(500);
            Assert.True(LDControls.MediaPlayerPosition(sound) > 0);
            // 2.5 s after loading, the 2 s clip has ended once, so a position of at least 1 shows
            // that its True flag started it again.
            Thread.Sleep(2000);
            double position = double.Parse(LDControls.MediaPlayerPosition(sound).ToString());
            Assert.InRange(position, 1, 1000);
            Player.Call("unloadpage");
            Thread.Sleep(200);
            // Leaving the page stops the sound and puts its position back to 0.
            Assert.Equal("0", LDControls.MediaPlayerPosition(sound).ToString());
        }
        finally
        {
            LDControls.MediaPlayerEnded -= ended;
        }
    }

    [Fact]
    public void ClickPlaysPausesAndShiftClickStopsAVideo()
    {
        using (var s = new Session("-f=" + Media("click", Video("movie.mp4", 300, 100, "False,False,False")) + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - Media");
            Session.Expect("play picture", () => s.Pixel(340, 240) != Orange && s.Pixel(460, 180) == Orange, 5);
            // 460,240 lies inside the video; the first press plays it, showing a black frame, and
            // the second press pauses it.
            s.Press(460, 240);
            Session.Expect("playing", () => s.Pixel(460, 240) == "#000000", 5);
            s.Press(460, 240);
            Session.Expect("pause picture", () => s.Pixel(380, 240) != Orange && s.Pixel(460, 180) == Orange, 5);
            s.Press(460, 240, true);
            // mstop shows the stop picture, then sets the play picture back.
            Session.Expect("stopped", () => s.Pixel(340, 240) != Orange && s.Pixel(380, 240) == Orange, 5);
        }
    }

    [Fact]
    public void HoverShowsMediaBarWhoseApplySeeks()
    {
        using (var s = new Session("-f=" + Media("bar", Video("long.wav", 300, 100, "False,False,True")) + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - Media");
            Session.Run("xdotool", "mousemove 400 200");
            Session.Expect("bar", () => s.Pixel(302, 338) == Gray, 5);
            s.Press(400, 200);
            Session.Expect("music picture", () => s.Pixel(340, 240) == Orange, 5);
            s.Press(400, 200);
            Session.Expect("paused", () => s.Pixel(380, 240) != Orange, 5);
            // Clicks into the bar's field, replaces its last five characters with 29, clicks
            // 550,320 and then 325,320 to play; sought to 29 s, the 30 s file ends within the 5 s
            // wait.
            s.Click(450, 320);
            Session.Run("xdotool", "key --delay 50 End BackSpace BackSpace BackSpace BackSpace BackSpace 2 9");
            s.Click(550, 320);
            s.Click(325, 320);
            Session.Expect("playing", () => s.Pixel(340, 240) == Orange, 5);
            Session.Expect("ended", () => s.Pixel(340, 240) != Orange, 5);
            Session.Run("xdotool", "mousemove 1000 500");
            Session.Expect("bar hidden", () => s.Pixel(302, 338) != Gray, 5);
        }
    }

    [Fact]
    public void AutoplayStartsClipsAndOnlyLoopingOnesStartAgain()
    {
        string folder = Media("autoplay", Video("clip.wav", 300, 100, "True,False,False"), Video("long.wav", 700, 100, "True,True,False"),
            Video("clip.wav", 300, 400, "True,True,False"));
        using (var s = new Session("-f=" + folder + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - Media");
            Session.Expect("music pictures", () => s.Pixel(340, 240) == Orange);
            // After 3.5 s only the 2 s clip without looping has ended, so only its spot stops
            // being Orange; the 30 s file is still playing and the looping clip has started again.
            Thread.Sleep(3500);
            Assert.NotEqual(Orange, s.Pixel(340, 240));
            Assert.Equal(Orange, s.Pixel(740, 240));
            Assert.Equal(Orange, s.Pixel(340, 540));
        }
    }
}
