/*
 * Loads a list of files into keyed records and lays out a bottom toolbar. load walks filestoload
 * and sorts each path by extension into the img, txt or sounds and media records, advancing the
 * lbar progress bar once per file. Text files are parsed line by line as method:arg,arg; entries,
 * with / as an escape character. resize places the toolbar shapes and controls, lbar included, by
 * the window's current width and height. Both methods work on shared static fields of the partial
 * class.
 */
using Microsoft.SmallBasic.Library;
using LitDev;

internal sealed partial class _SmallBasicProgram
{
	/// <summary>
	/// Reads every file in filestoload into the img, txt, sounds and media records.
	/// </summary>
	internal static void load()
	{
		ttlfilsper = Microsoft.SmallBasic.Library.Array.GetItemCount(filestoload);
		LDControls.ProgressBarValue(lbar, 0);
		// With an empty list, this guard skips the division below and the bar goes straight to
		// 100.
		if (ttlfilsper != 0)
		{
			// aper is the share of the bar per file, 100 divided by the count: 4 files give
			// 1/(4/100) = 25, so the bar reads 25, 50, 75, 100.
			aper = 1 / (ttlfilsper / 100);
			per = 0;
			// The upper bound is re-read on every pass, and i is a shared field.
			for (i = 1; i <= Microsoft.SmallBasic.Library.Array.GetItemCount(filestoload); i = i + 1)
			{
				if (Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "png", LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "gif"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "jpg"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "jpeg"))
				{
					// The record key is the file name joined to "." and its extension, with no
					// folder, so two files of the same name in different folders share one record
					// and the later one overwrites it.
					img = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(filestoload, i), Primitive.GetArrayValue(img, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)))), "path"), img, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i))));
					// imglst keeps whatever name ImageList.LoadImage returns; height and width
					// below are read by path.
					img = Primitive.SetArrayValue(Primitive.SetArrayValue(ImageList.LoadImage(Primitive.GetArrayValue(filestoload, i)), Primitive.GetArrayValue(img, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)))), "imglst"), img, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i))));
					img = Primitive.SetArrayValue(Primitive.SetArrayValue(ImageList.GetHeightOfImage(Primitive.GetArrayValue(filestoload, i)), Primitive.GetArrayValue(img, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)))), "height"), img, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i))));
					img = Primitive.SetArrayValue(Primitive.SetArrayValue(ImageList.GetWidthOfImage(Primitive.GetArrayValue(filestoload, i)), Primitive.GetArrayValue(img, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)))), "width"), img, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i))));
				}
				else if (LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "txt")
				{
					// A text record is keyed by the file's first line, not its name; length holds
					// LDFile.Length of the path and is the last line number parsed.
					txt = Primitive.SetArrayValue(Primitive.SetArrayValue(LDFile.Length(Primitive.GetArrayValue(filestoload, i)), Primitive.GetArrayValue(txt, File.ReadLine(Primitive.GetArrayValue(filestoload, i), 1)), "length"), txt, File.ReadLine(Primitive.GetArrayValue(filestoload, i), 1));
					for (i2 = 2; i2 <= Primitive.GetArrayValue(Primitive.GetArrayValue(txt, File.ReadLine(Primitive.GetArrayValue(filestoload, i), 1)), "length"); i2 = i2 + 1)
					{
						cline = File.ReadLine(Primitive.GetArrayValue(filestoload, i), i2);
						// The parser state is reset for each line, so an argument or method not
						// closed by ";" at the end of a line is dropped.
						readingargs = 0;
						cmethod = "";
						argindex = 1;
						method = "";
						argument = "";
						isescape = "False";
						for (i3 = 1; i3 <= Text.GetLength(cline); i3 = i3 + 1)
						{
							if (readingargs == 0)
							{
								// While the name is being read, only ":" and "/" are special; ","
								// and ";" become part of the method name.
								if (Primitive.op_And(Text.GetSubText(cline, i3, 1) == ":", isescape == "False"))
								{
									// cmethod keeps the finished method name, and readingargs = 1
									// switches to reading arguments.
									cmethod = method;
									method = "";
									readingargs = 1;
								}
								else if (Primitive.op_And(Text.GetSubText(cline, i3, 1) == "/", isescape == "False"))
								{
									// An escape makes the next character literal, so "//" yields
									// one "/" and "/:" yields ":".
									isescape = "True";
								}
								else
								{
									method = Text.Append(method, Text.GetSubText(cline, i3, 1));
									isescape = "False";
								}
							}
							else if (Primitive.op_And(Text.GetSubText(cline, i3, 1) == ";", isescape == "False"))
							{
								txt = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(argument, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, File.ReadLine(Primitive.GetArrayValue(filestoload, i), 1)), "line"+(i2 - 1)), cmethod), argindex), Primitive.GetArrayValue(Primitive.GetArrayValue(txt, File.ReadLine(Primitive.GetArrayValue(filestoload, i), 1)), "line"+(i2 - 1)), cmethod), Primitive.GetArrayValue(txt, File.ReadLine(Primitive.GetArrayValue(filestoload, i), 1)), "line"+(i2 - 1)), txt, File.ReadLine(Primitive.GetArrayValue(filestoload, i), 1));
								// After ";" the next characters start a new method name with its
								// arguments counted from 1 again.
								argindex = 1;
								argument = "";
								readingargs = 0;
							}
							else if (Primitive.op_And(Text.GetSubText(cline, i3, 1) == ",", isescape == "False"))
							{
								// Stores the argument at index argindex and moves to the next index; a
								// repeated method name on one line writes over the earlier
								// indices.
								txt = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(argument, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, File.ReadLine(Primitive.GetArrayValue(filestoload, i), 1)), "line"+(i2 - 1)), cmethod), argindex), Primitive.GetArrayValue(Primitive.GetArrayValue(txt, File.ReadLine(Primitive.GetArrayValue(filestoload, i), 1)), "line"+(i2 - 1)), cmethod), Primitive.GetArrayValue(txt, File.ReadLine(Primitive.GetArrayValue(filestoload, i), 1)), "line"+(i2 - 1)), txt, File.ReadLine(Primitive.GetArrayValue(filestoload, i), 1));
								argument = "";
								argindex = argindex + 1;
							}
							else if (Primitive.op_And(Text.GetSubText(cline, i3, 1) == "/", isescape == "False"))
							{
								isescape = "True";
							}
							else
							{
								// Any unescaped character that is not ",", ";" or "/" is added to
								// the argument, and an escaped character is added whatever it is.
								argument = Text.Append(argument, Text.GetSubText(cline, i3, 1));
								isescape = "False";
							}
						}
					}
				}
				else if (Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "wav", LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "mp3"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "wma"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "ogg"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "mkv"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "wmv"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "mp4"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "mpg"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "mpeg"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "mpeg-4"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "avi"), LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)) == "ogv"))
				{
					// Sound and video files get the same path and length in both sounds and media.
					sounds = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(filestoload, i), Primitive.GetArrayValue(sounds, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)))), "path"), sounds, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i))));
					media = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(filestoload, i), Primitive.GetArrayValue(media, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)))), "path"), media, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i))));
					// length comes from LDFile.MusicPlayTime on the full path.
					sounds = Primitive.SetArrayValue(Primitive.SetArrayValue(LDFile.MusicPlayTime(Primitive.GetArrayValue(filestoload, i)), Primitive.GetArrayValue(sounds, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)))), "length"), sounds, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i))));
					media = Primitive.SetArrayValue(Primitive.SetArrayValue(LDFile.MusicPlayTime(Primitive.GetArrayValue(filestoload, i)), Primitive.GetArrayValue(media, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i)))), "length"), media, LDFile.GetFile(Primitive.GetArrayValue(filestoload, i)) + ("."+LDFile.GetExtension(Primitive.GetArrayValue(filestoload, i))));
				}
				// The bar also advances for files whose extension matched no branch.
				per = per + aper;
				LDControls.ProgressBarValue(lbar, per);
			}
		}
		// Setting 100 at the end covers both the empty list and the rounding of aper, as with 3
		// files, where each step is 33.33.
		LDControls.ProgressBarValue(lbar, 100);
	}

	/// <summary>
	/// Lays the toolbar out again for the window's current size.
	/// </summary>
	internal static void resize()
	{
		// Puts a "Window Resized" message on the DEBUG queue.
		LDQueue.Enqueue("DEBUG", "Window Resized");
		// sizeformula is one ninetieth of the width and is the unit for every x position: a width
		// of 900 gives 10.
		sizeformula = GraphicsWindow.Width / 90;
		// Updates stay paused until ResumeUpdates at the end, so all the moves appear at once.
		LDGraphicsWindow.PauseUpdates();
		// toolbar is a 35 pixel strip along the bottom edge, and toolbar2 is the 5 pixel strip
		// inside its bottom.
		LDShapes.SetSize(toolbar, GraphicsWindow.Width, 35);
		Shapes.Move(toolbar, 0, GraphicsWindow.Height - 35);
		LDShapes.SetSize(toolbar2, GraphicsWindow.Width, 5);
		Shapes.Move(toolbar2, 0, GraphicsWindow.Height - 5);
		// Every control sits 30 pixels above the bottom, 5 pixels inside the toolbar.
		Controls.Move(locktoolbar, 1 * sizeformula, GraphicsWindow.Height - 30);
		Controls.Move(back, 7 * sizeformula, GraphicsWindow.Height - 30);
		Controls.Move(next, 60 * sizeformula, GraphicsWindow.Height - 30);
		// ok, page and txtpage share the 23-unit base: at width 900 they sit at 460, 295 and 230.
		Controls.Move(ok, 23 * sizeformula + 230, GraphicsWindow.Height - 30);
		Controls.Move(exit, 80 * sizeformula, GraphicsWindow.Height - 30);
		Controls.Move(page, 23 * sizeformula + 65, GraphicsWindow.Height - 30);
		Controls.Move(relaunch, 67 * sizeformula, GraphicsWindow.Height - 30);
		Controls.Move(about, 73 * sizeformula, GraphicsWindow.Height - 30);
		Shapes.Move(txtpage, 23 * sizeformula, GraphicsWindow.Height - 30);
		// At width 900, lbar sits at 470, next at 600, relaunch at 670, about at 730 and exit at
		// 800.
		Controls.Move(lbar, 47 * sizeformula, GraphicsWindow.Height - 30);
		LDGraphicsWindow.ResumeUpdates();
	}
}
