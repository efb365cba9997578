using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>Player.exe started as a user starts it, on the test's display, driven with xdotool.</summary>
sealed class Session : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    readonly string[] before = Run("xdotool", "search --name .").Split('\n');
    public string Main { get; private set; }

    public Session(string arguments)
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player.exe");
        process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine("stderr: " + e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        Main = Until(() => Windows("^Player 3\\.5").FirstOrDefault(), 40);
        Xunit.Assert.True(Main != null, "no window: " + Output);
    }

    /// <summary>A folder of page files, one per text.</summary>
    public static string Folder(string name, params string[] pages)
    {
        string folder = Path.Combine(Path.GetTempPath(), "player-test-" + name);
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Directory.CreateDirectory(folder);
        for (int n = 0; n < pages.Length; n++) File.WriteAllText(Path.Combine(folder, "p" + (n + 1) + ".txt"), pages[n]);
        return folder;
    }

    /// <summary>A silent 8 kHz, 8-bit mono RIFF WAVE file of that many seconds.</summary>
    public static void Wave(string path, double seconds)
    {
        int data = (int)(8000 * seconds);
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(data); w.Write(Enumerable.Repeat((byte)128, data).ToArray());
        }
    }

    /// <summary>Presses and releases the mouse at a point, holding Shift when asked.</summary>
    public void Press(int x, int y, bool shift = false)
    {
        Run("xdotool", "windowfocus " + Main + " sleep 0.2 mousemove " + x + " " + y + " sleep 0.2" + (shift ? " keydown shift" : "") +
            " mousedown 1 sleep 0.3 mouseup 1 sleep 0.3" + (shift ? " keyup shift" : ""));
    }

    public static string Run(string program, string arguments)
    {
        var p = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        var text = p.StandardOutput.ReadToEndAsync();
        if (!p.WaitForExit(20000)) p.Kill();
        return text.Result.Trim();
    }

    public static T Until<T>(Func<T> probe, double seconds) where T : class
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (true)
        {
            var value = probe();
            if (value != null || DateTime.Now > end) return value;
            Thread.Sleep(100);
        }
    }

    /// <summary>Waits until the condition holds, and fails naming it.</summary>
    public static void Expect(string what, Func<bool> condition, double seconds = 5)
    {
        Xunit.Assert.True(Until(() => condition() ? what : null, seconds) != null, "not seen: " + what);
    }

    /// <summary>The windows opened since this session started whose name matches, oldest first.</summary>
    public string[] Windows(string name)
    {
        return Run("xdotool", "search --name \"" + name + "\"").Split('\n').Except(before)
            .Where(w => w != "" && Regex.IsMatch(Run("xdotool", "getwindowname " + w), name)).OrderBy(w => long.Parse(w)).ToArray();
    }

    public string Title { get { return Run("xdotool", "getwindowname " + Main); } }
    public string Output { get { lock (output) return output.ToString(); } }
    /// <summary>Whether the program ended; once it has, its windows are gone too, so a later session cannot take their ids.</summary>
    public bool Exited(double seconds)
    {
        if (!process.WaitForExit((int)(seconds * 1000))) return false;
        var left = Windows(".");
        Until(() => left.All(w => Run("xdotool", "getwindowname " + w) == "") ? "gone" : null, 10);
        return true;
    }

    /// <summary>Waits until the window has this title, and fails with the title it has.</summary>
    public void WaitTitle(string title, double seconds = 20)
    {
        if (Until(() => Title == title ? title : null, seconds) == null)
            Xunit.Assert.True(false, "title '" + Title + "' of " + Main + " among " + string.Join(",", Windows(".")) + ", output: " + Output.Substring(Math.Max(0, Output.Length - 2000)));
    }

    /// <summary>Presses keys ("F7", "shift+F4") in the main window.</summary>
    public void Key(params string[] keys)
    {
        Run("xdotool", "windowfocus " + Main + " sleep 0.2 key --delay 100 " + string.Join(" ", keys));
    }

    /// <summary>Answers the newest dialog with keys ("Return" for the first button, "Tab Return" for the second).</summary>
    public string Answer(string keys)
    {
        string dialog = Until(() => Windows("^Player 3\\.5").Skip(1).LastOrDefault(), 20);
        if (dialog == null) return null;
        Thread.Sleep(500);
        Run("xdotool", "windowfocus " + dialog + " sleep 0.2 key --delay 100 " + keys);
        return dialog;
    }

    public void Click(int x, int y) { Run("xdotool", "mousemove " + x + " " + y + " sleep 0.2 click 1"); }

    public int Width { get { return Size(0); } }
    public int Height { get { return Size(1); } }

    int Size(int index)
    {
        string geometry = Run("xdotool", "getwindowgeometry " + Main);
        return int.Parse(geometry.Split('\n')[2].Split(':')[1].Trim().Split('x')[index]);
    }

    /// <summary>The colours on screen in a crop of it ("WxH+X+Y"), row by row, as "#RRGGBB" ("" where none is read).</summary>
    static string[] Colours(string crop)
    {
        return Run("import", "-window root -crop " + crop + " -depth 8 txt:-").Split('\n').Skip(1)
            .Select(l => l.IndexOf('#') < 0 ? "" : l.Substring(l.IndexOf('#'), 7)).ToArray();
    }

    /// <summary>The colour on screen at a point of the window's drawing area, as "#RRGGBB".</summary>
    public string Pixel(int x, int y) { return Colours("1x1+" + x + "+" + y).LastOrDefault() ?? ""; }

    /// <summary>The colours of one row of the screen, from x = 0 to 879.</summary>
    public string[] Row(int y) { return Colours("880x1+0+" + y); }

    [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
    [DllImport("libX11.so.6")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
    [DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] xevent);
    [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);

    /// <summary>Asks the window to close, as a window manager's close button does (WM_DELETE_WINDOW).</summary>
    public void Close()
    {
        IntPtr display = XOpenDisplay(IntPtr.Zero);
        var window = new IntPtr(long.Parse(Main));
        // XClientMessageEvent on 64 bits: type, serial, send_event, display, window, message_type, format, data.
        var e = new long[24];
        e[0] = 33;
        e[3] = (long)display;
        e[4] = (long)window;
        e[5] = (long)XInternAtom(display, "WM_PROTOCOLS", false);
        e[6] = 32;
        e[7] = (long)XInternAtom(display, "WM_DELETE_WINDOW", false);
        XSendEvent(display, window, false, IntPtr.Zero, e);
        XCloseDisplay(display);
    }

    public void Dispose()
    {
        if (!process.HasExited) process.Kill();
        Exited(10);
    }
}
