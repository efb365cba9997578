// Part of the stand-ins for the Small Basic runtime and its LitDev and FC extensions, written from this
// program's calls: the one window they all draw in. It is a Windows Forms form on a UI thread of its own;
// shapes are painted in ZIndex order, controls are real controls, and event handlers run one at a time on
// an event thread, so a handler may open a dialog or wait while the window keeps responding.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SmallBasic.Library;

namespace Stubs
{
    /// <summary>A shape or a control of the window, under its unique name.</summary>
    internal sealed class Item
    {
        public string Name, Kind, Text = "", Tip = "", MoveSub;
        public Control Control;
        public double X, Y, W, H, Opacity = 100, FromX, FromY, Ms;
        public DateTime Start;
        public bool Visible = true, Events, Over;
        public int Z;
        public long Order;
        public Color Fill, Pen;
        public Font Font;
        public Image Image;
        public int Frames = 1, Frame, FrameMs = 100;
        public bool Repeat = true;

        public PointF Position()
        {
            double t = Ms <= 0 ? 1 : (DateTime.Now - Start).TotalMilliseconds / Ms;
            if (t >= 1) return new PointF((float)X, (float)Y);
            return new PointF((float)(FromX + (X - FromX) * t), (float)(FromY + (Y - FromY) * t));
        }

        public bool Animating { get { return Ms > 0 && (DateTime.Now - Start).TotalMilliseconds < Ms; } }

        public bool Contains(int x, int y)
        {
            if (!Visible || (Control != null && !Control.Visible)) return false;
            var p = Position();
            return x >= p.X && y >= p.Y && x < p.X + W && y < p.Y + H;
        }
    }

    /// <summary>What an event handler sees: the key and modifiers at the moment of the event.</summary>
    internal sealed class Snapshot
    {
        public Keys Key, Modifiers;
    }

    internal static class Engine
    {
        public static readonly object Sync = new object();
        public static Canvas Form;
        public static readonly Dictionary<string, Item> Items = new Dictionary<string, Item>(StringComparer.OrdinalIgnoreCase);
        public static readonly Dictionary<string, Image> Images = new Dictionary<string, Image>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, int> counters = new Dictionary<string, int>();
        static readonly HashSet<Keys> down = new HashSet<Keys>();
        static readonly BlockingCollection<Action> events = new BlockingCollection<Action>();
        [ThreadStatic] public static Snapshot Current;
        static long order;
        public static volatile bool Dirty;
        public static int Paused, MouseX, MouseY, Width = 624, Height = 441;
        public static string Title = "", Focused = "";
        public static Color Background = Color.White, Brush = Color.SlateBlue, Pen = Color.Black;
        public static Image BackImage;
        public static double FontSize = 12;
        public static string FontName = "Tahoma";
        public static bool ExitOnClose = true, CancelClose, CursorHidden;

        public static string NewName(string prefix)
        {
            lock (counters)
            {
                int n;
                counters.TryGetValue(prefix, out n);
                counters[prefix] = ++n;
                return prefix + n;
            }
        }

