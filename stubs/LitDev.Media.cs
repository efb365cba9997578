// Stand-in for LitDev's media player, written from this program's calls. It stands in for a renderer and
// a sound device: it decodes nothing and plays no sound. It keeps its play, pause and stop state and a
// clock; the length of a RIFF WAVE file is read from its header, any other file has an unknown length (0)
// and never ends.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.SmallBasic.Library;
using Stubs;
using SBFile = Microsoft.SmallBasic.Library.File;
using SBMath = Microsoft.SmallBasic.Library.Math;

namespace LitDev
{
    internal sealed class MediaPlayer : Panel
    {
        public string Source = "";
        public double Length, Offset;
        public DateTime Started;
        public bool Playing;

        public double Position
        {
            get { return Playing ? Offset + (DateTime.Now - Started).TotalMilliseconds : Offset; }
        }

        /// <summary>Called by the window's tick: passing the length ends the clip.</summary>
        public void Check()
        {
            if (!Playing || Length <= 0 || Position < Length) return;
            Offset = Length;
            Playing = false;
            Engine.Raise(LDControls.EndedHandler, Keys.None, () => LDControls.LastPlayer = Name);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.Black);
            string clock = string.Format("{0} {1:0.0} / {2:0.0} s", Playing ? ">" : "||", Position / 1000, Length / 1000);
            e.Graphics.DrawString(Path.GetFileName(Source) + "  " + clock, Font, Brushes.White, 4, 4);
        }
    }

    public static partial class LDControls
    {
        internal static SmallBasicCallback OpenedHandler, EndedHandler;
        internal static string LastPlayer = "";
        public static event SmallBasicCallback MediaPlayerOpened { add { OpenedHandler += value; } remove { OpenedHandler -= value; } }
        public static event SmallBasicCallback MediaPlayerEnded { add { EndedHandler += value; } remove { EndedHandler -= value; } }
        public static Primitive LastMediaPlayer { get { return LastPlayer; } }

        internal static double WaveLength(string path)
        {
            try
            {
                using (var reader = new BinaryReader(System.IO.File.OpenRead(path)))
                {
                    if (new string(reader.ReadChars(4)) != "RIFF") return 0;
                    reader.ReadInt32();
                    if (new string(reader.ReadChars(4)) != "WAVE") return 0;
                    double byteRate = 0;
                    while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                    {
                        string id = new string(reader.ReadChars(4));
                        long size = reader.ReadUInt32();
                        long next = reader.BaseStream.Position + size + (size & 1);
                        if (id == "fmt ")
                        {
                            reader.ReadBytes(8);
                            byteRate = reader.ReadInt32();
                        }
                        else if (id == "data") return byteRate > 0 ? System.Math.Round(size * 1000 / byteRate) : 0;
                        reader.BaseStream.Position = next;
                    }
                }
            }
            catch (Exception) { }
            return 0;
        }

        static MediaPlayer Player(Primitive name)
        {
            var item = Engine.Get(name);
            return item == null ? null : item.Control as MediaPlayer;
        }

        static void Redraw(MediaPlayer player)
        {
            Engine.Ui(() => player.Invalidate());
        }

        public static Primitive AddMediaPlayer(Primitive width, Primitive height)
        {
            var player = new MediaPlayer();
            player.Name = Engine.AddControl("MediaPlayer", () => { player.Size = new Size((int)SBMath.Number(width), (int)SBMath.Number(height)); return player; }, 0, 0);
            return player.Name;
        }

        public static void MediaPlayerLoad(Primitive mediaPlayer, Primitive path)
        {
            var player = Player(mediaPlayer);
            if (player == null) return;
            player.Source = SBFile.Local(path);
            player.Length = WaveLength(player.Source);
            player.Playing = false;
            player.Offset = 0;
        }

        /// <summary>Plays from the clock; once open, a file without a picture (WAVE) reports a size of 0.</summary>
        public static void MediaPlayerPlay(Primitive mediaPlayer)
        {
            var player = Player(mediaPlayer);
            if (player == null || player.Source == "") return;
            if (player.Offset >= player.Length && player.Length > 0) player.Offset = 0;
            player.Started = DateTime.Now;
            player.Playing = true;
            if (player.Length > 0)
            {
                var item = Engine.Get(mediaPlayer);
                item.W = item.H = 0;
                Engine.Ui(() => player.Size = new Size(1, 1));
            }
            Redraw(player);
            Engine.Raise(OpenedHandler);
        }

        public static void MediaPlayerPause(Primitive mediaPlayer)
        {
            var player = Player(mediaPlayer);
            if (player == null) return;
            player.Offset = player.Position;
            player.Playing = false;
            Redraw(player);
        }

        public static void MediaPlayerStop(Primitive mediaPlayer)
        {
            var player = Player(mediaPlayer);
            if (player == null) return;
            player.Playing = false;
            player.Offset = 0;
            Redraw(player);
        }

        public static void MediaPlayerSeek(Primitive mediaPlayer, Primitive position)
        {
            var player = Player(mediaPlayer);
            if (player == null) return;
            player.Offset = (double)SBMath.Number(position);
            player.Started = DateTime.Now;
            Redraw(player);
        }

        public static Primitive MediaPlayerPosition(Primitive mediaPlayer)
        {
            var player = Player(mediaPlayer);
            return player == null ? 0 : System.Math.Round(player.Position);
        }

        public static Primitive MediaPlayerPlayTime(Primitive mediaPlayer)
        {
            var player = Player(mediaPlayer);
            return player == null ? 0 : player.Length;
        }

        /// <summary>
        /// The stretch mode is ignored here; in LitDev it sets how the video fills the player
        /// (None, Fill, Uniform or UniformToFill).
        /// </summary>
        public static void MediaPlayerStretch(Primitive mediaPlayer, Primitive stretch) { }
    }
}
