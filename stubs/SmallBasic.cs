// Stand-in for the Small Basic runtime (Microsoft.SmallBasic.Library), written from this program's
// calls: values, arrays, text, files and the program itself. The window parts are in SmallBasic.Window.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Microsoft.SmallBasic.Library.Internal
{
    public static class SmallBasicApplication
    {
        public static void BeginProgram() { }
        public static void EndProgram() { }
    }
}

namespace Microsoft.SmallBasic.Library
{
    public delegate void SmallBasicCallback();

    /// <summary>A Small Basic value: text, a number or an array ("key=value;" pairs as text).</summary>
    public struct Primitive
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        readonly string text;
        readonly Dictionary<string, Primitive> items;

        public Primitive(string value) { text = value ?? ""; items = null; }
        public Primitive(int value) : this(value.ToString(Inv)) { }
        public Primitive(double value) : this(FromDouble(value)) { }
        Primitive(Dictionary<string, Primitive> map) { text = null; items = map; }

        static string FromDouble(double value)
        {
            try { return Format((decimal)value); }
            catch (OverflowException) { return value.ToString(Inv); }
        }

        static string Format(decimal value)
        {
            return value.ToString("0.############################", Inv);
        }

        bool IsEmpty { get { return items == null ? string.IsNullOrEmpty(text) : items.Count == 0; } }

        internal bool TryNumber(out decimal value)
        {
            value = 0;
            return items == null && !string.IsNullOrEmpty(text) &&
                decimal.TryParse(text, NumberStyles.Float, Inv, out value);
        }

        internal decimal Number { get { decimal d; TryNumber(out d); return d; } }

        public override string ToString()
        {
            if (items == null) return text ?? "";
            var sb = new StringBuilder();
            foreach (var pair in items) sb.Append(Escape(pair.Key)).Append('=').Append(Escape(pair.Value.ToString())).Append(';');
            return sb.ToString();
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("=", "\\=").Replace(";", "\\;");
        }