        /// <summary>Starts the UI thread and its window, once.</summary>
        public static void Ensure()
        {
            if (Form != null) return;
            lock (counters)
            {
                if (Form != null) return;
                var ready = new ManualResetEvent(false);
                var ui = new Thread(() =>
                {
                    var form = new Canvas();
                    var handle = form.Handle;
                    Form = form;
                    ready.Set();
                    Application.Run(form);
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.IsBackground = true;
                ui.Start();
                ready.WaitOne();
                var worker = new Thread(() => { foreach (var a in events.GetConsumingEnumerable()) a(); });
                worker.IsBackground = true;
                worker.Start();
            }
        }

        public static void Ui(Action action)
        {
            Ensure();
            if (Form.InvokeRequired) Form.Invoke(action); else action();
        }

        public static T Ui<T>(Func<T> func)
        {
            T result = default(T);
            Ui(() => { result = func(); });
            return result;
        }

        /// <summary>Shows a dialog owned by the window, then gives the window the keyboard back.</summary>
        public static T Dialog<T>(Func<T> show)
        {
            return Ui(() =>
            {
                T result = show();
                Form.Activate();
                Form.Focus();
                return result;
            });
        }

        /// <summary>Runs a handler on the event thread, with the keys of this moment.</summary>
        public static void Raise(SmallBasicCallback handler, Keys key = Keys.None, Action before = null)
        {
            if (handler == null && before == null) return;
            var snap = new Snapshot { Key = key & Keys.KeyCode, Modifiers = key == Keys.None ? Control.ModifierKeys : key & Keys.Modifiers };
            events.Add(() =>
            {
                Current = snap;
                try
                {
                    if (before != null) before();
                    if (handler != null) handler();
                }
                catch (Exception e) { Console.Error.WriteLine(e); }
                finally { Current = null; }
            });
        }

        public static void KeyPressed(Keys keyData)
        {
            lock (down) down.Add(keyData & Keys.KeyCode);
            Raise(GraphicsWindow.KeyDownHandler, keyData);
        }

        public static void KeyReleased(Keys key)
        {
            // Releasing a key only updates the set of held keys and raises no handler here, unlike
            // Small Basic's GraphicsWindow, which also has a KeyUp event that runs on release.
            lock (down) down.Remove(key);
        }

        /// <summary>Whether a key ("F2", "Shift", "Return" ...) is down: the event's key inside a handler, else the live state.</summary>
        public static bool IsDown(string name)
        {
            var snap = Current;
            Keys modifiers = snap != null ? snap.Modifiers : Control.ModifierKeys | Held(Keys.ShiftKey, Keys.Shift) | Held(Keys.Menu, Keys.Alt);
            if (name.Equals("Shift", StringComparison.OrdinalIgnoreCase)) return (modifiers & Keys.Shift) != 0;
            if (name.Equals("Alt", StringComparison.OrdinalIgnoreCase)) return (modifiers & Keys.Alt) != 0;
            if (name.Equals("Ctrl", StringComparison.OrdinalIgnoreCase) || name.Equals("Control", StringComparison.OrdinalIgnoreCase)) return (modifiers & Keys.Control) != 0;
            Keys key;
            if (!Enum.TryParse(name, true, out key)) return false;
            if (snap != null) return snap.Key == key;
            lock (down) return down.Contains(key);
        }

        static Keys Held(Keys key, Keys modifier)
        {
            lock (down) return down.Contains(key) ? modifier : Keys.None;
        }

        public static Item Get(Primitive name)
        {
            Item item;
            lock (Sync) return Items.TryGetValue(name.ToString(), out item) ? item : null;
        }

        public static string Add(Item item)
        {
            lock (Sync)
            {
                item.Order = ++order;
                Items[item.Name] = item;
                Dirty = true;
            }
            return item.Name;
        }

        public static string AddControl(string prefix, Func<Control> make, Primitive left, Primitive top)
        {
            var item = new Item { Name = NewName(prefix), Kind = prefix, X = (double)Microsoft.SmallBasic.Library.Math.Number(left), Y = (double)Microsoft.SmallBasic.Library.Math.Number(top) };
            Ui(() =>
            {
                var c = make();
                c.Location = new Point((int)item.X, (int)item.Y);
                c.GotFocus += (s, e) => Focused = item.Name;
                c.LostFocus += (s, e) => { if (Focused == item.Name) Focused = ""; };
                c.TextChanged += (s, e) => item.Text = c.Text;
                Form.Controls.Add(c);
                item.Control = c;
                item.Text = c.Text;
                item.W = c.Width;
                item.H = c.Height;
            });
            return Add(item);
        }

        public static Color ParseColor(Primitive value, Color fallback)
        {
            string s = value.ToString().Trim();
            if (s.StartsWith("#"))
            {
                uint argb;
                if (!uint.TryParse(s.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out argb)) return fallback;
                return Color.FromArgb(s.Length == 7 ? (int)(argb | 0xFF000000) : (int)argb);
            }
            var c = Color.FromName(s);
            return c.IsKnownColor ? c : fallback;
        }

        public static Font MakeFont(double size)
        {
            return new Font(FontName, (float)System.Math.Max(1, size), GraphicsUnit.Pixel);
        }

        static readonly Graphics measure = Graphics.FromImage(new Bitmap(1, 1));

        public static void Measure(Item item)
        {
            lock (Sync)
            {
                var size = measure.MeasureString(item.Text, item.Font);
                item.W = size.Width;
                item.H = size.Height;
            }
        }

        public static void Move(Primitive name, double x, double y)
        {
            var item = Get(name);
            if (item == null) return;
            lock (Sync) { item.X = x; item.Y = y; item.Ms = 0; Dirty = true; }
            if (item.Control != null) Ui(() => item.Control.Location = new Point((int)x, (int)y));
        }

        public static void Show(Primitive name, bool visible)
        {
            var item = Get(name);
            if (item == null || (item.Visible == visible && (item.Control == null || item.Control.Visible == visible))) return;
            item.Visible = visible;
            Dirty = true;
            if (item.Control != null) Ui(() => item.Control.Visible = visible);
        }

        public static string AddImage(Image image, string kind)
        {
            if (image == null) return "";
            var item = new Item { Name = NewName(kind), Kind = kind, Image = image, W = image.Width, H = image.Height };
            return Add(item);
        }

        public static Image FindImage(Primitive nameOrPath)
        {
            Image image;
            lock (Sync) if (Images.TryGetValue(nameOrPath.ToString(), out image)) return image;
            return Load(nameOrPath);
        }

        public static Image Load(Primitive path)
        {
            try { return Image.FromStream(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(File.Local(path)))); }
            catch (Exception) { return null; }
        }

        public static string Register(Image image, string prefix)
        {
            if (image == null) return "";
            string name = NewName(prefix);
            lock (Sync) Images[name] = image;
            return name;
        }

        /// <summary>Paints the background and every visible shape in ZIndex order.</summary>
        public static void Render(Graphics g, Size size)
        {
            lock (Sync)
            {
                g.Clear(Background);
                if (BackImage != null) g.DrawImage(BackImage, 0, 0, size.Width, size.Height);
                // Only three cases get painted below: rectangles, text, and shapes that carry an
                // image. Any other kind without an image is skipped, whereas Small Basic also
                // draws ellipses, lines and triangles.
                foreach (var item in Items.Values.Where(i => i.Control == null && i.Visible && i.Opacity > 0).OrderBy(i => i.Z).ThenBy(i => i.Order))
                {
                    var p = item.Position();
                    int alpha = (int)(255 * System.Math.Min(100, item.Opacity) / 100);
                    if (item.Kind == "Rectangle")
                    {
                        using (var b = new SolidBrush(Color.FromArgb(item.Fill.A * alpha / 255, item.Fill))) g.FillRectangle(b, p.X, p.Y, (float)item.W, (float)item.H);
                        using (var pen = new System.Drawing.Pen(Color.FromArgb(item.Pen.A * alpha / 255, item.Pen), 2)) g.DrawRectangle(pen, p.X + 1, p.Y + 1, (float)item.W - 2, (float)item.H - 2);
                    }
                    else if (item.Kind == "Text")
                    {
                        using (var b = new SolidBrush(Color.FromArgb(item.Fill.A * alpha / 255, item.Fill))) g.DrawString(item.Text, item.Font, b, p.X, p.Y);
                    }
                    else if (item.Image != null)
                    {
                        if (item.Frames > 1) item.Image.SelectActiveFrame(FrameDimension.Time, item.Frame);
                        var rect = new Rectangle((int)p.X, (int)p.Y, (int)item.W, (int)item.H);
                        if (alpha >= 255) g.DrawImage(item.Image, rect);
                        else using (var attributes = new ImageAttributes())
                        {
                            attributes.SetColorMatrix(new ColorMatrix { Matrix33 = alpha / 255f });
                            g.DrawImage(item.Image, rect, 0, 0, item.Image.Width, item.Image.Height, GraphicsUnit.Pixel, attributes);
                        }
                    }
                }
            }
        }

        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] static extern bool XQueryPointer(IntPtr display, IntPtr window, out IntPtr root, out IntPtr child, out int rootX, out int rootY, out int x, out int y, out uint mask);
        static IntPtr display;
        public static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;

