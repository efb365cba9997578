// Stand-in for the Small Basic runtime's window (Microsoft.SmallBasic.Library), written from this
// program's calls: GraphicsWindow, Shapes, Controls, ImageList, Desktop and Mouse, on the engine in Engine.cs.
using System.Drawing;
using System.Windows.Forms;
using Stubs;

namespace Microsoft.SmallBasic.Library
{
    public static class GraphicsWindow
    {
        internal static SmallBasicCallback KeyDownHandler;
        public static event SmallBasicCallback KeyDown { add { KeyDownHandler += value; } remove { KeyDownHandler -= value; } }

        public static void Show() { Engine.Ensure(); }

        public static Primitive Title
        {
            get { return Engine.Title; }
            set { Engine.Title = value.ToString(); Engine.Ui(() => Engine.Form.Text = Engine.Title); }
        }

        public static Primitive Left
        {
            get { return Engine.Ui(() => Engine.Form.Left); }
            set { Engine.Ui(() => Engine.Form.Left = (int)Math.Number(value)); }
        }

        public static Primitive Top
        {
            get { return Engine.Ui(() => Engine.Form.Top); }
            set { Engine.Ui(() => Engine.Form.Top = (int)Math.Number(value)); }
        }

        public static Primitive Width
        {
            get { return Engine.Width; }
            set { Engine.Ui(() => Engine.Form.ClientSize = new Size((int)Math.Number(value), Engine.Form.ClientSize.Height)); }
        }

        public static Primitive Height
        {
            get { return Engine.Height; }
            set { Engine.Ui(() => Engine.Form.ClientSize = new Size(Engine.Form.ClientSize.Width, (int)Math.Number(value))); }
        }

        /// <summary>A colour also replaces the background image.</summary>
        public static Primitive BackgroundColor
        {
            get { return Engine.Background.Name; }
            set { Engine.Background = Engine.ParseColor(value, Engine.Background); Engine.BackImage = null; Engine.Dirty = true; }
        }

        public static Primitive BrushColor
        {
            get { return Engine.Brush.Name; }
            set { Engine.Brush = Engine.ParseColor(value, Engine.Brush); }
        }

        public static Primitive PenColor
        {
            get { return Engine.Pen.Name; }
            set { Engine.Pen = Engine.ParseColor(value, Engine.Pen); }
        }

        public static Primitive FontSize
        {
            get { return Engine.FontSize; }
            set { if (Math.Number(value) > 0) Engine.FontSize = (double)Math.Number(value); }
        }

        public static Primitive FontName
        {
            get { return Engine.FontName; }
            set { if (value.ToString() != "") Engine.FontName = value.ToString(); }
        }

        public static Primitive CanResize
        {
            get { return Engine.Ui(() => Engine.Form.FormBorderStyle == FormBorderStyle.Sizable); }
            set
            {
                bool on = value;
                Engine.Ui(() => { Engine.Form.FormBorderStyle = on ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle; Engine.Form.MaximizeBox = on; });
            }
        }

        public static Primitive MouseX { get { return Engine.MouseX; } }
        public static Primitive MouseY { get { return Engine.MouseY; } }

        public static void ShowMessage(Primitive text, Primitive title)
        {
            Engine.Dialog(() => MessageBox.Show(Engine.Form, text.ToString(), title.ToString()));
        }
    }

    public static class Shapes
    {
        public static Primitive AddRectangle(Primitive width, Primitive height)
        {
            return Engine.Add(new Item { Name = Engine.NewName("Rectangle"), Kind = "Rectangle", W = (double)Math.Number(width), H = (double)Math.Number(height), Fill = Engine.Brush, Pen = Engine.Pen });
        }

        public static Primitive AddText(Primitive text)
        {
            var item = new Item { Name = Engine.NewName("Text"), Kind = "Text", Text = text.ToString(), Fill = Engine.Brush, Font = Engine.MakeFont(Engine.FontSize) };
            Engine.Measure(item);
            return Engine.Add(item);
        }

        public static Primitive AddImage(Primitive imageName)
        {
            return Engine.AddImage(Engine.FindImage(imageName), "Image");
        }

        public static void Move(Primitive shapeName, Primitive x, Primitive y)
        {
            Engine.Move(shapeName, (double)Math.Number(x), (double)Math.Number(y));
        }

        /// <summary>Moves a shape from where it is now to x,y over the given milliseconds.</summary>
        public static void Animate(Primitive shapeName, Primitive x, Primitive y, Primitive duration)
        {
            var item = Engine.Get(shapeName);
            if (item == null) return;
            lock (Engine.Sync)
            {
                var from = item.Position();
                item.FromX = from.X;
                item.FromY = from.Y;
                item.X = (double)Math.Number(x);
                item.Y = (double)Math.Number(y);
                item.Start = System.DateTime.Now;
                item.Ms = (double)Math.Number(duration);
                Engine.Dirty = true;
            }
        }

