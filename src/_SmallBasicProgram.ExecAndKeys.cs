/*
 * Turns key presses into page-navigation and tool actions, and gates page commands before they are
 * passed on. onkey pushes command strings onto the "EXEC" queue, and execsub drains that queue
 * every 10 ms, forwarding accepted commands to "EXECC". The shared string flags unloadingpage and
 * loadingpage act as busy locks: a page command is forwarded only when the flags it needs are
 * clear, and it sets those flags itself. A command that arrives while they are busy is dropped and
 * sets purgeopacity instead. Media commands prefixed mplay:, mpause: and mstop: pass straight
 * through.
 */
using Microsoft.SmallBasic.Library;

internal sealed partial class _SmallBasicProgram
{
    /// <summary>
    /// Loops without end and never returns, so the caller must start it where blocking forever is
    /// acceptable.
    /// </summary>
    internal static void execsub()
    {
        while (true)
        {
            // Drains every pending command before sleeping, so a burst of key presses is handled
            // in one pass.
            while (Primitive.ConvertToBoolean((LitDev.LDQueue.GetCount("EXEC") > 0)))
            {
                cexec2 = LitDev.LDQueue.Dequeue("EXEC");
                // Each branch is an independent if, but the literals and prefixes do not overlap,
                // so a command matches at most one branch.
                if (Primitive.ConvertToBoolean((cexec2 == "unloadpage")))
                {
                    // A second unload while one is in flight is not queued again; only
                    // purgeopacity records the collision.
                    if (Primitive.ConvertToBoolean(unloadingpage))
                    {
                        purgeopacity = "True";
                    }
                    else
                    {
                        unloadingpage = "True";
                        LitDev.LDQueue.Enqueue("EXECC", cexec2);
                    }
                }
                if (Primitive.ConvertToBoolean((cexec2 == "loadpage")))
                {
                    if (Primitive.ConvertToBoolean(loadingpage))
                    {
                        purgeopacity = "True";
                    }
                    else
                    {
                        loadingpage = "True";
                        LitDev.LDQueue.Enqueue("EXECC", cexec2);
                    }
                }
                // Page changes need both an unload and a load, so either busy flag rejects them,
                // and acceptance sets both flags.
                if (Primitive.ConvertToBoolean(Primitive.op_Or((cexec2 == "+page"),
                    (cexec2 == "addpage"))))
                {
                    if (Primitive.ConvertToBoolean(Primitive.op_Or(unloadingpage, loadingpage)))
                    {
                        purgeopacity = "True";
                    }
                    else
                    {
                        unloadingpage = "True";
                        loadingpage = "True";
                        LitDev.LDQueue.Enqueue("EXECC", cexec2);
                    }
                }
                if (Primitive.ConvertToBoolean(Primitive.op_Or((cexec2 == "-page"),
                    (cexec2 == "minuspage"))))
                {
                    if (Primitive.ConvertToBoolean(Primitive.op_Or(unloadingpage, loadingpage)))
                    {
                        purgeopacity = "True";
                    }
                    else if (Primitive.ConvertToBoolean(((pagenum - 1) > 0)))
                    {
                        unloadingpage = "True";
                        loadingpage = "True";
                        LitDev.LDQueue.Enqueue("EXECC", cexec2);
                    }
                }
                if (Primitive.ConvertToBoolean((cexec2 == "setpage")))
                {
                    if (Primitive.ConvertToBoolean(Primitive.op_Or(unloadingpage, loadingpage)))
                    {
                        purgeopacity = "True";
                    }
                    else
                    {
                        unloadingpage = "True";
                        loadingpage = "True";
                        LitDev.LDQueue.Enqueue("EXECC", cexec2);
                    }
                }
                // Media commands keep their suffix intact for the consumer and ignore the page
                // flags.
                if (Primitive.ConvertToBoolean(Text.StartsWith(cexec2, "mplay:")))
                {
                    LitDev.LDQueue.Enqueue("EXECC", cexec2);
                }
                if (Primitive.ConvertToBoolean(Text.StartsWith(cexec2, "mpause:")))
                {
                    LitDev.LDQueue.Enqueue("EXECC", cexec2);
                }
                if (Primitive.ConvertToBoolean(Text.StartsWith(cexec2, "mstop:")))
                {
                    LitDev.LDQueue.Enqueue("EXECC", cexec2);
                }
            }
            // Keeps the outer loop from spinning when the queue is empty.
            Program.Delay(10);
        }
    }
    