        /// <summary>The pointer on the screen. Under Mono it is asked of the root window on a connection of
        /// the UI thread's own: Mono's Cursor.Position grabs the X server and never ends when a window under
        /// the pointer goes away meanwhile, which stops every X client.</summary>
        static Point ScreenPointer()
        {
            if (!OnMono) return Cursor.Position;
            if (display == IntPtr.Zero) display = XOpenDisplay(IntPtr.Zero);
            IntPtr root, child;
            int x, y, windowX, windowY;
            uint mask;
            XQueryPointer(display, XDefaultRootWindow(display), out root, out child, out x, out y, out windowX, out windowY, out mask);
            return new Point(x, y);
        }

        /// <summary>Runs every 20 ms on the UI thread: pointer, animations, hovering and repainting.</summary>
        public static void Tick()
        {
            var pointer = Form.PointToClient(ScreenPointer());
            bool moved = pointer.X != MouseX || pointer.Y != MouseY;
            MouseX = pointer.X;
            MouseY = pointer.Y;
            string tip = "";
            lock (Sync)
            {
                foreach (var item in Items.Values)
                {
                    if (item.Ms > 0)
                    {
                        Dirty = true;
                        if (!item.Animating) item.Ms = 0;
                    }
                    var player = item.Control as LitDev.MediaPlayer;
                    if (player != null) player.Check();
                    if (item.Frames > 1 && item.Visible)
                    {
                        int frame = (int)((DateTime.Now - item.Start).TotalMilliseconds / item.FrameMs);
                        frame = item.Repeat ? frame % item.Frames : System.Math.Min(frame, item.Frames - 1);
                        if (frame != item.Frame) { item.Frame = frame; Dirty = true; }
                    }
                    bool over = item.Contains(MouseX, MouseY);
                    if (over && item.Tip != "" && item.Control == null) tip = item.Tip;
                    if (over && moved && item.MoveSub != null) FC.FCControls.RaiseMove(item.Name, item.MoveSub);
                    if (over != item.Over && item.Events) LitDev.LDShapes.Raise(item.Name, over ? "MouseEnter" : "MouseLeave");
                    item.Over = over;
                }
            }
            if (Form.Tips.GetToolTip(Form) != tip) Form.Tips.SetToolTip(Form, tip);
            if (Dirty && Paused == 0)
            {
                Dirty = false;
                Form.Invalidate();
            }
        }

