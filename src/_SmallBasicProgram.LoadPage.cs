internal sealed partial class _SmallBasicProgram
{
	internal static void loadpage()
	{
		// The busy flag is a Small Basic text value rather than a C# bool, and it is raised before
		// anything is shown. Every path that returns normally sets it back to "False" at the end,
		// but the run-line branch that ends the program never gets there.
		loadingpage = "True";
		// The progress bar starts at 50 here. The line loop fills the range above 50, and the
		// fixed steps after the loop set it to 90, 95, 99 and 100.
		LitDev.LDControls.ProgressBarValue(lbar, 50.0);
		LitDev.LDCursors.Starting();
		opagealive = 0.0;
		// The page entry txt[pagenum] must be an array of line records keyed "line1", "line2" and
		// so on. If it is not an array, the whole build step is skipped, and the method goes
		// straight to the wait and opacity phases below.
		if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Array.IsArray(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum))))
		{
			ttlp = Microsoft.SmallBasic.Library.Array.GetItemCount(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum));
			// aper equals 50 divided by the line count, so the bar gains 50 across the whole loop.
			// For example, 10 lines give aper = 1/(10/50) = 5, so per goes 55, 60, up to 100.
			aper = 1.0 / (ttlp / 50.0);
			per = 50.0;
			i = 1.0;
			while (true)
			{
				// The loop bound is read again on every pass. It is the item count of
				// txt[pagenum], so lines are visited by index from 1 to that count.
				if (!Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean((i <= Microsoft.SmallBasic.Library.Array.GetItemCount(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum)))))
				{
					break;
				}
				// A line's kind is element "1" of its "type" sub-array, and several spellings
				// count as one kind. The shape for line i is already stored at
				// @object[pagenum][i]. Here it is only made visible and then handed to animate().
				if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "img", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "image"), Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "static_image")))
				{
					Microsoft.SmallBasic.Library.Shapes.ShowShape(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i));
					animate();
				}
				// Animated images are handled the same way as still images: the stored shape is
				// shown and animate() runs.
				if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "aig", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "animated_image")))
				{
					Microsoft.SmallBasic.Library.Shapes.ShowShape(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i));
					animate();
				}
				// enablelegacy changes how title and text lines are treated. In legacy mode both
				// kinds are stored shapes that are shown and animated. Otherwise text lines are
				// shapes, but a title line only sets the window caption.
				if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(enablelegacy))
				{
					if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "tit", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "title")))
					{
						Microsoft.SmallBasic.Library.Shapes.ShowShape(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i));
						animate();
					}
					if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "txt", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "text")))
					{
						Microsoft.SmallBasic.Library.Shapes.ShowShape(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i));
						animate();
					}
				}
				else
				{
					if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "txt", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "text")))
					{
						Microsoft.SmallBasic.Library.Shapes.ShowShape(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i));
						animate();
					}
					if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "tit", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "title")))
					{
						// In non-legacy mode the caption is a fixed prefix followed by element "1"
						// of the line's "data" sub-array. If a page has several title lines, the
						// last one wins.
						Microsoft.SmallBasic.Library.GraphicsWindow.Title = "Player 3.5 - " + Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "data"), "1");
					}
				}
				// A "run" line starts an external process. In legacy mode the arguments come from
				// the line's "run" sub-array, and otherwise from its "data" sub-array. In both
				// cases element 1 is the program, element 2 is its arguments and element 3
				// controls what happens after a successful start.
				if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "run"))
				{
					if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(enablelegacy))
					{
						// Small Basic arrays are values, so writing @object[pagenum][i] takes two
						// steps. The inner page array is fetched, the slot is set to
						// LDProcess.Start's result, and the changed inner array is stored back
						// into @object under pagenum. This replaces whatever shape value was in
						// slot i.
						@object = Microsoft.SmallBasic.Library.Primitive.SetArrayValue(Microsoft.SmallBasic.Library.Primitive.SetArrayValue(LitDev.LDProcess.Start(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "run"), "1"), Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "run"), "2")), Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i), @object, pagenum);
						// A stored result below 1 is treated as a failed start. The error dialog
						// is shown and loading carries on with the next line.
						if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean((Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i) < 1.0)))
						{
							FC.FCDialogs.ShowMessageAsError("Could not start the object addressed action!");
						}
						else
						{
							// The restart runs unless element 3, lowercased, is exactly "true". So
							// "True" or "TRUE" keeps this instance running, while an empty or
							// missing value leads to the restart.
							if (!Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Text.ConvertToLowerCase(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "run"), "3")) == "true"))
							{
								// The argument text passes the loaded file as -f, element 3 of the
								// line as -p, the nosplash flag, and the current enablelegacy
								// value as -l. After this call the instance unloads the page,
								// stops async work, waits 500 ms and ends the program. That means
								// the code after this point is not reached on this path.
								McSherry.SmallBasic.ESL.Wrapper.ESLCurrentProcess.Restart(("\"-f=" + (datatoloadpath + ("\" -p=" + Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "run"), "3") + (" nosplash -l=" + enablelegacy)))));
								unloadpage();
								FC.FCExtensions.AsyncStopAll();
								Microsoft.SmallBasic.Library.Program.Delay(500.0);
								Microsoft.SmallBasic.Library.Program.End();
							}
						}
					}
					else
					{
						// This is the non-legacy twin of the branch above, built the same way but
						// reading from the "data" sub-array.
						@object = Microsoft.SmallBasic.Library.Primitive.SetArrayValue(Microsoft.SmallBasic.Library.Primitive.SetArrayValue(LitDev.LDProcess.Start(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "data"), "1"), Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "data"), "2")), Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i), @object, pagenum);
						if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean((Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i) < 1.0)))
						{
							FC.FCDialogs.ShowMessageAsError("Could not start the object addressed action!");
						}
						else
						{
							if (!Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Text.ConvertToLowerCase(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "data"), "3")) == "true"))
							{
								// The steps and their order match the legacy branch: a restart
								// with -f, -p, nosplash and -l, then unloadpage, AsyncStopAll, a
								// 500 ms delay and End.
								McSherry.SmallBasic.ESL.Wrapper.ESLCurrentProcess.Restart(("\"-f=" + (datatoloadpath + ("\" -p=" + Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "data"), "3") + (" nosplash -l=" + enablelegacy)))));
								unloadpage();
								FC.FCExtensions.AsyncStopAll();
								Microsoft.SmallBasic.Library.Program.Delay(500.0);
								Microsoft.SmallBasic.Library.Program.End();
							}
						}
					}
				}
				if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "sound", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "music"), Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "audio")))
				{
				}
				if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "media", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "video"), Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "motion_picture")))
				{
					// Media lines show the placeholder shape stored for the line. They then set
					// the placeholder image of the player named by ctmpaudioreg to that player's
					// "play" image. ctmpaudioreg is not assigned inside this loop, so it holds
					// whatever player id was last stored in it.
					Microsoft.SmallBasic.Library.Shapes.ShowShape(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i));
					LitDev.LDShapes.SetImage(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ph"), Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "play"));
					animate();
				}
				if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_Or(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "background_color", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "background_colour")))
				{
					Microsoft.SmallBasic.Library.GraphicsWindow.BackgroundColor = Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "data"), "1");
				}
				if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "type"), "1") == "background_image"))
				{
					// Element "1" of the line's data is used as a key into img. The image passed
					// to the window background is the "imglst" entry of that record.
					LitDev.LDGraphicsWindow.BackgroundImage(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(img, Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(txt, pagenum), ("line" + i)), "data"), "1")), "imglst"));
				}
				// A line that produced no object gets the placeholder "-". That way the page's
				// object array holds an entry at every visited line index, and the opacity loop at
				// the end relies on this when it walks indices 1 to the item count.
				if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i) == ""))
				{
					@object = Microsoft.SmallBasic.Library.Primitive.SetArrayValue(Microsoft.SmallBasic.Library.Primitive.SetArrayValue("-", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i), @object, pagenum);
				}
				// The bar moves once per line, whatever the line's type, so its progress tracks
				// line count and not the time each line takes.
				per += aper;
				LitDev.LDControls.ProgressBarValue(lbar, per);
				i += 1.0;
			}
			// Each queue pass rotates its queue: an item is dequeued, used and enqueued again.
			// Because the count stays the same from start to end of a pass, a loop of GetCount
			// steps visits each player exactly once and leaves the queue in its original order.
			i200 = 1.0;
			while (true)
			{
				if (!Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean((i200 <= LitDev.LDQueue.GetCount(("MEDIA" + pagenum)))))
				{
					break;
				}
				ctmpaudioreg = LitDev.LDQueue.Dequeue(("MEDIA" + pagenum));
				// Players in the per-page "MEDIA" queue are placed at the screen position of their
				// "ph" placeholder shape. Players flagged "ismusic" also have their "musicimg"
				// control moved to that same spot.
				Microsoft.SmallBasic.Library.Controls.Move(ctmpaudioreg, Microsoft.SmallBasic.Library.Shapes.GetLeft(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ph")), Microsoft.SmallBasic.Library.Shapes.GetTop(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ph")));
				if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ismusic")))
				{
					Microsoft.SmallBasic.Library.Controls.Move(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "musicimg"), Microsoft.SmallBasic.Library.Shapes.GetLeft(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ph")), Microsoft.SmallBasic.Library.Shapes.GetTop(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ph")));
				}
				LitDev.LDQueue.Enqueue(("MEDIA" + pagenum), ctmpaudioreg);
				i200 += 1.0;
			}
			i101 = 1.0;
			while (true)
			{
				if (!Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean((i101 <= LitDev.LDQueue.GetCount(("AUDIO" + pagenum)))))
				{
					break;
				}
				// Players in the per-page "AUDIO" queue are moved to the origin and started. This
				// queue only moves and plays its players; it does not change their
				// mediaplayerstats state.
				ctmpaudioreg = LitDev.LDQueue.Dequeue(("AUDIO" + pagenum));
				Microsoft.SmallBasic.Library.Controls.Move(ctmpaudioreg, 0.0, 0.0);
				LitDev.LDControls.MediaPlayerPlay(ctmpaudioreg);
				LitDev.LDQueue.Enqueue(("AUDIO" + pagenum), ctmpaudioreg);
				i101 += 1.0;
			}
			i105 = 1.0;
			while (true)
			{
				if (!Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean((i105 <= LitDev.LDQueue.GetCount(("MEDIAA" + pagenum)))))
				{
					break;
				}
				// Here the player is put back in the queue before it is worked on, unlike the two
				// loops above. The visit count is the same either way, because the queue length
				// stays fixed during the pass.
				ctmpaudioreg = LitDev.LDQueue.Dequeue(("MEDIAA" + pagenum));
				LitDev.LDQueue.Enqueue(("MEDIAA" + pagenum), ctmpaudioreg);
				Microsoft.SmallBasic.Library.Controls.ShowControl(ctmpaudioreg);
				// This is the same value-copy write-back as for @object: the player's record is
				// changed and stored back into mediaplayerstats under its id. After these steps
				// "stopped" is "False", "isplaying" is "True" and the placeholder is hidden.
				mediaplayerstats = Microsoft.SmallBasic.Library.Primitive.SetArrayValue(Microsoft.SmallBasic.Library.Primitive.SetArrayValue("False", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "stopped"), mediaplayerstats, ctmpaudioreg);
				mediaplayerstats = Microsoft.SmallBasic.Library.Primitive.SetArrayValue(Microsoft.SmallBasic.Library.Primitive.SetArrayValue("True", Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "isplaying"), mediaplayerstats, ctmpaudioreg);
				Microsoft.SmallBasic.Library.Shapes.HideShape(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ph"));
				LitDev.LDControls.MediaPlayerPlay(ctmpaudioreg);
				if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ismusic")))
				{
					// For music players the music image is shown while the player runs, in place
					// of the hidden placeholder.
					Microsoft.SmallBasic.Library.Shapes.ShowShape(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "musicimg"));
				}
				i105 += 1.0;
			}
			// AsyncCall returns an id, and a value below 1 is treated as "not started". The loop
			// below keeps retrying every 10 ms until an id of 1 or more comes back, with no limit
			// on the number of tries.
			audiolooptid = FC.FCExtensions.AsyncCall("audioloop");
			if (Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean((audiolooptid < 1.0)))
			{
				while (true)
				{
					if (!Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean((audiolooptid < 1.0)))
					{
						break;
					}
					audiolooptid = FC.FCExtensions.AsyncCall("audioloop");
					Microsoft.SmallBasic.Library.Program.Delay(10.0);
				}
			}
		}
		// From here on the steps run whether or not the page had any lines. Each one waits for
		// background work to finish and then moves the bar forward.
		LitDev.LDControls.ProgressBarValue(lbar, 90.0);
		while (true)
		{
			// This polls every 10 ms until both "QANIMQ" and "QANIM" are empty. Nothing in this
			// method empties them, so the wait depends on other code draining those queues.
			if (!Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_Or((LitDev.LDQueue.GetCount("QANIMQ") > 0.0), (LitDev.LDQueue.GetCount("QANIM") > 0.0))))
			{
				break;
			}
			Microsoft.SmallBasic.Library.Program.Delay(10.0);
		}
		LitDev.LDControls.ProgressBarValue(lbar, 95.0);
		while (true)
		{
			// This blocks, polling every 10 ms, while opacityrunning converts to true. If that
			// flag is never cleared, loading never finishes.
			if (!Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(opacityrunning))
			{
				break;
			}
			Microsoft.SmallBasic.Library.Program.Delay(10.0);
		}
		LitDev.LDControls.ProgressBarValue(lbar, 99.0);
		// Once animations and fades have settled, every entry in the page's object array is set to
		// full opacity. This includes the "-" placeholders and any values stored by run lines, so
		// the final look does not depend on where an animation stopped.
		i9989978 = 1.0;
		while (true)
		{
			if (!Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean((i9989978 <= Microsoft.SmallBasic.Library.Array.GetItemCount(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum)))))
			{
				break;
			}
			Microsoft.SmallBasic.Library.Shapes.SetOpacity(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(Microsoft.SmallBasic.Library.Primitive.GetArrayValue(@object, pagenum), i9989978), 100.0);
			i9989978 += 1.0;
		}
		LitDev.LDControls.ProgressBarValue(lbar, 100.0);
		// The cursor goes back to the arrow and the busy flag is cleared only after every wait
		// above has ended. A caller that checks loadingpage therefore sees "True" until the page
		// is completely settled.
		LitDev.LDCursors.Arrow();
		loadingpage = "False";
	}
}