    /// <summary>
    /// Checks each key independently, so several actions can fire in one call. One function key
    /// gets distinct actions by testing Shift, and sometimes Alt, as both "True" and not "True".
    /// </summary>
    internal static void onkey()
    {
        if (Primitive.ConvertToBoolean(LitDev.LDUtilities.KeyDown("F1")))
        {
            chk2 = LitDev.LDProcess.Start((Program.Directory + "\\player_web.exe"), "");
            // A process result below 1 is treated as a failed launch.
            if (Primitive.ConvertToBoolean((chk2 < 1)))
            {
                FC.FCDialogs.ShowMessageAsError("Could not start player web launcher!");
            }
        }
        if (Primitive.ConvertToBoolean(Primitive.op_And(LitDev.LDUtilities.KeyDown("F2"),
                    (LitDev.LDUtilities.KeyDown("Shift") != "True"))))
        {
            // The capture is written only if the save dialog returns a non-empty path; an empty
            // path means the dialog was cancelled.
            cimage = LitDev.LDGraphicsWindow.Capture("", "False");
            cimagep = LitDev.LDDialogs.SaveFile("png", LitDev.LDFile.DocumentsFolder);
            if (Primitive.ConvertToBoolean((cimagep != "")))
            {
                LitDev.LDImage.SaveAs(cimage, cimagep);
            }
        }
        if (Primitive.ConvertToBoolean(Primitive.op_And(LitDev.LDUtilities.KeyDown("F2"),
                    (LitDev.LDUtilities.KeyDown("Shift") == "True"))))
        {
            // Shift+F2 packs the files listed in filestoload into the chosen archive path.
            czipp = LitDev.LDDialogs.SaveFile("Data Archive Files|*.ply;*.player;*.zip|All files (*.*)|*.*", LitDev.LDFile.DocumentsFolder);
            if (Primitive.ConvertToBoolean((czipp != "")))
            {
                LitDev.LDZip.Zip(czipp, filestoload);
            }
        }
        if (Primitive.ConvertToBoolean(Primitive.op_And(LitDev.LDUtilities.KeyDown("F5"),
                    (LitDev.LDUtilities.KeyDown("Shift") != "True"))))
        {
            // Plain F5 queues an unload before restarting, stops the async work and ends the
            // program; Shift+F5 below does the same without the unload.
            LitDev.LDQueue.Enqueue("EXEC", "unloadpage");
            restart();
            FC.FCExtensions.AsyncStopAll();
            Program.Delay(500);
            Program.End();
        }
        if (Primitive.ConvertToBoolean(Primitive.op_And(LitDev.LDUtilities.KeyDown("F5"),
                    (LitDev.LDUtilities.KeyDown("Shift") == "True"))))
        {
            restart();
            FC.FCExtensions.AsyncStopAll();
            Program.Delay(500);
            Program.End();
        }
        // Only a "Yes" answer flips enablelegacy; any other reply leaves the mode unchanged.
        if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(LitDev.LDUtilities.KeyDown("F4"),
                    (LitDev.LDUtilities.KeyDown("Shift") != "True")),
                    (FC.FCKeyboard.IsAltPressed != "True"))))
        {
            LitDev.LDSound.Beep();
            if (Primitive.ConvertToBoolean(enablelegacy))
            {
                chk3 = LitDev.LDDialogs.Confirm("Do you want to switch to normal mode?", GraphicsWindow.Title);
                if (Primitive.ConvertToBoolean((chk3 == "Yes")))
                {
                    enablelegacy = "False";
                }
            }
            else
            {
                chk3 = LitDev.LDDialogs.Confirm("Do you want to switch to legacy mode?", GraphicsWindow.Title);
                if (Primitive.ConvertToBoolean((chk3 == "Yes")))
                {
                    enablelegacy = "True";
                }
            }
        }
        // Shift+F4 shows the splash screen, but only without Alt.
        if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(LitDev.LDUtilities.KeyDown("F4"),
                    (LitDev.LDUtilities.KeyDown("Shift") == "True")),
                    (FC.FCKeyboard.IsAltPressed != "True"))))
        {
            splash();
        }
        // Alt is not tested here, so Alt+F3 without Shift also toggles the console. The console
        // text is cleared when it is hidden.
        if (Primitive.ConvertToBoolean(Primitive.op_And(LitDev.LDUtilities.KeyDown("F3"),
                    (LitDev.LDUtilities.KeyDown("Shift") != "True"))))
        {
            if (Primitive.ConvertToBoolean(debugconsole))
            {
                TextWindow.Clear();
                debugconsole = "False";
                TextWindow.Hide();
            }
            else
            {
                TextWindow.Show();
                TextWindow.Title = (GraphicsWindow.Title + " : Debug Console");
                debugconsole = "True";
            }
        }
        // Shift+F3 sets the same purgeopacity flag that a rejected page command sets.
        if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(LitDev.LDUtilities.KeyDown("F3"),
                    (LitDev.LDUtilities.KeyDown("Shift") == "True")),
                    (FC.FCKeyboard.IsAltPressed != "True"))))
        {
            purgeopacity = "True";
        }
        // Shift+Alt+F3 hides every shape of page lpagenum and shows the shapes of page pagenum at
        // full opacity. For example, with three shapes in @object[lpagenum], i runs 1 to 3. The
        // branch above requires Alt to be up, so the two never fire together.
        if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(LitDev.LDUtilities.KeyDown("F3"),
                    (LitDev.LDUtilities.KeyDown("Shift") == "True")),
                    (FC.FCKeyboard.IsAltPressed == "True"))))
        {
            i99899782 = 1;
            while (Primitive.ConvertToBoolean((i99899782 <= Array.GetItemCount(Primitive.GetArrayValue(@object, lpagenum)))))
            {
                Shapes.SetOpacity(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, lpagenum), i99899782), 0);
                i99899782 += 1;
            }
            i99899782 = 1;
            while (Primitive.ConvertToBoolean((i99899782 <= Array.GetItemCount(Primitive.GetArrayValue(@object, pagenum)))))
            {
                // While an unload is in progress, the current page's shapes are not made visible.
                if (Primitive.ConvertToBoolean((unloadingpage != "True")))
                {
                    Shapes.SetOpacity(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, pagenum), i99899782), 100);
                }
                i99899782 += 1;
            }
        }
        if (Primitive.ConvertToBoolean(LitDev.LDUtilities.KeyDown("Escape")))
        {
            onexit();
        }
        // Arrow keys change page only when the page field lacks focus, so arrows used inside that
        // field do not turn pages.
        if (Primitive.ConvertToBoolean(Primitive.op_And(LitDev.LDUtilities.KeyDown("Right"),
                    (LitDev.LDFocus.GetFocus() != page))))
        {
            LitDev.LDQueue.Enqueue("EXEC", "addpage");
        }
        if (Primitive.ConvertToBoolean(Primitive.op_And(LitDev.LDUtilities.KeyDown("Left"),
                    (LitDev.LDFocus.GetFocus() != page))))
        {
            LitDev.LDQueue.Enqueue("EXEC", "minuspage");
        }
        // F7 and F6 turn pages whatever has focus.
        if (Primitive.ConvertToBoolean(LitDev.LDUtilities.KeyDown("F7")))
        {
            LitDev.LDQueue.Enqueue("EXEC", "addpage");
        }
        if (Primitive.ConvertToBoolean(LitDev.LDUtilities.KeyDown("F6")))
        {
            LitDev.LDQueue.Enqueue("EXEC", "minuspage");
        }
        // Return in the page field queues a jump to the typed page and moves focus to ok, so the
        // field no longer has focus.
        if (Primitive.ConvertToBoolean(Primitive.op_And(LitDev.LDUtilities.KeyDown("Return"),
                    (LitDev.LDFocus.GetFocus() == page))))
        {
            LitDev.LDQueue.Enqueue("EXEC", "setpage");
            LitDev.LDFocus.SetFocus(ok);
        }
        // F9 follows the F5 pattern but restarts through restartselect; Shift+F9 skips the unload.
        if (Primitive.ConvertToBoolean(Primitive.op_And(LitDev.LDUtilities.KeyDown("F9"),
                    (LitDev.LDUtilities.KeyDown("Shift") != "True"))))
        {
            LitDev.LDQueue.Enqueue("EXEC", "unloadpage");
            restartselect();
            FC.FCExtensions.AsyncStopAll();
            Program.Delay(500);
            Program.End();
        }
        if (Primitive.ConvertToBoolean(Primitive.op_And(LitDev.LDUtilities.KeyDown("F9"),
                    (LitDev.LDUtilities.KeyDown("Shift") == "True"))))
        {
            restartselect();
            FC.FCExtensions.AsyncStopAll();
            Program.Delay(500);
            Program.End();
        }
    }
}