        /// <summary>The topmost shape with events under the pointer, for a mouse button on the window.</summary>
        public static void Pointer(string type, Point at)
        {
            MouseX = at.X;
            MouseY = at.Y;
            Item hit;
            lock (Sync) hit = Items.Values.Where(i => i.Control == null && i.Events && i.Contains(MouseX, MouseY)).OrderBy(i => i.Z).ThenBy(i => i.Order).LastOrDefault();
            if (hit != null) LitDev.LDShapes.Raise(hit.Name, type);
        }
    }

    internal sealed class Canvas : Form
    {
        public readonly ToolTip Tips = new ToolTip();
        Bitmap frame;

        public Canvas()
        {
            DoubleBuffered = true;
            KeyPreview = true;
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(Engine.Width, Engine.Height);
            var timer = new System.Windows.Forms.Timer { Interval = 20 };
            timer.Tick += (s, e) => Engine.Tick();
            timer.Start();
            MouseDown += (s, e) => Engine.Pointer("MouseDown", e.Location);
            MouseUp += (s, e) => Engine.Pointer("MouseUp", e.Location);
        }

        protected override void OnResize(EventArgs e)
        {
            Engine.Width = ClientSize.Width;
            Engine.Height = ClientSize.Height;
            Engine.Dirty = true;
            base.OnResize(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Engine.KeyPressed(keyData);
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Engine.KeyReleased(e.KeyCode);
            base.OnKeyUp(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (Engine.CancelClose) e.Cancel = true;
            if (Engine.CancelClose || !Engine.ExitOnClose) Engine.Raise(LitDev.LDGraphicsWindow.ClosingHandler);
            else Environment.Exit(0);
            base.OnFormClosing(e);
        }

        /// <summary>While updates are paused, the last frame stays on screen.</summary>
        protected override void OnPaintBackground(PaintEventArgs e) { }

        protected override void OnPaint(PaintEventArgs e)
        {
            var size = ClientSize;
            if (Engine.Paused == 0 || frame == null)
            {
                if (frame == null || frame.Size != size)
                {
                    if (frame != null) frame.Dispose();
                    frame = new Bitmap(System.Math.Max(1, size.Width), System.Math.Max(1, size.Height));
                }
                using (var g = Graphics.FromImage(frame)) Engine.Render(g, size);
            }
            e.Graphics.DrawImage(frame, 0, 0);
        }
    }
}