        /// <summary>The array this value holds, read from its text when it is not one already.</summary>
        Dictionary<string, Primitive> Items()
        {
            if (items != null) return items;
            var map = new Dictionary<string, Primitive>(StringComparer.OrdinalIgnoreCase);
            string s = text ?? "", key = null;
            var part = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length) part.Append(s[++i]);
                else if (c == '=' && key == null) { key = part.ToString(); part.Clear(); }
                else if (c == ';' && key != null) { map[key] = new Primitive(part.ToString()); key = null; part.Clear(); }
                else part.Append(c);
            }
            return map;
        }

        public Primitive this[Primitive index]
        {
            get { return GetArrayValue(this, index); }
        }

        public static Primitive GetArrayValue(Primitive array, Primitive index)
        {
            Primitive value;
            return array.Items().TryGetValue(index.ToString(), out value) ? value : new Primitive("");
        }

        public static Primitive SetArrayValue(Primitive value, Primitive array, Primitive index)
        {
            var map = new Dictionary<string, Primitive>(array.Items(), StringComparer.OrdinalIgnoreCase);
            if (value.IsEmpty) map.Remove(index.ToString());
            else map[index.ToString()] = value;
            return new Primitive(map);
        }

        internal int Count { get { return Items().Count; } }
        internal IEnumerable<string> Keys { get { return Items().Keys; } }

        internal static Primitive FromList(IEnumerable<string> values)
        {
            var map = new Dictionary<string, Primitive>(StringComparer.OrdinalIgnoreCase);
            foreach (var v in values) map[(map.Count + 1).ToString(Inv)] = new Primitive(v);
            return new Primitive(map);
        }

        public static bool ConvertToBoolean(Primitive value)
        {
            return string.Equals(value.ToString(), "true", StringComparison.OrdinalIgnoreCase);
        }

        public static Primitive op_And(Primitive a, Primitive b) { return ConvertToBoolean(a) && ConvertToBoolean(b); }
        public static Primitive op_Or(Primitive a, Primitive b) { return ConvertToBoolean(a) || ConvertToBoolean(b); }

        public static implicit operator Primitive(string value) { return new Primitive(value); }
        public static implicit operator Primitive(int value) { return new Primitive(value); }
        public static implicit operator Primitive(double value) { return new Primitive(value); }
        public static implicit operator Primitive(decimal value) { return new Primitive(Format(value)); }
        public static implicit operator Primitive(bool value) { return new Primitive(value ? "True" : "False"); }
        public static implicit operator bool(Primitive value) { return ConvertToBoolean(value); }

        public static Primitive operator +(Primitive a, Primitive b)
        {
            decimal x, y;
            if (a.TryNumber(out x) && b.TryNumber(out y)) return x + y;
            return new Primitive(a.ToString() + b.ToString());
        }

        public static Primitive operator -(Primitive a, Primitive b) { return a.Number - b.Number; }
        public static Primitive operator *(Primitive a, Primitive b) { return a.Number * b.Number; }
        public static Primitive operator /(Primitive a, Primitive b) { return b.Number == 0 ? 0m : a.Number / b.Number; }
        public static Primitive operator -(Primitive a) { return -a.Number; }

        public static Primitive operator ==(Primitive a, Primitive b) { return Same(a, b); }
        public static Primitive operator !=(Primitive a, Primitive b) { return !Same(a, b); }
        public static Primitive operator <(Primitive a, Primitive b) { return a.Number < b.Number; }
        public static Primitive operator >(Primitive a, Primitive b) { return a.Number > b.Number; }
        public static Primitive operator <=(Primitive a, Primitive b) { return a.Number <= b.Number; }
        public static Primitive operator >=(Primitive a, Primitive b) { return a.Number >= b.Number; }

        static bool Same(Primitive a, Primitive b)
        {
            decimal x, y;
            if (a.TryNumber(out x) && b.TryNumber(out y)) return x == y;
            return string.Equals(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }

    public static class Array
    {
        public static Primitive GetItemCount(Primitive array) { return array.Count; }
        public static Primitive IsArray(Primitive array) { return array.Count > 0; }
        public static Primitive GetAllIndices(Primitive array) { return Primitive.FromList(array.Keys.ToList()); }
    }

    public static class Text
    {
        public static Primitive Append(Primitive text1, Primitive text2) { return text1.ToString() + text2.ToString(); }
        public static Primitive ConvertToLowerCase(Primitive text) { return text.ToString().ToLowerInvariant(); }
        public static Primitive GetCharacter(Primitive code) { return ((char)(int)Math.Number(code)).ToString(); }
        public static Primitive GetLength(Primitive text) { return text.ToString().Length; }
        public static Primitive IsSubText(Primitive text, Primitive subText) { return text.ToString().Contains(subText.ToString()); }
        public static Primitive StartsWith(Primitive text, Primitive subText) { return text.ToString().StartsWith(subText.ToString(), StringComparison.Ordinal); }

        public static Primitive GetIndexOf(Primitive text, Primitive subText)
        {
            string sub = subText.ToString();
            return sub.Length == 0 ? 0 : text.ToString().IndexOf(sub, StringComparison.Ordinal) + 1;
        }

        public static Primitive GetSubText(Primitive text, Primitive start, Primitive length)
        {
            string s = text.ToString();
            int from = (int)Math.Number(start) - 1, count = (int)Math.Number(length);
            if (from < 0 || from >= s.Length || count <= 0) return "";
            return s.Substring(from, System.Math.Min(count, s.Length - from));
        }

        public static Primitive GetSubTextToEnd(Primitive text, Primitive start)
        {
            string s = text.ToString();
            int from = (int)Math.Number(start) - 1;
            return from < 0 || from >= s.Length ? "" : s.Substring(from);
        }
    }

    public static class Math
    {
        internal static decimal Number(Primitive value)
        {
            return value.Number;
        }

        public static Primitive Round(Primitive number) { return decimal.Round(Number(number), MidpointRounding.AwayFromZero); }
    }

    public static class File
    {
        /// <summary>Turns the program's '\' separators into this system's.</summary>
        internal static string Local(Primitive path)
        {
            return path.ToString().Replace('\\', Path.DirectorySeparatorChar);
        }

        public static Primitive ReadLine(Primitive filePath, Primitive lineNumber)
        {
            try
            {
                var lines = System.IO.File.ReadAllLines(Local(filePath));
                int n = (int)Math.Number(lineNumber);
                return n >= 1 && n <= lines.Length ? lines[n - 1] : "";
            }
            catch (Exception) { return ""; }
        }

        public static Primitive ReadContents(Primitive filePath)
        {
            try { return System.IO.File.ReadAllText(Local(filePath)); }
            catch (Exception) { return ""; }
        }

        public static Primitive GetFiles(Primitive directoryPath)
        {
            try
            {
                var files = Directory.GetFiles(Local(directoryPath));
                System.Array.Sort(files, StringComparer.Ordinal);
                return Primitive.FromList(files);
            }
            catch (Exception) { return "FAILED"; }
        }

        public static Primitive DeleteDirectory(Primitive directoryPath)
        {
            try { Directory.Delete(Local(directoryPath), true); return "SUCCESS"; }
            catch (Exception) { return "FAILED"; }
        }
    }

    public static class Program
    {
        public static Primitive ArgumentCount { get { return Environment.GetCommandLineArgs().Length - 1; } }

        public static Primitive GetArgument(Primitive index)
        {
            var args = Environment.GetCommandLineArgs();
            int n = (int)Math.Number(index);
            return n >= 1 && n < args.Length ? args[n] : "";
        }

        public static Primitive Directory
        {
            get
            {
                var entry = System.Reflection.Assembly.GetEntryAssembly();
                return entry != null ? Path.GetDirectoryName(entry.Location) : AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            }
        }

        public static void Delay(Primitive milliSeconds) { Thread.Sleep((int)Math.Number(milliSeconds)); }
        public static void End() { Environment.Exit(0); }
    }

    /// <summary>The debug console: this process's standard output.</summary>
    public static class TextWindow
    {
        static string title = "";
        public static Primitive Title { get { return title; } set { title = value.ToString(); } }
        /// <summary>
        /// Show and Hide do nothing here, whereas the real TextWindow opens and hides its console
        /// window.
        /// </summary>
        public static void Show() { }
        public static void Hide() { }
        public static void Clear() { if (!Console.IsOutputRedirected) Console.Clear(); }
        public static void WriteLine(Primitive data) { Console.WriteLine(data.ToString()); }
        /// <summary>
        /// Returns at once here, whereas the real TextWindow waits for a key press while its window
        /// is visible.
        /// </summary>
        public static void PauseIfVisible() { }
    }
}
