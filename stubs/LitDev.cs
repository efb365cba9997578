// Stand-in for the LitDev extension library, written from this program's calls. Its window members draw on
// the Small Basic stand-in's engine (Engine.cs); its media player is in LitDev.Media.cs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Microsoft.SmallBasic.Library;
using Stubs;
using SBFile = Microsoft.SmallBasic.Library.File;
using SBMath = Microsoft.SmallBasic.Library.Math;

namespace LitDev
{
    public static class LDQueue
    {
        static readonly Dictionary<string, Queue<Primitive>> queues = new Dictionary<string, Queue<Primitive>>(StringComparer.OrdinalIgnoreCase);

        static Queue<Primitive> Named(Primitive name)
        {
            Queue<Primitive> queue;
            if (!queues.TryGetValue(name.ToString(), out queue)) queues[name.ToString()] = queue = new Queue<Primitive>();
            return queue;
        }

        public static void Enqueue(Primitive queueName, Primitive value)
        {
            lock (queues) Named(queueName).Enqueue(value);
        }

        public static Primitive Dequeue(Primitive queueName)
        {
            lock (queues)
            {
                var queue = Named(queueName);
                return queue.Count > 0 ? queue.Dequeue() : new Primitive("");
            }
        }

        public static Primitive GetCount(Primitive queueName)
        {
            lock (queues) return Named(queueName).Count;
        }
    }

    public static class LDFile
    {
        public static Primitive Exists(Primitive path)
        {
            string local = SBFile.Local(path);
            return local != "" && (System.IO.File.Exists(local) || Directory.Exists(local));
        }

        public static Primitive GetFile(Primitive path) { return Path.GetFileNameWithoutExtension(SBFile.Local(path)); }
        public static Primitive GetExtension(Primitive path) { return Path.GetExtension(SBFile.Local(path)).TrimStart('.'); }

        public static Primitive Length(Primitive path)
        {
            try { return System.IO.File.ReadAllLines(SBFile.Local(path)).Length; }
            catch (Exception) { return 0; }
        }

        /// <summary>The length in ms of a RIFF WAVE file, from its header; 0 for any other file.</summary>
        public static Primitive MusicPlayTime(Primitive path)
        {
            return LDControls.WaveLength(SBFile.Local(path));
        }