        public static void SetOpacity(Primitive shapeName, Primitive level)
        {
            var item = Engine.Get(shapeName);
            if (item == null) return;
            item.Opacity = System.Math.Max(0, (double)Math.Number(level));
            Engine.Dirty = true;
        }

        public static void HideShape(Primitive shapeName) { Engine.Show(shapeName, false); }
        public static void ShowShape(Primitive shapeName) { Engine.Show(shapeName, true); }

        public static void Remove(Primitive shapeName)
        {
            var item = Engine.Get(shapeName);
            if (item == null) return;
            lock (Engine.Sync) { Engine.Items.Remove(item.Name); Engine.Dirty = true; }
            if (item.Control != null) Engine.Ui(() => item.Control.Dispose());
        }

        public static Primitive GetLeft(Primitive shapeName)
        {
            var item = Engine.Get(shapeName);
            return item == null ? 0 : (int)item.Position().X;
        }

        public static Primitive GetTop(Primitive shapeName)
        {
            var item = Engine.Get(shapeName);
            return item == null ? 0 : (int)item.Position().Y;
        }

        public static void SetText(Primitive shapeName, Primitive text)
        {
            var item = Engine.Get(shapeName);
            if (item == null || item.Text == text.ToString()) return;
            item.Text = text.ToString();
            if (item.Control != null) Engine.Ui(() => { item.Control.Text = item.Text; item.Control.Invalidate(); });
            else Engine.Measure(item);
            Engine.Dirty = true;
        }
    }

    public static class Controls
    {
        static string lastClicked = "";
        internal static SmallBasicCallback ClickHandler;
        public static event SmallBasicCallback ButtonClicked { add { ClickHandler += value; } remove { ClickHandler -= value; } }
        public static Primitive LastClickedButton { get { return lastClicked; } }

        public static Primitive AddButton(Primitive caption, Primitive left, Primitive top)
        {
            string name = null;
            name = Engine.AddControl("Button", () =>
            {
                var button = new Button { Text = caption.ToString(), AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
                button.Click += (s, e) => Engine.Raise(ClickHandler, Keys.None, () => lastClicked = name);
                return button;
            }, left, top);
            return name;
        }

        public static Primitive AddTextBox(Primitive left, Primitive top)
        {
            return Engine.AddControl("TextBox", () => new TextBox { Width = 160 }, left, top);
        }

        public static void Move(Primitive control, Primitive x, Primitive y) { Shapes.Move(control, x, y); }

        public static void SetSize(Primitive control, Primitive width, Primitive height)
        {
            var item = Engine.Get(control);
            if (item == null) return;
            item.W = (double)Math.Number(width);
            item.H = (double)Math.Number(height);
            Engine.Dirty = true;
            if (item.Control != null) Engine.Ui(() => item.Control.Size = new Size((int)item.W, (int)item.H));
        }

        public static Primitive GetTextBoxText(Primitive textBoxName)
        {
            var item = Engine.Get(textBoxName);
            return item == null ? "" : item.Text;
        }

        public static void SetTextBoxText(Primitive textBoxName, Primitive text) { Shapes.SetText(textBoxName, text); }
        public static void SetButtonCaption(Primitive buttonName, Primitive caption) { Shapes.SetText(buttonName, caption); }
        public static void ShowControl(Primitive controlName) { Engine.Show(controlName, true); }
        public static void HideControl(Primitive controlName) { Engine.Show(controlName, false); }
    }

    public static class ImageList
    {
        public static Primitive LoadImage(Primitive fileNameOrUrl) { return Engine.Register(Engine.Load(fileNameOrUrl), "ImageList"); }

        public static Primitive GetWidthOfImage(Primitive imageName)
        {
            var image = Engine.FindImage(imageName);
            lock (Engine.Sync) return image == null ? 0 : image.Width;
        }

        public static Primitive GetHeightOfImage(Primitive imageName)
        {
            var image = Engine.FindImage(imageName);
            lock (Engine.Sync) return image == null ? 0 : image.Height;
        }
    }

    public static class Desktop
    {
        public static Primitive Width { get { return Screen.PrimaryScreen.Bounds.Width; } }
        public static Primitive Height { get { return Screen.PrimaryScreen.Bounds.Height; } }
    }

    public static class Mouse
    {
        public static void ShowCursor() { Cursor(false); }
        public static void HideCursor() { Cursor(true); }

        static void Cursor(bool hide)
        {
            if (Engine.CursorHidden == hide) return;
            Engine.CursorHidden = hide;
            Engine.Ui(() => { if (hide) System.Windows.Forms.Cursor.Hide(); else System.Windows.Forms.Cursor.Show(); });
        }

        public static Primitive IsLeftButtonDown { get { return (Control.MouseButtons & MouseButtons.Left) != 0; } }
        public static Primitive IsRightButtonDown { get { return (Control.MouseButtons & MouseButtons.Right) != 0; } }
    }
}
