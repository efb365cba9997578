/*
 * Handles the window's button clicks, mouse moves, shape events and media-completion events. Most
 * button actions only queue a command name on the "EXEC" queue. unloadpage tears down the current
 * page while stepping a progress bar: it stops the page's players, hides its shapes and the media
 * toolbar, then waits for the animation queues and the opacity flag to clear. audioloop restarts
 * looping players that onaudiocomp reports as finished. State passes through static fields such as
 * pagenum, medbarowner and toolbarlocked, which hold the strings "True" and "False".
 */
using Microsoft.SmallBasic.Library;
using LitDev;

sealed partial class _SmallBasicProgram {
/// <summary>
/// Implements the code defined by the 'buttonclicked' subroutine.
/// </summary>

internal static void buttonclicked() {
// The clicked button is read once, so each independent check below compares against the same
// click.
lstbuttonclk = Controls.LastClickedButton;
// Navigation only queues a command name, and the page change happens where "EXEC" is read.
if (Primitive.ConvertToBoolean(lstbuttonclk == next)) {
LDQueue.Enqueue("EXEC", "addpage");
}
if (Primitive.ConvertToBoolean(lstbuttonclk == back)) {
LDQueue.Enqueue("EXEC", "minuspage");
}
if (Primitive.ConvertToBoolean(lstbuttonclk == ok)) {
LDQueue.Enqueue("EXEC", "setpage");

}
if (Primitive.ConvertToBoolean(lstbuttonclk == exit)) {
onexit();
}
// The order is: queue the unload, relaunch with the current file and page, stop async work, wait
// 500 ms, then end this instance.
if (Primitive.ConvertToBoolean(lstbuttonclk == relaunch)) {
LDQueue.Enqueue("EXEC", "unloadpage");

restart();

FC.FCExtensions.AsyncStopAll();
Program.Delay(500);

Program.End();
}
if (Primitive.ConvertToBoolean(lstbuttonclk == about)) {
LDSound.Beep();
GraphicsWindow.ShowMessage("About " 
+ "" 
+ GraphicsWindow.Title 
+ " on winx86 using .net framework 4.5, Created by Sam Placeholder (Independant developer)." 

+ "" 
+ Text.GetCharacter(10) 
+ "" 
+ Text.GetCharacter(13) 
+ "" 
+ "Program Distribution - GNU GENERAL PUBLIC LICENSE Version 3, June 2007." 

+ "" 
+ Text.GetCharacter(10) 
+ "" 
+ Text.GetCharacter(13) 
+ "" 
+ "(C) Sam Placeholder 2013-2017 (I allow Distribution(IaD))" 

+ "" 
+ Text.GetCharacter(10) 
+ "" 
+ Text.GetCharacter(13) 
+ "" 
+ "Contact at: developer@mail.example , support@mail.example" 

+ "" 
+ Text.GetCharacter(10) 
+ "" 
+ Text.GetCharacter(13) 
+ "" 
+ "Portions copyright:" 

+ "" 
+ Text.GetCharacter(10) 
+ "" 
+ Text.GetCharacter(13) 
+ "" 
+ "(C) Microsoft corp. 2015" 

+ "" 
+ Text.GetCharacter(10) 
+ "" 
+ Text.GetCharacter(13) 
+ "" 
+ "(C) lit dev 2015" 

+ "" 
+ Text.GetCharacter(10) 
+ "" 
+ Text.GetCharacter(13) 
+ "" 
+ "(C) fermy company 2015." 

+ "" 
+ Text.GetCharacter(10) 
+ "" 
+ Text.GetCharacter(13) 
+ "" 
+ "(C) Robin Example 2012-2013." 

+ "" 
+ Text.GetCharacter(10) 
+ "" 
+ Text.GetCharacter(13) 
+ "" 
+ "Report Bugs on the youtube showcase comments and find out how to script pages by pressing the F1 key."
, GraphicsWindow.Title);

}
// The caption and tooltip name the action the next click will take, and toolbarhide reads
// toolbarlocked.
if (Primitive.ConvertToBoolean(lstbuttonclk == locktoolbar)) {
if (Primitive.ConvertToBoolean(toolbarlocked)) {
Controls.SetButtonCaption(locktoolbar, "  x¬");
LDDialogs.ToolTip(locktoolbar, "Lock Toolbar");
toolbarlocked = "False";
} else {
Controls.SetButtonCaption(locktoolbar, "X x¬");
LDDialogs.ToolTip(locktoolbar, "Unlock Toolbar");
toolbarlocked = "True";
}
}
// A plain click toggles play and pause by the owner's "isplaying" entry, while Shift with the
// click stops playback instead.
if (Primitive.ConvertToBoolean(Primitive.op_And((lstbuttonclk == ppbut), 
(LDUtilities.KeyDown("Shift") != "True")))) {
if (Primitive.ConvertToBoolean(mediaplayerstats[medbarowner]["isplaying"])) {
LDQueue.Enqueue("EXEC", "mpause:" + medbarowner);

} else {
LDQueue.Enqueue("EXEC", "mplay:" + medbarowner);

}
}
if (Primitive.ConvertToBoolean(Primitive.op_And((lstbuttonclk == ppbut), 
(LDUtilities.KeyDown("Shift"))))) {
LDQueue.Enqueue("EXEC", "mstop:" + medbarowner);
}
if (Primitive.ConvertToBoolean(lstbuttonclk == sbut)) {
LDQueue.Enqueue("EXEC", "mstop:" + medbarowner);

}
// Seeking is only allowed while not playing, and the text must be a number from 0 to the play time
// rounded to tenths. For example, a play time of 123456 gives 0.1 * Round(1234.56) = 123.5 as the
// limit, and an input of 12.34 seeks to 100 * Round(123.4) = 12300.
if (Primitive.ConvertToBoolean(lstbuttonclk == abut)) {
if (Primitive.ConvertToBoolean(mediaplayerstats[medbarowner]["isplaying"] != "True")) {
if (Primitive.ConvertToBoolean(LDUtilities.IsNumber(Controls.GetTextBoxText(txtbxtim)))) {
if (Primitive.ConvertToBoolean(Primitive.op_And((Controls.GetTextBoxText(txtbxtim) >= 0), 
(Controls.GetTextBoxText(txtbxtim) <= 0.1 * Math.Round(LDControls.MediaPlayerPlayTime(mediaplayerstats[medbarowner]["object"]) / 100))))) {
LDControls.MediaPlayerSeek(mediaplayerstats[medbarowner]["object"], 100 * Math.Round(Controls.GetTextBoxText(txtbxtim) * 10));

}
} else {
// Non-numeric text only sets notsetupmedtbar and does not seek.
notsetupmedtbar = "True";
}
}
}
}
/// <summary>
/// Implements the code defined by the 'unloadpage' subroutine.
/// </summary>

internal static void unloadpage() {
 unloadingpage = "True";
LDCursors.Starting();

// The unloaded page number is kept in lpagenum for the final opacity reset.
lpagenum = pagenum;

GraphicsWindow.BackgroundColor = LDColours.White;

GraphicsWindow.Title = "Player 3.5";

opagealive = 0;

LDControls.ProgressBarValue(lbar, 0);
// Only a page with an object array goes through the animation, player and shape teardown.
if (Primitive.ConvertToBoolean(Array.IsArray(@object[pagenum]))) {
ttlp = Array.GetItemCount(@object[pagenum]);

// This spreads 25 progress points over the objects: 50 objects give 1 / (50 / 25) = 0.5 per step.
// The first loop covers 0 to 25 and the second covers 25 to 50.
aper = 1 / (ttlp / 25);

per = 0;

i = 1;
while (Primitive.ConvertToBoolean(i <= Array.GetItemCount(@object[pagenum]))) {
LDControls.ProgressBarValue(lbar, per);

animateh();

per += aper;
i += 1;
}

FC.FCExtensions.AsyncStop(audiolooptid);

audiolooptid = "";

i100098 = 1;
// Each player is dequeued, stopped and re-enqueued, so the queue keeps the same players in the
// same order. The count stays constant during the loop.
while (Primitive.ConvertToBoolean(i100098 <= LDQueue.GetCount("AUDIO" + pagenum))) {
ctmpaudioreg = LDQueue.Dequeue("AUDIO" + pagenum);
LDControls.MediaPlayerStop(ctmpaudioreg);
LDQueue.Enqueue("AUDIO" + pagenum, ctmpaudioreg);
i100098 += 1;
}

i100098 = 1;
// Media players get the same rotation, and they are also hidden, along with the image of any music
// entry.
while (Primitive.ConvertToBoolean(i100098 <= LDQueue.GetCount("MEDIA" + pagenum))) {
ctmpaudioreg = LDQueue.Dequeue("MEDIA" + pagenum);
LDControls.MediaPlayerStop(ctmpaudioreg);
Controls.HideControl(ctmpaudioreg);
if (Primitive.ConvertToBoolean(mediaplayerstats[ctmpaudioreg]["ismusic"])) {
Shapes.HideShape(mediaplayerstats[ctmpaudioreg]["musicimg"]);
}
LDQueue.Enqueue("MEDIA" + pagenum, ctmpaudioreg);
i100098 += 1;
}

ttlp = Array.GetItemCount(@object[pagenum]);

aper = 1 / (ttlp / 25);

per = 25;

i = 1;
while (Primitive.ConvertToBoolean(i <= Array.GetItemCount(@object[pagenum]))) {
LDControls.ProgressBarValue(lbar, per);

LDDialogs.ToolTip(@object[pagenum][i], "");

Shapes.HideShape(@object[pagenum][i]);

per += aper;
i += 1;
}
}

// This clears toolbar ownership and hides the media toolbar's six shapes.
medbarowner = "";

medbarownerm = "";

imediatoolbarc = 1;
while (Primitive.ConvertToBoolean(imediatoolbarc <= 6)) {
Shapes.HideShape(mediatoolbar[imediatoolbarc]);

imediatoolbarc += 1;
}

medbarshown = "False";

medtoolbaractive = "False";

LDControls.ProgressBarValue(lbar, 90);

// Pending animations and opacity changes must finish first, so the zero opacity set below is
// applied after them.
while (Primitive.ConvertToBoolean(Primitive.op_Or((LDQueue.GetCount("QANIMQ") > 0), 
(LDQueue.GetCount("QANIM") > 0)))) {
Program.Delay(10);
}
LDControls.ProgressBarValue(lbar, 95);

while (Primitive.ConvertToBoolean(opacityrunning)) {
Program.Delay(10);
}
LDControls.ProgressBarValue(lbar, 99);

i9989978 = 1;
// This uses lpagenum, the page captured at entry.
while (Primitive.ConvertToBoolean(i9989978 <= Array.GetItemCount(@object[lpagenum]))) {
Shapes.SetOpacity(@object[lpagenum][i9989978], 0);
i9989978 += 1;
}

LDControls.ProgressBarValue(lbar, 100);

LDCursors.Arrow();

 unloadingpage = "False";
}

internal static void audioloop() {
// The loop never returns, so it must run on its own thread. It sleeps 10 ms whenever the queue is
// empty.
while (true) {
while (Primitive.ConvertToBoolean(LDQueue.GetCount("AUDIOC") > 0)) {
Primitive completedplayer = LDQueue.Dequeue("AUDIOC");
i100 = 1;
// The current page's loop queue is rotated in full, and only the entry matching the finished
// player is stopped and replayed.
while (Primitive.ConvertToBoolean(i100 <= LDQueue.GetCount("AUDIOL" + pagenum))) {
ctmpaudioreg2 = LDQueue.Dequeue("AUDIOL" + pagenum);
if (Primitive.ConvertToBoolean(ctmpaudioreg2 == completedplayer)) {
LDControls.MediaPlayerStop(ctmpaudioreg2);
Program.Delay(10);
LDControls.MediaPlayerPlay(ctmpaudioreg2);
}
LDQueue.Enqueue("AUDIOL" + pagenum, ctmpaudioreg2);
i100 += 1;
}
Program.Delay(10);
}
Program.Delay(10);
}
}

internal static void onaudiocomp() {
// The same player goes on both queues, so the "MEDIAC" and "AUDIOC" consumers each dequeue their
// own copy.
LDQueue.Enqueue("MEDIAC", LDControls.LastMediaPlayer);
LDQueue.Enqueue("AUDIOC", LDControls.LastMediaPlayer);
}

internal static void restart() {
FC.FCExtensions.AsyncStopAll();
// The relaunch keeps the data file and current page; restartselect leaves them out. The path is
// quoted, so one with spaces stays one argument.
McSherry.SmallBasic.ESL.Wrapper.ESLCurrentProcess.Restart("\"-f=" 
+ datatoloadpath 
+ "\" -p=" 
+ pagenum 
+ " nosplash -l=" 
+ enablelegacy);

}

internal static void restartselect() {
FC.FCExtensions.AsyncStopAll();
// Unlike restart, this relaunch passes no data file or page.
McSherry.SmallBasic.ESL.Wrapper.ESLCurrentProcess.Restart("nosplash -l=" 
+ enablelegacy);

}

internal static void onexit() {
LDSound.Beep();
chk = FC.FCDialogs.AskForYesNo("Do you want to exit " + GraphicsWindow.Title + "?");
if (Primitive.ConvertToBoolean(chk == "Yes")) {
FC.FCExtensions.AsyncStopAll();
Program.End();

} else {
// Any answer other than "Yes" cancels the window close.
LDGraphicsWindow.CancelClose = "True";
}
}

internal static void onmousemove() {
Mouse.ShowCursor();
// This resets the hide countdown to the full delay.
toolbartimeout = toolbarvdelay;
toolbarshow();
}

internal static void toolbarshow() {
Shapes.ShowShape(toolbar);
// When next and back are disabled, both show and hide leave those two buttons untouched.
if (Primitive.ConvertToBoolean(disablenextandback != "True")) {
Shapes.ShowShape(back);
Shapes.ShowShape(next);

}
Shapes.ShowShape(ok);
Shapes.ShowShape(page);
Shapes.ShowShape(relaunch);
Shapes.ShowShape(about);
Shapes.ShowShape(txtpage);
Shapes.ShowShape(lbar);
Shapes.ShowShape(locktoolbar);
Shapes.ShowShape(exit);
toolbarshown = "True";
}

internal static void toolbarhide() {
// A locked toolbar stays visible.
if (Primitive.ConvertToBoolean(toolbarlocked)) {
return;
}
Shapes.HideShape(toolbar);
if (Primitive.ConvertToBoolean(disablenextandback != "True")) {
Shapes.HideShape(back);
Shapes.HideShape(next);

}
Shapes.HideShape(ok);
Shapes.HideShape(page);
Shapes.HideShape(relaunch);
Shapes.HideShape(about);
Shapes.HideShape(txtpage);
Shapes.HideShape(lbar);
Shapes.HideShape(locktoolbar);
Shapes.HideShape(exit);
toolbarshown = "False";
}

internal static void shapeevent() {
// The shape and event type are packed as "1=shape;2=type;" into one queue entry.
LDQueue.Enqueue("SHAPE_EVENT", "1=" + LDShapes.LastEventShape + ";2=" + LDShapes.LastEventType + ";");
}
}