        public static Primitive DocumentsFolder { get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); } }
        public static Primitive TempFolder { get { return Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar); } }
    }

    public static class LDZip
    {
        public static Primitive Zip(Primitive zipFile, Primitive files)
        {
            try
            {
                string local = SBFile.Local(zipFile);
                if (System.IO.File.Exists(local)) System.IO.File.Delete(local);
                using (var archive = ZipFile.Open(local, ZipArchiveMode.Create))
                {
                    foreach (var key in files.Keys)
                    {
                        string file = SBFile.Local(files[key]);
                        archive.CreateEntryFromFile(file, Path.GetFileName(file));
                    }
                }
                return "";
            }
            catch (Exception e) { return e.Message; }
        }

        public static Primitive UnZip(Primitive zipFile, Primitive directory)
        {
            try
            {
                ZipFile.ExtractToDirectory(SBFile.Local(zipFile), SBFile.Local(directory));
                return "";
            }
            catch (Exception e) { return e.Message; }
        }
    }

    public static class LDUtilities
    {
        public static Primitive ShowErrors { get; set; }
        public static Primitive ShowFileErrors { get; set; }
        public static Primitive ShowNoShapeErrors { get; set; }

        public static Primitive IsNumber(Primitive value)
        {
            decimal d;
            return value.TryNumber(out d);
        }

        public static Primitive KeyDown(Primitive key) { return Engine.IsDown(key.ToString()); }
    }

    public static class LDProcess
    {
        public static Primitive Start(Primitive path, Primitive arguments)
        {
            try { return Process.Start(new ProcessStartInfo(SBFile.Local(path), arguments.ToString()) { UseShellExecute = false }).Id; }
            catch (Exception) { return -1; }
        }
    }

    public static class LDGraphicsWindow
    {
        internal static SmallBasicCallback ClosingHandler;
        public static event SmallBasicCallback Closing { add { ClosingHandler += value; } remove { ClosingHandler -= value; } }

        public static Primitive State
        {
            get { return Engine.Ui(() => (int)Engine.Form.WindowState); }
            set { var state = (FormWindowState)(int)SBMath.Number(value); Engine.Ui(() => Engine.Form.WindowState = state); }
        }

        public static Primitive Icon
        {
            get { return ""; }
            set { try { var icon = new Icon(SBFile.Local(value)); Engine.Ui(() => Engine.Form.Icon = icon); } catch (Exception) { } }
        }

        public static Primitive TopMost
        {
            get { return Engine.Ui(() => Engine.Form.TopMost); }
            set { bool on = value; Engine.Ui(() => Engine.Form.TopMost = on); }
        }

        public static Primitive ExitOnClose { get { return Engine.ExitOnClose; } set { Engine.ExitOnClose = value; } }
        public static Primitive CancelClose { get { return Engine.CancelClose; } set { Engine.CancelClose = value; } }

        public static void SetActive() { Engine.Ui(() => Engine.Form.Activate()); }
        public static void PauseUpdates() { Engine.Paused = 1; }
        public static void ResumeUpdates() { Engine.Paused = 0; Engine.Dirty = true; }

        public static void BackgroundImage(Primitive imageName)
        {
            var image = Engine.FindImage(imageName);
            lock (Engine.Sync) Engine.BackImage = image;
            Engine.Dirty = true;
        }

        public static Primitive Capture(Primitive window, Primitive includeBorder)
        {
            var size = new Size(Engine.Width, Engine.Height);
            var bitmap = new Bitmap(size.Width, size.Height);
            using (var g = Graphics.FromImage(bitmap)) Engine.Render(g, size);
            return Engine.Register(bitmap, "ImageList");
        }

        /// <summary>
        /// Does nothing in this stub, unlike LitDev, which changes how the title-bar buttons of the
        /// window with that title behave.
        /// </summary>
        public static void ExitButtonMode(Primitive windowTitle, Primitive mode) { }
    }

    public static class LDShapes
    {
        internal static SmallBasicCallback EventHandler;
        public static event SmallBasicCallback ShapeEvent { add { EventHandler += value; } remove { EventHandler -= value; } }
        static string lastShape = "", lastType = "";
        public static Primitive LastEventShape { get { return lastShape; } }
        public static Primitive LastEventType { get { return lastType; } }

        internal static void Raise(string name, string type)
        {
            Engine.Raise(EventHandler, Keys.None, () => { lastShape = name; lastType = type; });
        }

        public static void ZIndex(Primitive shapeName, Primitive index)
        {
            var item = Engine.Get(shapeName);
            if (item == null) return;
            item.Z = (int)SBMath.Number(index);
            Engine.Dirty = true;
        }

        public static void BrushColour(Primitive shapeName, Primitive colour)
        {
            var item = Engine.Get(shapeName);
            if (item == null) return;
            item.Fill = Engine.ParseColor(colour, item.Fill);
            Engine.Dirty = true;
        }

        /// <summary>The outline of a rectangle, the letters of a text.</summary>
        public static void PenColour(Primitive shapeName, Primitive colour)
        {
            var item = Engine.Get(shapeName);
            if (item == null) return;
            if (item.Kind == "Text") item.Fill = Engine.ParseColor(colour, item.Fill);
            else item.Pen = Engine.ParseColor(colour, item.Pen);
            Engine.Dirty = true;
        }

        public static void SetSize(Primitive shapeName, Primitive width, Primitive height) { Controls.SetSize(shapeName, width, height); }
        public static Primitive GetLeft(Primitive shapeName) { return Shapes.GetLeft(shapeName); }
        public static Primitive GetTop(Primitive shapeName) { return Shapes.GetTop(shapeName); }

        public static Primitive Width(Primitive shapeName)
        {
            var item = Engine.Get(shapeName);
            return item == null ? 0 : (int)item.W;
        }

        public static Primitive Height(Primitive shapeName)
        {
            var item = Engine.Get(shapeName);
            return item == null ? 0 : (int)item.H;
        }

        public static Primitive AddAnimatedGif(Primitive imageFile, Primitive repeat)
        {
            var image = Engine.Load(imageFile);
            if (image == null) return "";
            var item = new Item { Name = Engine.NewName("AnimatedGif"), Kind = "AnimatedGif", Image = image, W = image.Width, H = image.Height, Start = DateTime.Now, Repeat = repeat };
            try
            {
                item.Frames = image.GetFrameCount(FrameDimension.Time);
                var delay = image.GetPropertyItem(0x5100).Value;
                item.FrameMs = System.Math.Max(20, BitConverter.ToInt32(delay, 0) * 10);
            }
            catch (Exception) { }
            return Engine.Add(item);
        }

        public static void SetImage(Primitive shapeName, Primitive imageName)
        {
            var item = Engine.Get(shapeName);
            var image = Engine.FindImage(imageName);
            if (item == null || image == null) return;
            lock (Engine.Sync) item.Image = image;
            Engine.Dirty = true;
        }

        /// <summary>Mouse down, up, enter and leave over the shape or control raise ShapeEvent from now on.</summary>
        public static void SetShapeEvent(Primitive shapeName)
        {
            // Only controls get handlers in this stub, and only for MouseDown and MouseUp, so
            // drawn shapes and mouse enter or leave never raise ShapeEvent. LitDev also reports
            // these for shapes.
            var item = Engine.Get(shapeName);
            if (item == null || item.Events) return;
            item.Events = true;
            if (item.Control != null) Engine.Ui(() =>
            {
                item.Control.MouseDown += (s, e) => Raise(item.Name, "MouseDown");
                item.Control.MouseUp += (s, e) => Raise(item.Name, "MouseUp");
            });
        }
    }

    public static partial class LDControls
    {
        public static Primitive AddProgressBar(Primitive width, Primitive height, Primitive orientation)
        {
            // The orientation argument is ignored in this stub, so the bar is always the default
            // horizontal one. LitDev can also make vertical bars.
            return Engine.AddControl("ProgressBar", () => new ProgressBar { Width = (int)SBMath.Number(width), Height = (int)SBMath.Number(height) }, 0, 0);
        }

        public static void ProgressBarValue(Primitive progressBarName, Primitive value)
        {
            var item = Engine.Get(progressBarName);
            var bar = item == null ? null : item.Control as ProgressBar;
            if (bar == null) return;
            int v = (int)System.Math.Max(0, System.Math.Min(100, SBMath.Number(value)));
            Engine.Ui(() => bar.Value = v);
        }

        public static void TextBoxReadOnly(Primitive textBoxName, Primitive readOnly)
        {
            var item = Engine.Get(textBoxName);
            var box = item == null ? null : item.Control as TextBox;
            bool on = readOnly;
            if (box != null && box.ReadOnly != on) Engine.Ui(() => box.ReadOnly = on);
        }
    }

    public static class LDCursors
    {
        static void Set(Cursor cursor) { Engine.Ui(() => Engine.Form.Cursor = cursor); }
        public static void Wait() { Set(Cursors.WaitCursor); }
        public static void Starting() { Set(Cursors.AppStarting); }
        public static void Arrow() { Set(Cursors.Default); }
    }

    public static class LDFocus
    {
        public static Primitive GetFocus() { return Engine.Focused; }
        public static Primitive IsFocus(Primitive controlName) { return Engine.Focused != "" && Engine.Focused == controlName.ToString(); }

        public static void SetFocus(Primitive controlName)
        {
            var item = Engine.Get(controlName);
            if (item != null && item.Control != null) Engine.Ui(() => item.Control.Focus());
        }
    }

    public static class LDDialogs
    {
        /// <summary>The chosen file, or "" when cancelled. The filter is the Windows Forms one, as given.</summary>
        public static Primitive OpenFile(Primitive filter, Primitive initialDirectory)
        {
            return Engine.Dialog(() =>
            {
                using (var dialog = new OpenFileDialog { Filter = filter.ToString(), InitialDirectory = SBFile.Local(initialDirectory) })
                    return dialog.ShowDialog(Engine.Form) == DialogResult.OK ? dialog.FileName : "";
            });
        }

        /// <summary>A bare extension ("png") becomes the filter for that extension; "" when cancelled.</summary>
        public static Primitive SaveFile(Primitive filter, Primitive initialDirectory)
        {
            string f = filter.ToString();
            if (!f.Contains("|")) f = f + " files (*." + f + ")|*." + f;
            return Engine.Dialog(() =>
            {
                using (var dialog = new SaveFileDialog { Filter = f, InitialDirectory = SBFile.Local(initialDirectory) })
                    return dialog.ShowDialog(Engine.Form) == DialogResult.OK ? dialog.FileName : "";
            });
        }

        public static Primitive Confirm(Primitive message, Primitive title)
        {
            return Engine.Dialog(() => MessageBox.Show(Engine.Form, message.ToString(), title.ToString(), MessageBoxButtons.YesNo) == DialogResult.Yes ? "Yes" : "No");
        }

        public static void ToolTip(Primitive shapeName, Primitive tip)
        {
            var item = Engine.Get(shapeName);
            if (item == null) return;
            item.Tip = tip.ToString();
            if (item.Control != null) Engine.Ui(() => Engine.Form.Tips.SetToolTip(item.Control, item.Tip));
        }
    }

    public static class LDImage
    {
        public static void SaveAs(Primitive imageName, Primitive fileName)
        {
            var image = Engine.FindImage(imageName);
            // This stub always writes PNG, whatever the file name's extension, whereas LitDev
            // picks the format from the extension.
            if (image != null) lock (Engine.Sync) image.Save(SBFile.Local(fileName), ImageFormat.Png);
        }
    }

    public static class LDSound
    {
        public static void Beep() { System.Media.SystemSounds.Beep.Play(); }
    }

    public static class LDColours
    {
        public static Primitive Blue { get { return "Blue"; } }
        public static Primitive BlueViolet { get { return "BlueViolet"; } }
        public static Primitive Gray { get { return "Gray"; } }
        public static Primitive OrangeRed { get { return "OrangeRed"; } }
        public static Primitive White { get { return "White"; } }

        /// <summary>The colour as "#AARRGGBB" with the given opacity, 0 to 255.</summary>
        public static Primitive SetOpacity(Primitive colour, Primitive opacity)
        {
            var c = Engine.ParseColor(colour, Color.Black);
            int a = (int)System.Math.Max(0, System.Math.Min(255, SBMath.Number(opacity)));
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", a, c.R, c.G, c.B);
        }
    }
}
