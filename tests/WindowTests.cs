/*
 * UI tests that start the player on a generated three-page folder through Session, drive it with
 * keys, clicks and xdotool, and check its window title, size and pixel colours. Each test first
 * calls Pages to get its data folder, then opens one or more Session instances with command-line
 * flags inside using blocks. Later steps depend on earlier ones: the tests wait for page titles or
 * dialogs before sending the next input.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Xunit;

public class WindowTests
{
    /// <summary>
    /// Hex strings in the form Pixel returns: Green is Color.Green, which fills the test image, and
    /// Gray is checked at the bottom-left corner to tell whether the toolbar is showing.
    /// </summary>
    const string Green = "#008000", Gray = "#808080";

    /// <summary>
    /// Only page one has a background colour and an image; show replaces that image's
    /// show_animation value, so a test can change how the image appears.
    /// </summary>
    static string Pages(string name, string show = "300,3,False")
    {
        string folder = Session.Folder(name,
            "1\ntype:title;data:One;\ntype:background_color;data:LightBlue;\ntype:img;data:pic.png,200,100;location:100,100;show_animation:" + show + ";hide_animation:300,7,False;\n",
            "2\ntype:title;data:Two;\n",
            "3\ntype:title;data:Three;\n");
        // The 20x10 bitmap filled with green is saved as pic.png in the page folder, so any pixel
        // inside the placed image reads as Green.
        using (var bitmap = new Bitmap(20, 10))
        {
            using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.Green);
            bitmap.Save(Path.Combine(folder, "pic.png"));
        }
        return folder;
    }

    [Fact]
    public void StartShowsSplashUnlessSkippedAndHelpFirst()
    {
        string folder = Pages("start");
        using (var s = new Session("-f=" + folder))
        {
            // The splash window is identified by its 880x400 size.
            Session.Expect("splash", () => s.Width == 880 && s.Height == 400, 10);
            // Each faded letter keeps its own fade: "r" still shows well behind "B" on their way to x = 600.
            Session.Expect("letters fading on the way", () =>
            {
                // Pixel strings are "#RRGGBB", so characters 5-6 are blue and 1-2 are red; a pixel
                // counts as blue when blue exceeds red by more than 40, e.g. "#2060C0" gives 192 >
                // 32 + 40.
                var blue = s.Row(320).Select(c => Convert.ToInt32(c.Substring(5, 2), 16) > Convert.ToInt32(c.Substring(1, 2), 16) + 40).ToList();
                int b = blue.IndexOf(true);
                // With the first blue column at b = 320, this scans columns 360 to 659 for a
                // second blue pixel, which requires a gap of at least 40 columns between them.
                return b >= 300 && blue.Skip(b + 40).Take(660 - b - 40).Contains(true);
            }, 10);
            s.WaitTitle("Player 3.5 - One", 40);
        }
        // With -? a dialog must be answered with Return before page One loads, so after 1.5 s the
        // title is still bare; -s=false means the window never takes the splash width.
        using (var s = new Session("-? -f=" + folder + " -s=false"))
        {
            Thread.Sleep(1500);
            Assert.Equal("Player 3.5", s.Title);
            Assert.NotNull(s.Answer("Return"));
            s.WaitTitle("Player 3.5 - One");
            Assert.NotEqual(880, s.Width);
        }
    }

    [Fact]
    public void OpensArchivePointerFileAndDialog()
    {
        string folder = Pages("open");
        string archive = Path.Combine(Path.GetTempPath(), "player-test.ply");
        // The archive is deleted first because ZipFile.CreateFromDirectory throws if the target
        // file exists.
        if (File.Exists(archive)) File.Delete(archive);
        ZipFile.CreateFromDirectory(folder, archive);
        using (var s = new Session(archive + " nosplash"))
            s.WaitTitle("Player 3.5 - One");
        // After the archive run, a p2.txt file must exist in a tmp folder under the test's base
        // directory.
        Assert.True(File.Exists(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "tmp", "p2.txt")));

        string pointer = Path.Combine(Path.GetTempPath(), "player-test-pointer.txt");
        // The pointer file holds "datafolder:" plus the folder path and is passed to -f in place
        // of the folder.
        File.WriteAllText(pointer, "datafolder:" + folder);
        using (var s = new Session("-f=" + pointer + " nosplash"))
            s.WaitTitle("Player 3.5 - One");

        using (var s = new Session("nosplash"))
        {
            // With no file argument an Open dialog appears; Until polls until it returns the id of
            // the first window titled exactly "Open".
            string open = Session.Until(() => s.Windows("^Open$").Length > 0 ? s.Windows("^Open$")[0] : null, 20);
            // The pause gives the dialog time to accept typed input before xdotool sends keys.
            Thread.Sleep(1000);
            Session.Run("xdotool", "windowfocus " + open + " sleep 0.2 type --delay 20 " + archive);
            Session.Run("xdotool", "key Return");
            s.WaitTitle("Player 3.5 - One");
        }
    }

    [Fact]
    public void CancellingTheOpenDialogOrChoosingAnEmptyFileEndsTheProgram()
    {
        string empty = Path.Combine(Path.GetTempPath(), "player-test-empty.ply");
        File.WriteAllText(empty, "");
        // The empty string cancels the dialog with Escape; the path of a zero-byte file is typed
        // and confirmed with Return. In both cases a message must be answered and the program must
        // exit.
        foreach (var typed in new[] { "", empty })
            using (var s = new Session("nosplash"))
            {
                string open = Session.Until(() => s.Windows("^Open$").Length > 0 ? s.Windows("^Open$")[0] : null, 20);
                Thread.Sleep(1000);
                if (typed != "") Session.Run("xdotool", "windowfocus " + open + " sleep 0.2 type --delay 20 " + typed);
                Session.Run("xdotool", "windowfocus " + open + " sleep 0.2 key " + (typed == "" ? "Escape" : "Return"));
                Assert.NotNull(s.Answer("Return"));
                Assert.True(s.Exited(10));
            }
    }

    [Fact]
    public void PagesShowTheirObjectsAndHideThem()
    {
        using (var s = new Session("-f=" + Pages("pages") + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - One");
            Session.Expect("shown", () => s.Pixel(110, 110) == Green, 5);
            // #ADD8E6 is LightBlue, page one's background_color.
            Assert.Equal("#ADD8E6", s.Pixel(600, 400));
            s.Key("Right");
            s.WaitTitle("Player 3.5 - Two");
            // On page Two the image is gone and the background is white.
            Assert.Equal("#FFFFFF", s.Pixel(110, 110));
        }
    }

    [Fact]
    public void LegacyPagesReadTheLegacyKeys()
    {
        string folder = Pages("legacy");
        // Page one is rewritten with legacy key names; the image shows at the checked pixel only
        // when -l=true makes those keys be read.
        File.WriteAllText(Path.Combine(folder, "p1.txt"), "1\nimgn:pic.png,100,100,tip;type:img;loc:50,60;anims:100,0,False;animh:100,0,False;\n");
        using (var s = new Session("-f=" + folder + " -l=true nosplash"))
            Session.Expect("shown", () => s.Pixel(100, 110) == Green, 20);
    }

    [Fact]
    public void NavigationByKeysButtonsAndPageBox()
    {
        using (var s = new Session("-f=" + Pages("navigation") + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - One");
            // Toolbar buttons sit at multiples of width / 90 on a row 20 px above the bottom edge.
            // For a width of 900, unit is 10 and the button clicked below is at x = 90.
            double unit = s.Width / 90.0;
            int bar = s.Height - 20;
            s.Key("Left");
            Thread.Sleep(1500);
            Assert.Equal("Player 3.5 - One", s.Title);
            s.Key("Right");
            s.WaitTitle("Player 3.5 - Two");
            s.Key("F7");
            s.WaitTitle("Player 3.5 - Three");
            s.Key("F6");
            s.WaitTitle("Player 3.5 - Two");
            s.Click((int)(7 * unit) + 20, bar);
            s.WaitTitle("Player 3.5 - One");
            s.Click((int)(60 * unit) + 20, bar);
            s.WaitTitle("Player 3.5 - Two");
            // The page box starts at 23 units; End plus three BackSpaces clears its number before
            // the new page number is typed.
            s.Click((int)(23 * unit) + 100, bar);
            Session.Run("xdotool", "key --delay 100 End BackSpace BackSpace BackSpace 3 Return");
            s.WaitTitle("Player 3.5 - Three");
            s.Click((int)(23 * unit) + 100, bar);
            Session.Run("xdotool", "key --delay 100 End BackSpace BackSpace BackSpace 1");
            // No Return is sent this time, so clicking further along the bar must apply the typed
            // 1.
            s.Click((int)(23 * unit) + 250, bar);
            s.WaitTitle("Player 3.5 - One");
        }
    }

    [Fact]
    public void UnlockedToolbarHidesAndComesBackOnMouseMove()
    {
        string folder = Pages("toolbar");
        using (var s = new Session("-f=" + folder + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - One");
            int lockX = (int)(s.Width / 90.0) + 20;
            // The pointer moves 5 px above the lock button and then onto it, so the hover shows
            // the tooltip whose title is awaited.
            Session.Run("xdotool", "windowfocus " + s.Main + " sleep 0.2 mousemove " + lockX + " " + (s.Height - 25) + " sleep 0.2 mousemove " + (lockX + 2) + " " + (s.Height - 20));
            Session.Expect("tooltip to unlock", () => s.Windows("^Unlock Toolbar$").Length > 0);
            Thread.Sleep(1000);
            s.Click(lockX, s.Height - 20);
            // After unlocking, the pointer leaves and comes back; the tooltip now reads "Lock
            // Toolbar".
            Session.Run("xdotool", "sleep 0.5 mousemove 400 300 sleep 0.5 mousemove " + lockX + " " + (s.Height - 25) + " sleep 0.2 mousemove " + (lockX + 2) + " " + (s.Height - 20));
            Session.Expect("tooltip to lock", () => s.Windows("^Lock Toolbar$").Length > 0);
            // The corner pixel no longer being Gray means the unlocked toolbar has hidden.
            Session.Expect("hidden", () => s.Pixel(3, s.Height - 3) != Gray, 10);
            Session.Run("xdotool", "mousemove 400 300");
            Session.Expect("shown", () => s.Pixel(3, s.Height - 3) == Gray, 5);
            // Clicking lock again keeps the toolbar shown: it is still Gray 3 s later.
            s.Click((int)(s.Width / 90.0) + 20, s.Height - 20);
            Thread.Sleep(3000);
            Assert.Equal(Gray, s.Pixel(3, s.Height - 3));
        }
        // These flags make the toolbar hide with no mouse action at all.
        using (var s = new Session("-f=" + folder + " -t=false -td=30 nosplash"))
        {
            s.WaitTitle("Player 3.5 - One");
            Session.Expect("hidden", () => s.Pixel(3, s.Height - 3) != Gray, 10);
        }
    }

    [Fact]
    public void F4SwitchesModeAfterConfirmAndShiftF4ReplaysSplash()
    {
        using (var s = new Session("-f=" + Pages("mode") + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - One");
            s.Key("F4");
            // F4 asks for confirmation first; in the other mode, Right leaves the title bare for
            // at least 3 s.
            Assert.NotNull(s.Answer("Return"));
            s.Key("Right");
            Thread.Sleep(3000);
            Assert.Equal("Player 3.5", s.Title);
            s.Key("F4");
            Assert.NotNull(s.Answer("Return"));
            s.Key("Left");
            s.WaitTitle("Player 3.5 - One");
            s.Key("shift+F4");
            Session.Expect("splash", () => s.Width == 880, 10);
            // The splash stops every worker; the main loop starts them again, so keys still turn pages.
            Session.Expect("splash over", () => s.Width != 880, 15);
            s.Key("Right");
            s.WaitTitle("Player 3.5 - Two");
        }
    }

    [Fact]
    public void EscapeExitButtonAndCloseAskBeforeEnding()
    {
        using (var s = new Session("-f=" + Pages("exit") + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - One");
            s.Key("Escape");
            // Escape and window close each ask first; "Tab Return" picks the other button, so the
            // program keeps running.
            Assert.NotNull(s.Answer("Tab Return"));
            s.Close();
            Assert.NotNull(s.Answer("Tab Return"));
            Assert.False(s.Exited(2));
            // The exit button sits at 80 units; answering its dialog with Return ends the program.
            s.Click((int)(80 * s.Width / 90.0) + 20, s.Height - 20);
            Assert.NotNull(s.Answer("Return"));
            Assert.True(s.Exited(10));
        }
    }

    [Fact]
    public void AboutResizeAndDroppingFades()
    {
        // A very long show_animation value keeps the image from reaching full Green within a
        // second, until shift+F3 drops the fade.
        using (var s = new Session("-f=" + Pages("about", "60000,0,True") + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - One");
            Thread.Sleep(1000);
            Assert.NotEqual(Green, s.Pixel(110, 110));
            s.Key("shift+F3");
            Session.Expect("opaque", () => s.Pixel(110, 110) == Green, 5);
            // The about button sits at 73 units; its dialog closes with Return.
            s.Click((int)(73 * s.Width / 90.0) + 20, s.Height - 20);
            Assert.NotNull(s.Answer("Return"));
            // After resizing to 700x500, Gray at (3, 497) shows the toolbar was laid out again
            // along the new bottom edge.
            Session.Run("xdotool", "windowsize " + s.Main + " 700 500");
            Session.Expect("laid out", () => s.Pixel(3, 497) == Gray, 5);
        }
    }
}
