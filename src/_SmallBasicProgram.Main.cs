/*
 * Sets up a full-window page player, decides where its data comes from, and then runs it from one
 * polling loop. Command-line switches, or an open-file dialog when no usable source is named, pick
 * an archive to unpack or a folder, which may be reached through a data-folder marker file; load,
 * loadpages and loadpage then bring in the content, and two background calls, execsub and Opacity,
 * are started and kept alive. The loop, paced by 10 ms delays, reacts to mouse movement and
 * resizing and drains named LDQueue queues: EXECC for page and media commands, SHAPE_EVENT for
 * shape mouse events, MEDIAC for player names and DEBUG for log text. The per-page queues MEDIA
 * and MEDIAL list the page's players and the players that MEDIAC restarts rather than stops. The
 * fields pagenum, mediaplayerstats and the clkobj and medbar groups hold the state these steps
 * share.
 */
using FC;
using LitDev;
using McSherry.SmallBasic.ESL.Wrapper;
using Microsoft.SmallBasic.Library;
using Microsoft.SmallBasic.Library.Internal;

internal sealed partial class _SmallBasicProgram
{
    /// <summary>
    /// Starts the program's body.
    /// </summary>
    [System.STAThread]
    static void Main()
    {
        // Main only forwards to _Main, so all setup and the endless loop run on the thread marked
        // STAThread above.
        _Main();
    }

