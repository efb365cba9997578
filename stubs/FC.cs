// Stand-in for the FC extension library, written from this program's calls: subroutines on threads of
// their own, dialogs, keyboard, mouse-over, clipboard and drawing on images.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SmallBasic.Library;
using Stubs;
using SBMath = Microsoft.SmallBasic.Library.Math;

namespace FC
{
    public static class FCExtensions
    {
        static readonly Dictionary<int, Thread> threads = new Dictionary<int, Thread>();
        static int last;
        static Type program;

        /// <summary>The program's subroutine of that name, matched without regard to case.</summary>
        internal static MethodInfo Subroutine(string name)
        {
            if (program == null) program = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("_SmallBasicProgram")).FirstOrDefault(t => t != null);
            return program == null ? null : program.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetParameters().Length == 0 && m.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Runs the subroutine on a thread of its own; the id is 1 or more, 0 when there is no such subroutine.</summary>
        public static Primitive AsyncCall(Primitive subroutineName)
        {
            var method = Subroutine(subroutineName.ToString());
            if (method == null) return 0;
            var thread = new Thread(() =>
            {
                try { method.Invoke(null, null); }
                catch (ThreadAbortException) { }
                catch (Exception e) { Console.Error.WriteLine(e); }
            });
            thread.IsBackground = true;
            lock (threads) threads[++last] = thread;
            thread.Start();
            return last;
        }

        static Thread Find(Primitive id)
        {
            Thread thread;
            lock (threads) return threads.TryGetValue((int)SBMath.Number(id), out thread) ? thread : null;
        }

        public static Primitive AsyncIsRunning(Primitive id)
        {
            var thread = Find(id);
            return thread != null && thread.IsAlive;
        }

        public static void AsyncStop(Primitive id)
        {
            var thread = Find(id);
            if (thread != null && thread != Thread.CurrentThread && thread.IsAlive) thread.Abort();
        }

        public static void AsyncStopAll()
        {
            List<int> ids;
            lock (threads) ids = threads.Keys.ToList();
            foreach (var id in ids) AsyncStop(id);
        }
    }

    public static class FCDialogs
    {
        public static Primitive T_PromptDialogTitle { get; set; }
        public static Primitive T_ErrorDialogTitle { get; set; }
        public static Primitive T_InformationDialogTitle { get; set; }

        static DialogResult Show(Primitive text, Primitive title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Engine.Dialog(() => MessageBox.Show(Engine.Form, text.ToString(), title.ToString(), buttons, icon));
        }

        public static void ShowMessageAsError(Primitive text) { Show(text, T_ErrorDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error); }
        public static void ShowMessageAsInformation(Primitive text) { Show(text, T_InformationDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Information); }

        public static Primitive AskForYesNo(Primitive text)
        {
            return Show(text, T_PromptDialogTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes ? "Yes" : "No";
        }
    }

    public static class FCKeyboard
    {
        public static Primitive IsAltPressed { get { return Engine.IsDown("Alt"); } }
    }

    public static class FCControls
    {
        static string lastSource = "";
        public static Primitive LastEventSource { get { return lastSource; } }

        public static Primitive IsMoveOver(Primitive controlName)
        {
            var item = Engine.Get(controlName);
            return item != null && item.Contains(Engine.MouseX, Engine.MouseY);
        }

        /// <summary>The subroutine runs whenever the pointer moves over the shape.</summary>
        public static void RegisterMouseMoveEvent(Primitive controlName, Primitive subroutineName)
        {
            var item = Engine.Get(controlName);
            if (item != null) item.MoveSub = subroutineName.ToString();
        }

        internal static void RaiseMove(string name, string subroutine)
        {
            var method = FCExtensions.Subroutine(subroutine);
            if (method != null) Engine.Raise(() => method.Invoke(null, null), Keys.None, () => lastSource = name);
        }
    }

    public static class FCClipboard
    {
        public static void SetText(Primitive text)
        {
            string value = text.ToString();
            Engine.Ui(() => { if (value == "") Clipboard.Clear(); else Clipboard.SetText(value); });
        }
    }

    /// <summary>Drawing on a copy of an image, which GenerateImage turns into a new image.</summary>
    public static class FCDrawings
    {
        static readonly Dictionary<string, Bitmap> copies = new Dictionary<string, Bitmap>();

        static Bitmap Copy(Primitive graphicsName)
        {
            Bitmap bitmap;
            lock (copies) return copies.TryGetValue(graphicsName.ToString(), out bitmap) ? bitmap : null;
        }

        public static Primitive CreateGraphicsFromImage(Primitive imageName)
        {
            var image = Engine.FindImage(imageName);
            if (image == null) return "";
            Bitmap bitmap;
            lock (Engine.Sync) bitmap = new Bitmap(image);
            string name = Engine.NewName("Graphics");
            lock (copies) copies[name] = bitmap;
            return name;
        }

        static void Draw(Primitive graphicsName, Primitive colour, Primitive width, Action<Graphics, Pen> draw)
        {
            var bitmap = Copy(graphicsName);
            if (bitmap == null) return;
            using (var g = Graphics.FromImage(bitmap))
            using (var pen = new Pen(Engine.ParseColor(colour, Color.Black), (float)SBMath.Number(width)))
                draw(g, pen);
        }

        public static void DrawLine(Primitive graphicsName, Primitive colour, Primitive width, Primitive x1, Primitive y1, Primitive x2, Primitive y2)
        {
            Draw(graphicsName, colour, width, (g, pen) => g.DrawLine(pen, (float)SBMath.Number(x1), (float)SBMath.Number(y1), (float)SBMath.Number(x2), (float)SBMath.Number(y2)));
        }

        public static void DrawRectangle(Primitive graphicsName, Primitive colour, Primitive width, Primitive x, Primitive y, Primitive w, Primitive h)
        {
            Draw(graphicsName, colour, width, (g, pen) => g.DrawRectangle(pen, (float)SBMath.Number(x), (float)SBMath.Number(y), (float)SBMath.Number(w), (float)SBMath.Number(h)));
        }

        public static Primitive GenerateImage(Primitive graphicsName)
        {
            var bitmap = Copy(graphicsName);
            return bitmap == null ? "" : Engine.Register(new Bitmap(bitmap), "ImageList");
        }

        public static void ReleaseGraphics(Primitive graphicsName)
        {
            var bitmap = Copy(graphicsName);
            lock (copies) copies.Remove(graphicsName.ToString());
            if (bitmap != null) bitmap.Dispose();
        }
    }
}
