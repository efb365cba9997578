/*
 * Starts Player.exe as a separate process on the test display and drives its function keys and
 * on-screen controls with xdotool. It then checks the windows, files, console output and clipboard
 * contents that result. Pages writes the three-page folder each test opens, and Save fills in a
 * Save As dialog. ExpectRestart and Kill follow a program that ended and started itself again.
 * Tests that expect the program to exit by itself create their sessions outside a using block.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Xunit;

public class FunctionKeyTests
{
    /// <summary>
    /// Folder of the test binaries, the same one Session starts Player.exe from.
    /// </summary>
    static readonly string Here = AppDomain.CurrentDomain.BaseDirectory;

    /// <summary>
    /// Page one has the title One and a red text line at 100,100; firstLine is appended after that
    /// text line, not placed first.
    /// </summary>
    static string Pages(string name, string firstLine = "")
    {
        return Session.Folder(name,
            "1\ntype:title;data:One;\ntype:text;data:Hello,Red,Arial,24;location:100,100;show_animation:100,0,False;hide_animation:100,0,False;\n" + firstLine,
            "2\ntype:title;data:Two;\n", "3\ntype:title;data:Three;\n");
    }

    static void Save(Session s, string keys, string path)
    {
        s.Key(keys);
        // Waits up to 10 s for a Save As window opened since the session began, then 1 s more
        // before typing into it.
        string dialog = Session.Until(() => s.Windows("^Save As$").FirstOrDefault(), 10);
        Thread.Sleep(1000);
        // Types the path at 20 ms per key into the focused dialog; the Return that follows accepts
        // it.
        Session.Run("xdotool", "windowfocus " + dialog + " sleep 0.2 type --delay 20 " + path);
        Session.Run("xdotool", "key Return");
    }

    /// <summary>The window of the program that a restart started, by its title; its process is ended afterwards.</summary>
    static void ExpectRestart(Session s, string folder, string title)
    {
        try
        {
            // The old process must end within 10 s before the title is searched for, so the window
            // found belongs to the restarted program.
            Assert.True(s.Exited(10));
            Session.Expect(title, () => Session.Run("xdotool", "search --name \"^" + title + "$\"") != "", 20);
        }
        finally
        {
            // The folder serves as the pkill pattern, matching the restarted program's command
            // line.
            Kill(folder, title);
        }
    }

    /// <summary>Ends a restarted program and waits until its window is gone, so a later session cannot take its ids.</summary>
    static void Kill(string commandLine, string window)
    {
        Session.Run("pkill", "-f \"" + commandLine + "\"");
        Session.Until(() => Session.Run("xdotool", "search --name \"^" + window + "$\"") == "" ? "gone" : null, 10);
        Thread.Sleep(500);
    }

    [Fact]
    public void F1StartsTheWebLauncherOrSaysItCannot()
    {
        string launcher = Path.Combine(Here, "player_web.exe"), marker = Path.Combine(Path.GetTempPath(), "player-test-web");
        // Without a launcher file, F1 must raise a dialog; Answer closes it with Return.
        File.Delete(launcher);
        File.Delete(marker);
        using (var s = new Session("-f=" + Pages("f1") + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - One");
            s.Key("F1");
            Assert.NotNull(s.Answer("Return"));
            // The second F1 runs a shell script placed as the launcher, and all that script does
            // is touch the marker file.
            File.WriteAllText(launcher, "#!/bin/sh\ntouch " + marker + "\n");
            Session.Run("chmod", "+x " + launcher);
            try
            {
                s.Key("F1");
                Session.Expect("launcher ran", () => File.Exists(marker), 10);
            }
            finally
            {
                // Deleted in finally, so no later test finds a launcher.
                File.Delete(launcher);
            }
        }
    }

    [Fact]
    public void F2SavesTheWindowAndShiftF2ZipsTheData()
    {
        string shot = Path.Combine(Path.GetTempPath(), "player-test-shot.png"), zip = Path.Combine(Path.GetTempPath(), "player-test-data.zip");
        File.Delete(shot);
        File.Delete(zip);
        using (var s = new Session("-f=" + Pages("f2") + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - One");
            s.Key("F2");
            string dialog = Session.Until(() => s.Windows("^Save As$").FirstOrDefault(), 10);
            Thread.Sleep(1000);
            // Escape cancels this first dialog, and the assert below checks that no picture file
            // was written.
            Session.Run("xdotool", "windowfocus " + dialog + " sleep 0.2 key Escape");
            Thread.Sleep(1000);
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "player-test-shot*"));
            Save(s, "F2", shot);
            Session.Expect("saved picture", () => File.Exists(shot), 10);
            Thread.Sleep(500);
            // The saved picture must be exactly as wide as the player window.
            using (var image = Image.FromFile(shot)) Assert.Equal(s.Width, image.Width);
            Save(s, "shift+F2", zip);
            Session.Expect("saved archive", () => File.Exists(zip), 10);
            Thread.Sleep(500);
            // shift+F2 writes an archive of the page files, which must include p2.txt.
            using (var archive = ZipFile.OpenRead(zip)) Assert.Contains(archive.Entries, e => e.Name == "p2.txt");
        }
    }

    [Fact]
    public void F3DebugConsoleShowsCopiesAndClears()
    {
        using (var s = new Session("-f=" + Pages("f3") + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - One");
            Thread.Sleep(500);
            // The debug lines only reach standard output once F3 has been pressed.
            Assert.DoesNotContain("Started Under", s.Output);
            s.Key("F3");
            Session.Expect("start line", () => s.Output.Contains("Player 3.5 Started Under:"));
            s.Key("Right");
            Session.Expect("page lines", () => s.Output.Contains("Unloading Page:1") && s.Output.Contains("Loading Page:2"));
            s.Key("Left");
            s.WaitTitle("Player 3.5 - One");
            // Holding Alt while moving over the text line at 100,100 prints that line's data to
            // the console.
            Session.Run("xdotool", "windowfocus " + s.Main + " sleep 0.2 keydown alt mousemove 110 110 sleep 0.3 mousemove 115 112 sleep 0.3 keyup alt");
            Session.Expect("line data", () => s.Output.Contains("Location (x,y) : 100,100"));
            // Shift+F8 copies the console to the clipboard; xclip runs under a 5 s timeout so that
            // reading the selection cannot stall the test.
            Session.Run("xdotool", "windowfocus " + s.Main + " sleep 0.2 keydown shift keydown F8 sleep 0.3 keyup F8 keyup shift");
            Session.Expect("copied", () => Session.Run("timeout", "5 xclip -o -selection clipboard").Contains("Started Under"));
            // F8 clears the console and the following Shift+F8 copies it again, so the clipboard
            // no longer holds the start line.
            Session.Run("xdotool", "windowfocus " + s.Main + " sleep 0.2 keydown F8 sleep 0.3 keyup F8 sleep 0.3 keydown shift keydown F8 sleep 0.3 keyup F8 keyup shift");
            Session.Expect("cleared", () => !Session.Run("timeout", "5 xclip -o -selection clipboard").Contains("Started Under"));
            s.Key("F3");
            Thread.Sleep(500);
            s.Key("Right");
            s.WaitTitle("Player 3.5 - Two");
            Thread.Sleep(500);
            // After the second F3, the next move to page 2 adds no further output, leaving only
            // the Loading Page:2 line from the first move.
            Assert.Equal(1, s.Output.Split('\n').Count(l => l.StartsWith("Loading Page:2")));
        }
    }

    [Fact]
    public void F5RestartsOnTheSamePageAndF9AsksForData()
    {
        // The space in the folder name is why the -f argument is quoted.
        string folder = Pages("f 5");
        // These sessions are not disposed, since each program ends itself when it restarts.
        var s = new Session("\"-f=" + folder + "\" nosplash");
        s.WaitTitle("Player 3.5 - One");
        s.Key("Right");
        s.WaitTitle("Player 3.5 - Two");
        s.Key("F5");
        ExpectRestart(s, folder, "Player 3.5 - Two");

        s = new Session("\"-f=" + folder + "\" nosplash");
        s.WaitTitle("Player 3.5 - One");
        // Clicks 20 px right of 67/90 of the window width and 20 px above the bottom edge; on a
        // window 900 px wide that is x = 670 + 20 = 690.
        s.Click((int)(67 * s.Width / 90.0) + 20, s.Height - 20);
        ExpectRestart(s, folder, "Player 3.5 - One");

        s = new Session("\"-f=" + folder + "\" nosplash");
        s.WaitTitle("Player 3.5 - One");
        s.Key("shift+F9");
        try
        {
            Assert.True(s.Exited(10));
            // Shift+F9 ends the program and an Open window must appear; the finally block then
            // ends any process whose command line contains 'Player.exe nosplash'.
            Session.Expect("open dialog", () => Session.Run("xdotool", "search --name ^Open$") != "", 20);
        }
        finally
        {
            Kill("Player.exe nosplash", "Open");
        }
    }

    [Fact]
    public void RunLinesStartTheirProgramAndMayRestartOnAPage()
    {
        string marker = Path.Combine(Path.GetTempPath(), "player-test-ran");
        File.Delete(marker);
        // Run data writes each '/' as '//', so a path /a/b is written as //a//b.
        string escaped = marker.Replace("/", "//");
        using (var s = new Session("-f=" + Pages("run", "type:run;data://usr//bin//touch," + escaped + ",true;\n") + " nosplash"))
        {
            s.WaitTitle("Player 3.5 - One");
            Session.Expect("program ran", () => File.Exists(marker));
        }
        // With 3 as the third field instead of true, the program is expected to restart on page
        // Three, which ExpectRestart checks.
        string folder = Pages("runpage", "type:run;data://usr//bin//touch," + escaped + ",3;\n");
        var restarted = new Session("-f=" + folder + " nosplash");
        ExpectRestart(restarted, folder, "Player 3.5 - Three");
    }
}