    /// <summary>
    /// Defines the entry point of the program.
    /// </summary>
    internal static void _Main()
    {
        // The Small Basic runtime is started before the window is first shown, sized or given
        // controls.
        SmallBasicApplication.BeginProgram();
        GraphicsWindow.Show();
        GraphicsWindow.Title = "Player 3.5";
        // The icon is read from icon3.ico in the program's own folder, not from the working
        // directory.
        LDGraphicsWindow.Icon = Text.Append(Program.Directory, @"\icon3.ico");
        // The wait cursor stays until loading ends; LDCursors.Arrow comes back just before the
        // first page load, or before the extraction and folder-access error dialogs.
        LDCursors.Wait();
        // The window is pinned to the top-left corner and sized from the desktop, 90 pixels
        // shorter and 10 narrower: a 1920 by 1080 desktop gives a 1910 by 990 window.
        GraphicsWindow.Top = 0d;
        GraphicsWindow.Left = 0d;
        GraphicsWindow.Height = Desktop.Height - 90d;
        GraphicsWindow.Width = Desktop.Width - 10d;
        GraphicsWindow.BrushColor = "Black";
        GraphicsWindow.PenColor = "Black";
        // Library error pop-ups for general, file and missing-shape errors are turned off;
        // failures are found further down by checking returned values, such as "FAILED" from
        // File.GetFiles or a non-empty result from LDZip.UnZip.
        LDUtilities.ShowErrors = "False";
        LDUtilities.ShowFileErrors = "False";
        LDUtilities.ShowNoShapeErrors = "False";
        // All three dialog kinds take the window title, so prompts, errors and information boxes
        // read "Player 3.5".
        FCDialogs.T_PromptDialogTitle = GraphicsWindow.Title;
        FCDialogs.T_ErrorDialogTitle = GraphicsWindow.Title;
        FCDialogs.T_InformationDialogTitle = GraphicsWindow.Title;
        LDGraphicsWindow.SetActive();
        // The default font size and name are kept in itsz and itfn before anything else can change
        // them.
        itsz = GraphicsWindow.FontSize;
        itfn = GraphicsWindow.FontName;
        // Updates stay paused while the toolbars and controls are created and placed, and resume
        // only once the hidden media bar is built, so the half-built layout is not drawn.
        LDGraphicsWindow.PauseUpdates();
        // Two gray bars form the bottom toolbar: toolbar is 35 pixels tall and sits behind the
        // buttons, toolbar2 is a 5-pixel strip at the very bottom that starts hidden.
        toolbar = Shapes.AddRectangle(GraphicsWindow.Width, 35d);
        LDShapes.BrushColour(toolbar, LDColours.Gray);
        LDShapes.PenColour(toolbar, LDColours.Gray);
        toolbar2 = Shapes.AddRectangle(GraphicsWindow.Width, 5d);
        LDShapes.BrushColour(toolbar2, LDColours.Gray);
        LDShapes.PenColour(toolbar2, LDColours.Gray);
        Shapes.HideShape(toolbar2);
        // Every toolbar control is created at 0,0 and moved into place further down once
        // sizeformula is known.
        back = Controls.AddButton("Back", 0d, 0d);
        next = Controls.AddButton("Next", 0d, 0d);
        ok = Controls.AddButton("Go", 0d, 0d);
        exit = Controls.AddButton("Exit", 0d, 0d);
        page = Controls.AddTextBox(0d, 0d);
        LDControls.TextBoxReadOnly(page, "True");
        relaunch = Controls.AddButton("Relaunch", 0d, 0d);
        about = Controls.AddButton("About", 0d, 0d);
        txtpage = Shapes.AddText("Page:");
        locktoolbar = Controls.AddButton("X x¬", 0d, 0d);
        // The tooltip offers unlocking, which matches toolbarlocked starting as "True" below.
        LDDialogs.ToolTip(locktoolbar, "Unlock Toolbar");
        Shapes.Move(txtpage, 0d, 0d);
        GraphicsWindow.BrushColor = "Green";
        // BrushColor is set to Green only around the progress bar's creation and goes back to
        // Black right after.
        lbar = LDControls.AddProgressBar("150", "25", "H");
        Controls.Move(lbar, 0d, 0d);
        GraphicsWindow.BrushColor = "Black";
        // Horizontal positions are given in ninetieths of the window width. With a 1910-pixel
        // window sizeformula is about 21.2, so Back sits near x 149, Next near 1273 and Exit near
        // 1698; the page label, page box and Go button share the 23-unit mark and are kept apart
        // by fixed offsets of 65 and 230 pixels.
        sizeformula = GraphicsWindow.Width / 90d;
        // Both bars hug the bottom edge: toolbar's top is 35 pixels above it, toolbar2's is 5
        // above, and the controls sit 30 above, 5 pixels inside the bar.
        Shapes.Move(toolbar, 0d, GraphicsWindow.Height - 35d);
        Shapes.Move(toolbar2, 0d, GraphicsWindow.Height - 5d);
        Controls.Move(locktoolbar, 1d * sizeformula, GraphicsWindow.Height - 30d);
        Controls.Move(back, 7d * sizeformula, GraphicsWindow.Height - 30d);
        Controls.Move(next, 60d * sizeformula, GraphicsWindow.Height - 30d);
        Controls.Move(ok, 23d * sizeformula + 230d, GraphicsWindow.Height - 30d);
        Controls.Move(exit, 80d * sizeformula, GraphicsWindow.Height - 30d);
        Controls.Move(page, 23d * sizeformula + 65d, GraphicsWindow.Height - 30d);
        Controls.Move(relaunch, 67d * sizeformula, GraphicsWindow.Height - 30d);
        Controls.Move(about, 73d * sizeformula, GraphicsWindow.Height - 30d);
        Shapes.Move(txtpage, 23d * sizeformula, GraphicsWindow.Height - 30d);
        Controls.Move(lbar, 47d * sizeformula, GraphicsWindow.Height - 30d);
        // Every control gets z-index 2 and both bars get 1, so the gray bars always stay beneath
        // the buttons, box, label and progress bar.
        LDShapes.ZIndex(back, 2d);
        LDShapes.ZIndex(next, 2d);
        LDShapes.ZIndex(ok, 2d);
        LDShapes.ZIndex(exit, 2d);
        LDShapes.ZIndex(page, 2d);
        LDShapes.ZIndex(relaunch, 2d);
        LDShapes.ZIndex(about, 2d);
        LDShapes.ZIndex(txtpage, 2d);
        LDShapes.ZIndex(lbar, 2d);
        LDShapes.ZIndex(locktoolbar, 2d);
        LDShapes.ZIndex(toolbar, 1d);
        LDShapes.ZIndex(toolbar2, 1d);
        // The per-media bar is a 280 by 35 rectangle holding Play, Stop, a 50-wide position box, a
        // "/00.0" length label and Apply, at x offsets 5, 60, 115, 175 and 225 from its left edge;
        // these offsets are reused whenever the bar is moved over a media shape.
        mediarect = Shapes.AddRectangle(280d, 35d);
        LDShapes.BrushColour(mediarect, LDColours.Gray);
        LDShapes.PenColour(mediarect, LDColours.Gray);
        ppbut = Controls.AddButton("Play", 5d, 5d);
        sbut = Controls.AddButton("Stop", 60d, 5d);
        txtbxtim = Controls.AddTextBox(115d, 5d);
        Controls.SetSize(txtbxtim, 50d, 25d);
        shptim = Shapes.AddText("/00.0");
        Shapes.Move(shptim, 175d, 10d);
        abut = Controls.AddButton("Apply", 225d, 5d);
        // mediatoolbar keeps the six bar parts at indices 1 to 6, so loops can show, hide or layer
        // them together; each call is assigned back because SetArrayValue returns the updated
        // array.
        mediatoolbar = Primitive.SetArrayValue(mediarect, mediatoolbar, 1);
        mediatoolbar = Primitive.SetArrayValue(ppbut, mediatoolbar, 2);
        mediatoolbar = Primitive.SetArrayValue(sbut, mediatoolbar, 3);
        mediatoolbar = Primitive.SetArrayValue(txtbxtim, mediatoolbar, 4);
        mediatoolbar = Primitive.SetArrayValue(shptim, mediatoolbar, 5);
        mediatoolbar = Primitive.SetArrayValue(abut, mediatoolbar, 6);
        // The bar parts start hidden at z-index 1 and are shown only when the mouse enters a media
        // shape whose controls flag is set.
        for (imediatoolbarc = 1; imediatoolbarc <= 6; imediatoolbarc = imediatoolbarc + 1)
        {
            LDShapes.ZIndex(Primitive.GetArrayValue(mediatoolbar, imediatoolbarc), 1d);
            Shapes.HideShape(Primitive.GetArrayValue(mediatoolbar, imediatoolbarc));
        }
        LDGraphicsWindow.ResumeUpdates();
        // Program state starts here. Flags are the strings "True" and "False" rather than
        // booleans, and pagetoload is page 1 unless a page switch sets it.
        pagenum = 0;
        lpagenum = 0;
        @object = "";
        debugconsole = "False";
        dosplash = "True";
        requestdata = "True";
        datatoloadpath = "";
        enablelegacy = "False";
        isfile = "True";
        debugdatatmp = "";
        pagetoload = 1d;
        othread = 0;
        toolbarshown = "True";
        toolbarlocked = "True";
        toolbartimeout = 0d;
        lmy = 0;
        lmx = 0;
        disablenextandback = "False";
        mediaplayerstats = "";
        clkobj = "";
        clkobjmin = "False";
        clkobjmon = "False";
        clkobjisph = "False";
        clkobjismed = "False";
        toolbarvdelay = 150d;
        opagealive = 0;
        clkobjismi = "False";
        medialoaded = "False";
        loadingpage = "False";
        unloadingpage = "False";
        opacityrunning = "False";
        purgeopacity = "False";
        ethread = 0;
        medbarshown = "False";
        medbarowner = "";
        medbarownerm = "";
        medbarownerph = "";
        medtoolbaractive = "False";
        notsetupmedtbar = "True";
        cdebug = "";
        dobjarr = "";
        // Start-up lines go onto the DEBUG queue now and wait there; they are printed only on
        // passes of the main loop where debugconsole is "True".
        LDQueue.Enqueue("DEBUG", "Player 3.5 Started On OS :" + ESLSystem.NTVersionString + " NT " + ESLSystem.NTMajorVersion + "." + ESLSystem.NTMinorVersion + "." + ESLSystem.NTBuildNumber);
        LDQueue.Enqueue("DEBUG", "Player 3.5 Started Under: " + ESLSystem.Username);
        LDControls.TextBoxReadOnly(page, "True");
        // The page box is read-only and shows progress text during loading; it becomes editable
        // and shows the page number only once loading is done.
        Controls.SetTextBoxText(page, "Loading...");
        // The window state is set to 2 while switches are read, reset to 0 and kept on top for the
        // splash or layout step, and then set back to 2.
        LDGraphicsWindow.State = 2d;
        if (Program.ArgumentCount > 0d)
        {
            for (i = 1; i <= Program.ArgumentCount; i = i + 1)
            {
                // cargdat is the text after the first "=", counted from 1: for "-p=3" GetIndexOf
                // gives 3 and cargdat is "3". Without any "=" GetIndexOf gives 0, so cargdat is
                // the whole argument.
                carg = Program.GetArgument(i);
                cargdat = Text.GetSubTextToEnd(carg, Text.GetIndexOf(carg, "=") + 1);
                // Switches are matched by substring, not prefix, so "-p=3", "/p=3" and "p=3" all
                // work, and the first test that matches wins because each branch ends in continue.
                // The page value is stored unchecked; a non-number reaches the page box, where the
                // main loop then hides Next and Back.
                if (Primitive.op_Or(Primitive.op_Or(Text.IsSubText(carg, "p="), Text.IsSubText(carg, "page=")), Text.IsSubText(carg, "pagetoload=")))
                {
                    pagetoload = cargdat;
                    continue;
                }
                // A path from f=, folder= or file= is taken only if LDFile.Exists reports it;
                // otherwise the argument is dropped and requestdata stays "True", so the open-file
                // dialog appears later.
                if (Primitive.op_Or(Primitive.op_Or(Text.IsSubText(carg, "f="), Text.IsSubText(carg, "folder=")), Text.IsSubText(carg, "file=")))
                {
                    if (LDFile.Exists(cargdat))
                    {
                        datatoloadpath = cargdat;
                        requestdata = "False";
                        continue;
                    }
                    continue;
                }
                // The splash value is kept as given; ConvertToBoolean decides later whether it
                // means show.
                if (Primitive.op_Or(Text.IsSubText(carg, "s="), Text.IsSubText(carg, "splash=")))
                {
                    dosplash = cargdat;
                    continue;
                }
                // The length limit lets "-nosplash" (9 characters) and "/nosplash" through but
                // skips longer arguments that merely contain the word.
                if (Primitive.op_And(Text.IsSubText(carg, "nosplash"), Text.GetLength(carg) < 10d))
                {
                    dosplash = "False";
                    continue;
                }
                // The legacy value is stored as given, with no check on its text.
                if (Primitive.op_Or(Primitive.op_Or(Text.IsSubText(carg, "l="), Text.IsSubText(carg, "legacy=")), Text.IsSubText(carg, "enablelegacy=")))
                {
                    enablelegacy = cargdat;
                    continue;
                }
                // Only true or false in any letter case are kept, and they are kept in lower case;
                // anything else, an empty value included, falls back to "True".
                if (Primitive.op_Or(Text.IsSubText(carg, "t="), Text.IsSubText(carg, "locktoolbar=")))
                {
                    toolbarlocked = Text.ConvertToLowerCase(cargdat);
                    if (Primitive.op_And(toolbarlocked != "true", toolbarlocked != "false"))
                    {
                        toolbarlocked = "True";
                        continue;
                    }
                    continue;
                }
                // The delay is lowercased and kept only if LDUtilities.IsNumber accepts it,
                // otherwise the 150 default returns; "-td=300" leaves toolbarvdelay as "300".
                if (Primitive.op_Or(Text.IsSubText(carg, "td="), Text.IsSubText(carg, "toolbardelay=")))
                {
                    toolbarvdelay = Text.ConvertToLowerCase(cargdat);
                    if (LDUtilities.IsNumber(toolbarvdelay) != "True")
                    {
                        toolbarvdelay = 150d;
                        continue;
                    }
                    continue;
                }
                if (Primitive.op_Or(Text.IsSubText(carg, "?"), Text.IsSubText(carg, "help")))
                {
                    // Only very short arguments such as "-?" or "-help" show the help text. Longer
                    // ones that contain the word are skipped.
                    if (Text.GetLength(carg) < 6d)
                    {
                        LDSound.Beep();
                        GraphicsWindow.ShowMessage(@"Command Line Info: " + ESLText.CRLF + "The data to load: -f=%file/folder%,-folder=%folder%,-file=%file%" + ESLText.CRLF + "Run as legacy: -l=%true/false%, -legacy=%true/false%, -enablelegacy=%true/false%" + ESLText.CRLF + "The page to start on: -p=%page%, -page=%page%, -pagetoload=%page%" + ESLText.CRLF + "Show/Hide the splash screen: -s=%true/false%, -splash=%true/false%, -nosplash" + ESLText.CRLF + "Lock the toolbar: -t=%true/false%, -locktoolbar=%true/false%" + ESLText.CRLF + "Toolbar Show Delay: -td=%number[time in milliseconds]%, -toolbardelay=%number[time in milliseconds]%" + ESLText.CRLF + "Display this command-line help message: -?, -help.", GraphicsWindow.Title);
                    }
                    continue;
                }
                // An argument that no switch claimed but that names an existing path becomes the
                // data path and suppresses the dialog.
                if (LDFile.Exists(carg))
                {
                    datatoloadpath = carg;
                    requestdata = "False";
                }
            }
        }
        LDGraphicsWindow.State = 0d;
        LDGraphicsWindow.TopMost = "True";
        LDGraphicsWindow.SetActive();
        // Any dosplash value that ConvertToBoolean does not read as true skips the splash and only
        // lays out the window through resize.
        if (!Primitive.ConvertToBoolean(dosplash))
        {
            resize();
        }
        else
        {
            splash();
        }
        LDGraphicsWindow.TopMost = "False";
        LDGraphicsWindow.State = 2d;
        LDGraphicsWindow.SetActive();
        // Repeats until a usable data source is known. When requestdata is "True" the user picks a
        // file and the loop ends after that pass; otherwise the path from the command line is
        // checked, and one that is neither readable nor a folder, or whose marker points nowhere,
        // sets requestdata so the next pass asks.
        while (true)
        {
            if (requestdata == "True")
            {
                // The dialog offers .ply, .player and .zip archives or any file and opens in the
                // Documents folder; an empty result ends the program.
                datatoloadpath = LDDialogs.OpenFile("Data Archive Files|*.ply;*.player;*.zip|All files (*.*)|*.*", LDFile.DocumentsFolder);
                if (datatoloadpath == "")
                {
                    // Every fatal path stops all background calls with AsyncStopAll before
                    // Program.End.
                    FCDialogs.ShowMessageAsInformation("No data archive file selected - Program will now terminate.");
                    FCExtensions.AsyncStopAll();
                    Program.End();
                }
                // The file's whole text is lowercased before it is tested for a data-folder
                // marker; a chosen file with no text at all ends the program.
                datatoloadcontents = Text.ConvertToLowerCase(File.ReadContents(datatoloadpath));
                if (datatoloadcontents == "")
                {
                    FCDialogs.ShowMessageAsInformation("No data archive file selected - Program will now terminate.");
                    FCExtensions.AsyncStopAll();
                    Program.End();
                }
                // A file whose text starts with datafolder:, data folder: or data_folder: is a
                // pointer, not an archive. The target is everything after the first colon, so
                // "datafolder:c:\pages" gives "c:\pages", lowercased like the rest of the text.
                if (Primitive.op_Or(Primitive.op_Or(Text.StartsWith(datatoloadcontents, "datafolder:"), Text.StartsWith(datatoloadcontents, "data folder:")), Text.StartsWith(datatoloadcontents, "data_folder:")))
                {
                    datatoloadpath = Text.GetSubTextToEnd(datatoloadcontents, Text.GetIndexOf(datatoloadcontents, ":") + 1);
                    if (Primitive.op_Or(datatoloadpath == "", LDFile.Exists(datatoloadpath) == "False"))
                    {
                        FCDialogs.ShowMessageAsInformation("Not a valid data folder - Program will now terminate.");
                        FCExtensions.AsyncStopAll();
                        Program.End();
                    }
                    // isfile "False" marks the source as a folder, which skips extraction below.
                    isfile = "False";
                }
                break;
            }
            if (datatoloadpath == "")
            {
                requestdata = "True";
                continue;
            }
            datatoloadcontents = Text.ConvertToLowerCase(File.ReadContents(datatoloadpath));
            // A path that yields no text and whose folder listing also fails is neither a readable
            // file nor a folder, so the dialog is asked for on the next pass.
            if (Primitive.op_And(datatoloadcontents == "", File.GetFiles(datatoloadpath) == "FAILED"))
            {
                requestdata = "True";
                continue;
            }
            // A folder listing that succeeds marks the source as a folder, so no extraction
            // happens.
            if (File.GetFiles(datatoloadpath) != "FAILED")
            {
                isfile = "False";
            }
            // Without a marker the path is used as it stands, whether archive or folder.
            if (!Primitive.op_Or(Primitive.op_Or(Text.StartsWith(datatoloadcontents, "datafolder:"), Text.StartsWith(datatoloadcontents, "data folder:")), Text.StartsWith(datatoloadcontents, "data_folder:")))
            {
                break;
            }
            datatoloadpath = Text.GetSubTextToEnd(datatoloadcontents, Text.GetIndexOf(datatoloadcontents, ":") + 1);
            // A marker pointing to an existing place is taken as a folder; an empty or missing
            // target sends the loop back to the dialog.
            if (!Primitive.op_Or(datatoloadpath == "", LDFile.Exists(datatoloadpath) == "False"))
            {
                isfile = "False";
                break;
            }
            requestdata = "True";
        }
        LDGraphicsWindow.SetActive();
        // Archives are unpacked into a tmp folder beside the program, which is deleted first;
        // LDZip.UnZip is treated as successful when it returns an empty string. If that fails,
        // player_tmp in the system temp folder is tried, and only a second failure ends the
        // program.
        if (isfile == "True")
        {
            Controls.SetTextBoxText(page, "Loading : Extracting...");
            File.DeleteDirectory(Program.Directory + @"\tmp");
            if (LDZip.UnZip(datatoloadpath, Program.Directory + @"\tmp") != "")
            {
                File.DeleteDirectory(LDFile.TempFolder + @"\player_tmp");
                if (LDZip.UnZip(datatoloadpath, LDFile.TempFolder + @"\player_tmp") != "")
                {
                    LDCursors.Arrow();
                    FCDialogs.ShowMessageAsError("Failed to extract the data file: " + datatoloadpath + " - Program will now terminate.");
                    FCExtensions.AsyncStopAll();
                    Program.End();
                }
                else
                {
                    // From here on datatoloadpath always names a folder, either the one given or
                    // the one the archive was unpacked into.
                    datatoloadpath = LDFile.TempFolder + @"\player_tmp";
                }
            }
            else
            {
                datatoloadpath = Program.Directory + @"\tmp";
            }
        }
        Controls.SetTextBoxText(page, "Loading : Data Loading...");
        // filestoload holds the folder listing that load works from; "FAILED" means the folder
        // could not be read and ends the program.
        filestoload = File.GetFiles(datatoloadpath);
        if (filestoload == "FAILED")
        {
            LDCursors.Arrow();
            FCDialogs.ShowMessageAsError("Failed to access the data folder: " + datatoloadpath + " - Program will now terminate.");
            FCExtensions.AsyncStopAll();
            Program.End();
        }
        load();
        Controls.SetTextBoxText(page, "Loading : Pages Loading...");
        // The media-opened handler is attached after load but before loadpages, so it is already
        // in place while the pages' media are being loaded.
        LDControls.MediaPlayerOpened += new SmallBasicCallback(onmediaopened);
        loadpages();
        // AsyncCall starts the named subroutine in the background and returns a handle; the loop
        // retries every 10 ms until that handle is at least 1, and the main loop reuses the same
        // pattern to restart either call.
        while (ethread < 1)
        {
            ethread = FCExtensions.AsyncCall("execsub");
            Program.Delay(10d);
        }
        while (othread < 1)
        {
            othread = FCExtensions.AsyncCall("Opacity");
            Program.Delay(10d);
        }
        // pagenum and lpagenum both start at the requested page, and the page box becomes editable
        // and shows it.
        pagenum = pagetoload;
        lpagenum = pagenum;
        LDControls.TextBoxReadOnly(page, "False");
        Controls.SetTextBoxText(page, pagenum);
        // Event handlers are attached only once data and pages are loaded. Closing the window does
        // not end the program by itself: with ExitOnClose off and CancelClose on, the close goes
        // to onexit.
        Controls.ButtonClicked += new SmallBasicCallback(buttonclicked);
        LDGraphicsWindow.ExitOnClose = "False";
        LDGraphicsWindow.CancelClose = "True";
        LDGraphicsWindow.Closing += new SmallBasicCallback(onexit);
        GraphicsWindow.KeyDown += new SmallBasicCallback(onkey);
        LDControls.MediaPlayerEnded += new SmallBasicCallback(onaudiocomp);
        LDShapes.ShapeEvent += new SmallBasicCallback(shapeevent);
        // The mouse position is captured here so the loop calls onmousemove only after a real
        // move.
        lmx = GraphicsWindow.MouseX;
        lmy = GraphicsWindow.MouseY;
        LDCursors.Arrow();
        // The first page is loaded before the loop starts handling commands and events.
        loadpage();
        // Each pass ends with a 10 ms delay, so the loop runs at most about 100 times a second,
        // slower when a pass does much work.
        while (true)
        {
            // A background call that is no longer running is restarted exactly as at start-up, so
            // a stopped one comes back on the next pass.
            if (FCExtensions.AsyncIsRunning(othread) != "True")
            {
                othread = 0;
                while (othread < 1)
                {
                    othread = FCExtensions.AsyncCall("Opacity");
                    Program.Delay(10d);
                }
            }
            if (FCExtensions.AsyncIsRunning(ethread) != "True")
            {
                ethread = 0;
                while (ethread < 1)
                {
                    ethread = FCExtensions.AsyncCall("execsub");
                    Program.Delay(10d);
                }
            }
            // onmousemove runs only when the pointer moved since the previous pass; lmx and lmy
            // are refreshed further down, after the toolbar checks.
            if (Primitive.op_Or(GraphicsWindow.MouseX != lmx, GraphicsWindow.MouseY != lmy))
            {
                onmousemove();
            }
            // Each dimension is compared with its value from the end of the previous pass; if both
            // changed, resize runs twice in the same pass.
            if (GraphicsWindow.Width != lwidth)
            {
                resize();
            }
            if (GraphicsWindow.Height != lheight)
            {
                resize();
            }
            lheight = GraphicsWindow.Height;
            lwidth = GraphicsWindow.Width;
            if (debugconsole == "True")
            {
                // Every waiting DEBUG line is written to the text window and appended to
                // debugdatatmp with a CRLF.
                while (LDQueue.GetCount("DEBUG") > 0d)
                {
                    cdebug = LDQueue.Dequeue("DEBUG");
                    debugdatatmp = debugdatatmp + cdebug + ESLText.CRLF;
                    TextWindow.WriteLine(cdebug);
                }
                // The text window's close button is disabled again on every pass while the console
                // is on.
                LDGraphicsWindow.ExitButtonMode(TextWindow.Title, "Disabled");
                // Shift+F8 copies the collected debug text to the clipboard; F8 without Shift
                // clears both the buffer and the text window.
                if (Primitive.op_And(LDUtilities.KeyDown("Shift"), LDUtilities.KeyDown("F8")))
                {
                    FCClipboard.SetText(debugdatatmp);
                }
                if (Primitive.op_And(LDUtilities.KeyDown("Shift") != "True", LDUtilities.KeyDown("F8")))
                {
                    debugdatatmp = "";
                    TextWindow.Clear();
                }
            }
            // EXECC is emptied each pass. Each command is tested on its own rather than with else,
            // but since the names differ a command matches only one branch; page steps need
            // pagenum to be a number.
            while (LDQueue.GetCount("EXECC") > 0d)
            {
                cexec = LDQueue.Dequeue("EXECC");
                if (cexec == "unloadpage")
                {
                    LDQueue.Enqueue("DEBUG", "Unloading Page:" + pagenum);
                    unloadpage();
                }
                if (cexec == "loadpage")
                {
                    LDQueue.Enqueue("DEBUG", "Loading Page:" + pagenum);
                    loadpage();
                }
                // A page step unloads, changes the number, shows it and loads: +page from page 4
                // gives page 5.
                if (Primitive.op_Or(cexec == "+page", cexec == "addpage") && LDUtilities.IsNumber(pagenum))
                {
                    LDQueue.Enqueue("DEBUG", "Unloading Page:" + pagenum);
                    unloadpage();
                    pagenum = pagenum + 1;
                    Controls.SetTextBoxText(page, pagenum);
                    LDQueue.Enqueue("DEBUG", "Loading Page:" + pagenum);
                    loadpage();
                }
                // -page is ignored on page 1 because pagenum - 1 must stay above 0; from page 4 it
                // gives page 3.
                if (Primitive.op_Or(cexec == "-page", cexec == "minuspage") && LDUtilities.IsNumber(pagenum) && pagenum - 1 > 0d)
                {
                    LDQueue.Enqueue("DEBUG", "Unloading Page:" + pagenum);
                    unloadpage();
                    pagenum = pagenum - 1;
                    Controls.SetTextBoxText(page, pagenum);
                    LDQueue.Enqueue("DEBUG", "Loading Page:" + pagenum);
                    loadpage();
                }
                // setpage takes whatever text is in the page box as the new page, with no number
                // check, and writes it back.
                if (cexec == "setpage")
                {
                    LDQueue.Enqueue("DEBUG", "Unloading Page:" + pagenum);
                    unloadpage();
                    pagenum = Controls.GetTextBoxText(page);
                    Controls.SetTextBoxText(page, pagenum);
                    LDQueue.Enqueue("DEBUG", "Loading Page:" + pagenum);
                    loadpage();
                }
                // Media commands carry a player name after the first colon, so "mplay:X" acts on
                // X. mediaplayerstats is keyed by that name, and each flag change reads the inner
                // array, sets one key and stores the result back.
                if (Text.StartsWith(cexec, "mplay:"))
                {
                    cobjmedcexec = Text.GetSubTextToEnd(cexec, Text.GetIndexOf(cexec, ":") + 1);
                    LDQueue.Enqueue("DEBUG", "Media Object Play:" + cobjmedcexec);
                    Controls.ShowControl(cobjmedcexec);
                    // Playing sets isplaying and clears stopped and paused, hides the ph
                    // placeholder over the player, and for music also shows musicimg.
                    mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("True", Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "isplaying"), mediaplayerstats, cobjmedcexec);
                    mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("False", Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "stopped"), mediaplayerstats, cobjmedcexec);
                    mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("False", Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "paused"), mediaplayerstats, cobjmedcexec);
                    Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "ph"));
                    LDControls.MediaPlayerPlay(cobjmedcexec);
                    if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "ismusic"))
                    {
                        Shapes.ShowShape(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "musicimg"));
                    }
                }
                // Pausing shows ph with the pause image, hides the player, and sets isplaying
                // "False" and paused "True"; stopped keeps its value.
                if (Text.StartsWith(cexec, "mpause:"))
                {
                    cobjmedcexec = Text.GetSubTextToEnd(cexec, Text.GetIndexOf(cexec, ":") + 1);
                    LDQueue.Enqueue("DEBUG", "Media Object Pause:" + cobjmedcexec);
                    LDControls.MediaPlayerPause(cobjmedcexec);
                    Shapes.ShowShape(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "ph"));
                    LDShapes.SetImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "ph"), Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "pause"));
                    Controls.HideControl(cobjmedcexec);
                    mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("False", Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "isplaying"), mediaplayerstats, cobjmedcexec);
                    mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("True", Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "paused"), mediaplayerstats, cobjmedcexec);
                    LDShapes.SetImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "ph"), Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "pause"));
                    if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "ismusic"))
                    {
                        Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "musicimg"));
                    }
                }
                // Stopping shows ph, hides the player, and sets isplaying "False" and stopped
                // "True"; ph ends up with the play image, which is set last.
                if (Text.StartsWith(cexec, "mstop:"))
                {
                    cobjmedcexec = Text.GetSubTextToEnd(cexec, Text.GetIndexOf(cexec, ":") + 1);
                    LDQueue.Enqueue("DEBUG", "Media Object Stop:" + cobjmedcexec);
                    LDControls.MediaPlayerStop(cobjmedcexec);
                    Shapes.ShowShape(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "ph"));
                    LDShapes.SetImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "ph"), Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "stop"));
                    Controls.HideControl(cobjmedcexec);
                    mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("False", Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "isplaying"), mediaplayerstats, cobjmedcexec);
                    mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("True", Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "stopped"), mediaplayerstats, cobjmedcexec);
                    LDShapes.SetImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "ph"), Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "play"));
                    if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "ismusic"))
                    {
                        Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cobjmedcexec), "musicimg"));
                    }
                }
            }
            // While toolbartimeout is below 1 and the page box lacks focus, the toolbar and cursor
            // are hidden on every pass. The counter drops by one per pass only while the toolbar
            // is unlocked: a value of 150 takes 150 passes, at least 1.5 s given the 10 ms delay.
            if (Primitive.op_And(toolbartimeout < 1d, LDFocus.IsFocus(page) != "True"))
            {
                toolbarhide();
                Mouse.HideCursor();
            }
            if (Primitive.op_And(toolbartimeout > 0d, toolbarlocked != "True"))
            {
                toolbartimeout = toolbartimeout - 1;
            }
            // Next and Back are hidden whenever the page box does not hold a number above 0, as
            // when it is empty or holds text; disablenextandback records that state even when the
            // toolbar is hidden.
            if (LDUtilities.IsNumber(Controls.GetTextBoxText(page)))
            {
                if (Controls.GetTextBoxText(page) > 0d)
                {
                    disablenextandback = "False";
                    if (toolbarshown == "True")
                    {
                        Controls.ShowControl(next);
                        Controls.ShowControl(back);
                    }
                }
                else
                {
                    disablenextandback = "True";
                    if (toolbarshown == "True")
                    {
                        Controls.HideControl(next);
                        Controls.HideControl(back);
                    }
                }
            }
            else
            {
                disablenextandback = "True";
                if (toolbarshown == "True")
                {
                    Controls.HideControl(next);
                    Controls.HideControl(back);
                }
            }
            lmx = GraphicsWindow.MouseX;
            lmy = GraphicsWindow.MouseY;
            // medtoolbaractive is set when a MouseLeave came while the mouse was still over part
            // of the media bar or its owner. It is then polled each pass; once the pointer is over
            // none of the nine parts, a MouseLeave for the owner is queued in the same
            // "1=shape;2=event;" form, so the leave handling below hides the bar.
            if (medtoolbaractive == "True")
            {
                if (!Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(FCControls.IsMoveOver(mediarect), FCControls.IsMoveOver(ppbut)), FCControls.IsMoveOver(sbut)), FCControls.IsMoveOver(abut)), FCControls.IsMoveOver(txtbxtim)), FCControls.IsMoveOver(shptim)), FCControls.IsMoveOver(medbarowner)), FCControls.IsMoveOver(medbarownerm)), FCControls.IsMoveOver(medbarownerph)))
                {
                    medtoolbaractive = "False";
                    LDQueue.Enqueue("SHAPE_EVENT", "1=" + medbarowner + ";2=MouseLeave;");
                }
            }
            // Click tracking has two modes. While clkobjmon is "False" the branch further down
            // watches for MouseDown on a media shape and starts tracking; once it is "True" this
            // branch waits for MouseUp on that shape. In each event, index 1 holds the shape name
            // and index 2 the event name.
            if (clkobjmon == "True")
            {
                while (LDQueue.GetCount("SHAPE_EVENT") > 0d)
                {
                    cmediaobj = LDQueue.Dequeue("SHAPE_EVENT");
                    // A click counts only if the button comes up on the shape that went down. The
                    // shape's kind picks the command, queued on EXEC, and Shift turns it into a
                    // stop: a placeholder plays its player from clkobj2, a player pauses itself,
                    // and a music image pauses the player whose musicimg it is.
                    if (Primitive.GetArrayValue(cmediaobj, 2) == "MouseUp")
                    {
                        if (Primitive.GetArrayValue(cmediaobj, 1) == clkobj)
                        {
                            if (Primitive.op_And(clkobjisph, LDUtilities.KeyDown("Shift") != "True"))
                            {
                                LDQueue.Enqueue("EXEC", "mplay:" + clkobj2);
                            }
                            else if (Primitive.op_And(clkobjisph, LDUtilities.KeyDown("Shift")))
                            {
                                LDQueue.Enqueue("EXEC", "mstop:" + clkobj2);
                            }
                            else if (Primitive.op_And(clkobjismed, LDUtilities.KeyDown("Shift") != "True"))
                            {
                                LDQueue.Enqueue("EXEC", "mpause:" + Primitive.GetArrayValue(cmediaobj, 1));
                            }
                            else if (Primitive.op_And(clkobjismed, LDUtilities.KeyDown("Shift")))
                            {
                                LDQueue.Enqueue("EXEC", "mstop:" + Primitive.GetArrayValue(cmediaobj, 1));
                            }
                            else if (Primitive.op_And(clkobjismi, LDUtilities.KeyDown("Shift") != "True"))
                            {
                                // The loop takes each name off the page's MEDIA queue and puts it
                                // straight back, so no entry is lost and the count stays the same
                                // across the loop; a break only leaves the queue rotated.
                                for (i456 = 1; i456 <= LDQueue.GetCount("MEDIA" + pagenum); i456 = i456 + 1)
                                {
                                    cmedobjfmi = LDQueue.Dequeue("MEDIA" + pagenum);
                                    LDQueue.Enqueue("MEDIA" + pagenum, cmedobjfmi);
                                    if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg") == Primitive.GetArrayValue(cmediaobj, 1))
                                    {
                                        LDQueue.Enqueue("EXEC", "mpause:" + cmedobjfmi);
                                        break;
                                    }
                                }
                            }
                            else if (Primitive.op_And(clkobjismi, LDUtilities.KeyDown("Shift")))
                            {
                                for (i456 = 1; i456 <= LDQueue.GetCount("MEDIA" + pagenum); i456 = i456 + 1)
                                {
                                    cmedobjfmi = LDQueue.Dequeue("MEDIA" + pagenum);
                                    LDQueue.Enqueue("MEDIA" + pagenum, cmedobjfmi);
                                    if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg") == Primitive.GetArrayValue(cmediaobj, 1))
                                    {
                                        LDQueue.Enqueue("EXEC", "mstop:" + cmedobjfmi);
                                        break;
                                    }
                                }
                            }
                            // Tracking is cleared after any MouseUp on the tracked shape, whether
                            // or not a command was queued.
                            clkobj = "";
                            clkobjmin = "False";
                            clkobjmon = "False";
                            clkobjismed = "False";
                            clkobjisph = "False";
                            clkobjismi = "False";
                            clkobj2 = "";
                        }
                    }
                    if (Primitive.GetArrayValue(cmediaobj, 2) == "MouseLeave")
                    {
                        // A leave from the bar owner's player, music image or placeholder hides
                        // the bar only if the pointer is over none of its parts; otherwise
                        // medtoolbaractive hands the check to the polling above.
                        if (Primitive.op_Or(Primitive.op_Or(Primitive.GetArrayValue(cmediaobj, 1) == medbarowner, Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, medbarowner), "musicimg")), Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, medbarowner), "ph")))
                        {
                            if (Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(FCControls.IsMoveOver(mediarect), FCControls.IsMoveOver(ppbut)), FCControls.IsMoveOver(sbut)), FCControls.IsMoveOver(abut)), FCControls.IsMoveOver(txtbxtim)), FCControls.IsMoveOver(shptim)), FCControls.IsMoveOver(medbarowner)), FCControls.IsMoveOver(medbarownerm)), FCControls.IsMoveOver(medbarownerph)))
                            {
                                medtoolbaractive = "True";
                            }
                            else
                            {
                                medbarowner = "";
                                medbarownerm = "";
                                medbarownerph = "";
                                for (imediatoolbarc = 1; imediatoolbarc <= 6; imediatoolbarc = imediatoolbarc + 1)
                                {
                                    Shapes.HideShape(Primitive.GetArrayValue(mediatoolbar, imediatoolbarc));
                                }
                                LDQueue.Enqueue("DEBUG", "Media ToolBar Hidden");
                                medbarshown = "False";
                            }
                        }
                        // Leaving the tracked shape marks the pointer as outside it, so a later
                        // button press cancels the click.
                        if (Primitive.GetArrayValue(cmediaobj, 1) == clkobj)
                        {
                            clkobjmin = "False";
                        }
                    }
                    if (Primitive.GetArrayValue(cmediaobj, 2) == "MouseEnter")
                    {
                        // With no bar shown, the page's players are searched for the one whose
                        // player, music image or placeholder was entered, and the bar appears only
                        // for a player whose controls flag is set. If a bar is already shown,
                        // entering a shape clears medtoolbaractive instead.
                        if (medbarshown != "True")
                        {
                            for (i456 = 1; i456 <= LDQueue.GetCount("MEDIA" + pagenum); i456 = i456 + 1)
                            {
                                cmedobjfmi = LDQueue.Dequeue("MEDIA" + pagenum);
                                LDQueue.Enqueue("MEDIA" + pagenum, cmedobjfmi);
                                if (Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "object"))
                                {
                                    if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "controls"))
                                    {
                                        medbarowner = cmedobjfmi;
                                        medbarownerph = Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph");
                                        for (imediatoolbarc = 1; imediatoolbarc <= 6; imediatoolbarc = imediatoolbarc + 1)
                                        {
                                            Shapes.ShowShape(Primitive.GetArrayValue(mediatoolbar, imediatoolbarc));
                                        }
                                        // The bar covers the bottom 35 pixels of the entered
                                        // shape: for a shape with top 100 and height 240 the
                                        // rectangle's top is 305, the buttons and box sit at 310
                                        // and the length label at 315, each at its fixed x offset
                                        // from the shape's left edge.
                                        Shapes.Move(mediarect, LDShapes.GetLeft(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "object")), LDShapes.GetTop(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "object")) + LDShapes.Height(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "object")) - 35d);
                                        Shapes.Move(ppbut, LDShapes.GetLeft(mediarect) + 5d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(sbut, LDShapes.GetLeft(mediarect) + 60d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(txtbxtim, LDShapes.GetLeft(mediarect) + 115d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(shptim, LDShapes.GetLeft(mediarect) + 175d, LDShapes.GetTop(mediarect) + 10d);
                                        Shapes.Move(abut, LDShapes.GetLeft(mediarect) + 225d, LDShapes.GetTop(mediarect) + 5d);
                                        medbarshown = "True";
                                        // notsetupmedtbar is set so the time display below
                                        // refreshes once for the new owner even when it is not
                                        // playing.
                                        notsetupmedtbar = "True";
                                        LDQueue.Enqueue("DEBUG", "Media ToolBar Shown");
                                    }
                                }
                                else if (Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg"))
                                {
                                    if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "controls"))
                                    {
                                        medbarowner = cmedobjfmi;
                                        // Entering through the music image also records it in
                                        // medbarownerm, so the hover checks include that image.
                                        medbarownerm = Primitive.GetArrayValue(cmediaobj, 1);
                                        medbarownerph = Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph");
                                        for (imediatoolbarc = 1; imediatoolbarc <= 6; imediatoolbarc = imediatoolbarc + 1)
                                        {
                                            Shapes.ShowShape(Primitive.GetArrayValue(mediatoolbar, imediatoolbarc));
                                        }
                                        Shapes.Move(mediarect, LDShapes.GetLeft(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg")), LDShapes.GetTop(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg")) + LDShapes.Height(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg")) - 35d);
                                        Shapes.Move(ppbut, LDShapes.GetLeft(mediarect) + 5d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(sbut, LDShapes.GetLeft(mediarect) + 60d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(txtbxtim, LDShapes.GetLeft(mediarect) + 115d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(shptim, LDShapes.GetLeft(mediarect) + 175d, LDShapes.GetTop(mediarect) + 10d);
                                        Shapes.Move(abut, LDShapes.GetLeft(mediarect) + 225d, LDShapes.GetTop(mediarect) + 5d);
                                        medbarshown = "True";
                                        notsetupmedtbar = "True";
                                        LDQueue.Enqueue("DEBUG", "Media ToolBar Shown");
                                    }
                                }
                                else if (Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph"))
                                {
                                    if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "controls"))
                                    {
                                        medbarowner = cmedobjfmi;
                                        // For a placeholder the music image is recorded only when
                                        // the player is marked as music.
                                        if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ismusic"))
                                        {
                                            medbarownerm = Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg");
                                        }
                                        medbarownerph = Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph");
                                        for (imediatoolbarc = 1; imediatoolbarc <= 6; imediatoolbarc = imediatoolbarc + 1)
                                        {
                                            Shapes.ShowShape(Primitive.GetArrayValue(mediatoolbar, imediatoolbarc));
                                        }
                                        Shapes.Move(mediarect, LDShapes.GetLeft(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph")), LDShapes.GetTop(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph")) + LDShapes.Height(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph")) - 35d);
                                        Shapes.Move(ppbut, LDShapes.GetLeft(mediarect) + 5d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(sbut, LDShapes.GetLeft(mediarect) + 60d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(txtbxtim, LDShapes.GetLeft(mediarect) + 115d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(shptim, LDShapes.GetLeft(mediarect) + 175d, LDShapes.GetTop(mediarect) + 10d);
                                        Shapes.Move(abut, LDShapes.GetLeft(mediarect) + 225d, LDShapes.GetTop(mediarect) + 5d);
                                        medbarshown = "True";
                                        notsetupmedtbar = "True";
                                        LDQueue.Enqueue("DEBUG", "Media ToolBar Shown");
                                    }
                                }
                            }
                        }
                        else
                        {
                            medtoolbaractive = "False";
                        }
                        // Re-entering the tracked shape marks the pointer as inside again, so the
                        // click can still complete.
                        if (Primitive.GetArrayValue(cmediaobj, 1) == clkobj)
                        {
                            clkobjmin = "True";
                        }
                    }
                    // A mouse button that is down while the pointer is outside the tracked shape
                    // clears all tracking, so a press that wandered off never turns into a
                    // command.
                    if (Primitive.op_And(clkobjmin != "True", Primitive.op_Or(Mouse.IsLeftButtonDown, Mouse.IsRightButtonDown)))
                    {
                        clkobj = "";
                        clkobjmin = "False";
                        clkobjmon = "False";
                        clkobjismed = "False";
                        clkobjisph = "False";
                        clkobjismi = "False";
                        clkobj2 = "";
                    }
                }
            }
            else
            {
                while (LDQueue.GetCount("SHAPE_EVENT") > 0d)
                {
                    cmediaobj = LDQueue.Dequeue("SHAPE_EVENT");
                    // Only MouseDown starts tracking; MouseUp events are not looked at while
                    // nothing is tracked.
                    if (Primitive.GetArrayValue(cmediaobj, 2) == "MouseDown")
                    {
                        // The first page player whose player, music image or placeholder is the
                        // pressed shape sets the tracking kind; only the placeholder case stores
                        // the player name in clkobj2, which the MouseUp branch needs to start that
                        // player.
                        for (i300 = 1; i300 <= LDQueue.GetCount("MEDIA" + pagenum); i300 = i300 + 1)
                        {
                            cmediaobj2 = LDQueue.Dequeue("MEDIA" + pagenum);
                            LDQueue.Enqueue("MEDIA" + pagenum, cmediaobj2);
                            if (Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmediaobj2), "object"))
                            {
                                clkobj = Primitive.GetArrayValue(cmediaobj, 1);
                                clkobjmin = "True";
                                clkobjmon = "True";
                                clkobjismed = "True";
                                clkobjisph = "False";
                                clkobjismi = "False";
                                break;
                            }
                            if (Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmediaobj2), "musicimg"))
                            {
                                clkobj = Primitive.GetArrayValue(cmediaobj, 1);
                                clkobjmin = "True";
                                clkobjmon = "True";
                                clkobjismed = "False";
                                clkobjisph = "False";
                                clkobjismi = "True";
                                break;
                            }
                            if (Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmediaobj2), "ph"))
                            {
                                clkobj = Primitive.GetArrayValue(cmediaobj, 1);
                                clkobjmin = "True";
                                clkobjmon = "True";
                                clkobjisph = "True";
                                clkobjismed = "False";
                                clkobjismi = "False";
                                clkobj2 = cmediaobj2;
                                break;
                            }
                        }
                    }
                    if (Primitive.GetArrayValue(cmediaobj, 2) == "MouseLeave")
                    {
                        // The same leave test as above hides the bar or hands the check to the
                        // polling, but here no click is being tracked, so clkobjmin is untouched.
                        if (Primitive.op_Or(Primitive.op_Or(Primitive.GetArrayValue(cmediaobj, 1) == medbarowner, Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, medbarowner), "musicimg")), Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, medbarowner), "ph")))
                        {
                            if (Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(FCControls.IsMoveOver(mediarect), FCControls.IsMoveOver(ppbut)), FCControls.IsMoveOver(sbut)), FCControls.IsMoveOver(abut)), FCControls.IsMoveOver(txtbxtim)), FCControls.IsMoveOver(shptim)), FCControls.IsMoveOver(medbarowner)), FCControls.IsMoveOver(medbarownerm)), FCControls.IsMoveOver(medbarownerph)))
                            {
                                medtoolbaractive = "True";
                            }
                            else
                            {
                                medbarowner = "";
                                medbarownerm = "";
                                medbarownerph = "";
                                for (imediatoolbarc = 1; imediatoolbarc <= 6; imediatoolbarc = imediatoolbarc + 1)
                                {
                                    Shapes.HideShape(Primitive.GetArrayValue(mediatoolbar, imediatoolbarc));
                                }
                                LDQueue.Enqueue("DEBUG", "Media ToolBar Hidden");
                                medbarshown = "False";
                            }
                        }
                    }
                    if (Primitive.GetArrayValue(cmediaobj, 2) == "MouseEnter")
                    {
                        if (medbarshown != "True")
                        {
                            for (i456 = 1; i456 <= LDQueue.GetCount("MEDIA" + pagenum); i456 = i456 + 1)
                            {
                                cmedobjfmi = LDQueue.Dequeue("MEDIA" + pagenum);
                                LDQueue.Enqueue("MEDIA" + pagenum, cmedobjfmi);
                                if (Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "object"))
                                {
                                    if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "controls"))
                                    {
                                        medbarowner = cmedobjfmi;
                                        medbarownerph = Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph");
                                        for (imediatoolbarc = 1; imediatoolbarc <= 6; imediatoolbarc = imediatoolbarc + 1)
                                        {
                                            Shapes.ShowShape(Primitive.GetArrayValue(mediatoolbar, imediatoolbarc));
                                        }
                                        Shapes.Move(mediarect, LDShapes.GetLeft(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "object")), LDShapes.GetTop(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "object")) + LDShapes.Height(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "object")) - 35d);
                                        Shapes.Move(ppbut, LDShapes.GetLeft(mediarect) + 5d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(sbut, LDShapes.GetLeft(mediarect) + 60d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(txtbxtim, LDShapes.GetLeft(mediarect) + 115d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(shptim, LDShapes.GetLeft(mediarect) + 175d, LDShapes.GetTop(mediarect) + 10d);
                                        Shapes.Move(abut, LDShapes.GetLeft(mediarect) + 225d, LDShapes.GetTop(mediarect) + 5d);
                                        medbarshown = "True";
                                        notsetupmedtbar = "True";
                                        LDQueue.Enqueue("DEBUG", "Media ToolBar Shown");
                                    }
                                }
                                else if (Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg"))
                                {
                                    if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "controls"))
                                    {
                                        medbarowner = cmedobjfmi;
                                        medbarownerm = Primitive.GetArrayValue(cmediaobj, 1);
                                        medbarownerph = Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph");
                                        for (imediatoolbarc = 1; imediatoolbarc <= 6; imediatoolbarc = imediatoolbarc + 1)
                                        {
                                            Shapes.ShowShape(Primitive.GetArrayValue(mediatoolbar, imediatoolbarc));
                                        }
                                        Shapes.Move(mediarect, LDShapes.GetLeft(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg")), LDShapes.GetTop(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg")) + LDShapes.Height(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg")) - 35d);
                                        Shapes.Move(ppbut, LDShapes.GetLeft(mediarect) + 5d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(sbut, LDShapes.GetLeft(mediarect) + 60d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(txtbxtim, LDShapes.GetLeft(mediarect) + 115d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(shptim, LDShapes.GetLeft(mediarect) + 175d, LDShapes.GetTop(mediarect) + 10d);
                                        Shapes.Move(abut, LDShapes.GetLeft(mediarect) + 225d, LDShapes.GetTop(mediarect) + 5d);
                                        medbarshown = "True";
                                        notsetupmedtbar = "True";
                                        LDQueue.Enqueue("DEBUG", "Media ToolBar Shown");
                                    }
                                }
                                else if (Primitive.GetArrayValue(cmediaobj, 1) == Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph"))
                                {
                                    if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "controls"))
                                    {
                                        medbarowner = cmedobjfmi;
                                        if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ismusic"))
                                        {
                                            medbarownerm = Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "musicimg");
                                        }
                                        medbarownerph = Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph");
                                        for (imediatoolbarc = 1; imediatoolbarc <= 6; imediatoolbarc = imediatoolbarc + 1)
                                        {
                                            Shapes.ShowShape(Primitive.GetArrayValue(mediatoolbar, imediatoolbarc));
                                        }
                                        Shapes.Move(mediarect, LDShapes.GetLeft(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph")), LDShapes.GetTop(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph")) + LDShapes.Height(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, cmedobjfmi), "ph")) - 35d);
                                        Shapes.Move(ppbut, LDShapes.GetLeft(mediarect) + 5d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(sbut, LDShapes.GetLeft(mediarect) + 60d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(txtbxtim, LDShapes.GetLeft(mediarect) + 115d, LDShapes.GetTop(mediarect) + 5d);
                                        Shapes.Move(shptim, LDShapes.GetLeft(mediarect) + 175d, LDShapes.GetTop(mediarect) + 10d);
                                        Shapes.Move(abut, LDShapes.GetLeft(mediarect) + 225d, LDShapes.GetTop(mediarect) + 5d);
                                        medbarshown = "True";
                                        notsetupmedtbar = "True";
                                        LDQueue.Enqueue("DEBUG", "Media ToolBar Shown");
                                    }
                                }
                            }
                        }
                        else
                        {
                            medtoolbaractive = "False";
                        }
                    }
                }
                // MEDIAC names are handled only on passes when no click is being tracked. If the
                // page has a MEDIAL list, a name found there and not stopped is restarted from the
                // beginning: stopped, paused for 10 ms and played again.
                while (LDQueue.GetCount("MEDIAC") > 0d)
                {
                    ctmpaudioreg3 = LDQueue.Dequeue("MEDIAC");
                    if (LDQueue.GetCount("MEDIAL" + pagenum) > 0d)
                    {
                        // The MEDIAL queue is rotated once through, so its entries survive the
                        // scan. An item that no entry matches is stopped at the last entry, which
                        // is out of the queue while it is looked at.
                        medialfound = "False";
                        for (i100 = 1; i100 <= LDQueue.GetCount("MEDIAL" + pagenum); i100 = i100 + 1)
                        {
                            ctmpaudioreg2 = LDQueue.Dequeue("MEDIAL" + pagenum);
                            if (Primitive.op_And(ctmpaudioreg2 == ctmpaudioreg3, Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "stopped") != "True"))
                            {
                                medialfound = "True";
                                LDControls.MediaPlayerStop(ctmpaudioreg3);
                                Program.Delay(10d);
                                LDControls.MediaPlayerPlay(ctmpaudioreg3);
                            }
                            else if (Primitive.op_And(Primitive.op_And(medialfound != "True", i100 > LDQueue.GetCount("MEDIAL" + pagenum)), Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "stopped") != "True"))
                            {
                                // The fallback stops the player as mstop does. With 3 MEDIAL
                                // entries, GetCount is 2 during the third pass, so 3 > 2 holds
                                // only then.
                                LDControls.MediaPlayerStop(ctmpaudioreg3);
                                Shapes.ShowShape(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "ph"));
                                LDShapes.SetImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "ph"), Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "stop"));
                                Controls.HideControl(ctmpaudioreg3);
                                if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "ismusic"))
                                {
                                    Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "musicimg"));
                                }
                                mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("False", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "isplaying"), mediaplayerstats, ctmpaudioreg3);
                                mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("True", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "stopped"), mediaplayerstats, ctmpaudioreg3);
                                LDShapes.SetImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "ph"), Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "play"));
                            }
                            LDQueue.Enqueue("MEDIAL" + pagenum, ctmpaudioreg2);
                        }
                    }
                    else if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "stopped") != "True")
                    {
                        // With no MEDIAL list for the page, each name not already stopped is
                        // stopped and reset in the same way, ph ending on the play image.
                        LDControls.MediaPlayerStop(ctmpaudioreg3);
                        Shapes.ShowShape(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "ph"));
                        LDShapes.SetImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "ph"), Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "stop"));
                        Controls.HideControl(ctmpaudioreg3);
                        if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "ismusic"))
                        {
                            Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "musicimg"));
                        }
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("False", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "isplaying"), mediaplayerstats, ctmpaudioreg3);
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("True", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "stopped"), mediaplayerstats, ctmpaudioreg3);
                        LDShapes.SetImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "ph"), Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg3), "play"));
                    }
                    // Each MEDIAC name adds a 10 ms pause, so a long queue slows that pass.
                    Program.Delay(10d);
                }
            }
            // medbarshown is read as a boolean and medbarowner must name a player, so the time
            // display runs only while a bar is shown for some player.
            if (Primitive.op_And(medbarshown, medbarowner != ""))
            {
                if (Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, medbarowner), "isplaying"))
                {
                    LDControls.TextBoxReadOnly(txtbxtim, "True");
                    // Position and length are shown in tenths: the raw value is divided by 100,
                    // rounded and multiplied by 0.1, so 12345 displays as 12.3. The box is
                    // read-only while playing and the button offers Pause.
                    Controls.SetTextBoxText(txtbxtim, 0.1 * Math.Round(LDControls.MediaPlayerPosition(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, medbarowner), "object")) / 100d));
                    Shapes.SetText(shptim, Text.Append(" / ", 0.1 * Math.Round(LDControls.MediaPlayerPlayTime(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, medbarowner), "object")) / 100d)));
                    Controls.SetButtonCaption(ppbut, "Pause");
                    notsetupmedtbar = "True";
                }
                else if (notsetupmedtbar == "True")
                {
                    // When the owner is not playing this branch runs once: the box becomes
                    // editable, both values are refreshed, Play is offered, and notsetupmedtbar
                    // goes "False" so later passes leave a typed value alone until playback or a
                    // new bar sets it again.
                    LDControls.TextBoxReadOnly(txtbxtim, "False");
                    Controls.SetTextBoxText(txtbxtim, 0.1 * Math.Round(LDControls.MediaPlayerPosition(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, medbarowner), "object")) / 100d));
                    Shapes.SetText(shptim, Text.Append(" / ", 0.1 * Math.Round(LDControls.MediaPlayerPlayTime(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, medbarowner), "object")) / 100d)));
                    Controls.SetButtonCaption(ppbut, "Play");
                    notsetupmedtbar = "False";
                }
            }
            // The 10 ms delay paces the loop and gives the background calls and event handlers
            // time to run between passes.
            Program.Delay(10d);
        }
        TextWindow.PauseIfVisible();
        SmallBasicApplication.EndProgram();
    }
}
