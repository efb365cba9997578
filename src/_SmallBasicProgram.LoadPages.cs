/*
 * Builds hidden display objects for every page in the global txt array and reports progress on the
 * lbar progress bar while doing it. The outer loop walks the page keys, and the inner loop walks
 * each page's entries "line1" to "lineN". Each entry's type["1"] string chooses what is built: a
 * static image, an animated GIF, a title or text label, a hidden audio player or a video player
 * with generated play, pause and stop icons. Each shape built is stored in object[pageKey][i],
 * with "-" where nothing was stored, so later code can find it by page and line. The enablelegacy
 * flag picks which sub-array holds an entry's parameters: "imgn", "imga" or "text" in legacy mode,
 * "data" otherwise.
 */
using Microsoft.SmallBasic.Library;
using LitDev;
using FC;

internal sealed partial class _SmallBasicProgram {
    /// <summary>
    /// Fills the globals object, dobjarr, mediaplayerstats and the "AUDIO", "MEDIA" and "DOBJ"
    /// LDQueue queues from txt, img, sounds and media, which must already be loaded. The globals
    /// itsz and itfn must already hold the font size and name to restore after each text shape.
    /// </summary>
    internal static void loadpages() {
        // If txt is not an array, nothing is built, and the progress bar and cursor are left as
        // they are.
        if (Primitive.ConvertToBoolean(Array.IsArray(txt))) {
            // txtarrind maps positions 1..N to the page keys of txt. Every later lookup goes
            // through Primitive.GetArrayValue(txtarrind, i2), so pages are processed in index
            // order.
            txtarrind = Array.GetAllIndices(txt);
            // ttlp is the page count, used only to work out the progress step.
            ttlp = Array.GetItemCount(txtarrind);
            // aper is the percent added per page, which is 100 / ttlp. For example, 8 pages give 1
            // / 0.08 = 12.5, and 3 pages give about 33.33, so three steps sum to just under 100.
            aper = 1d / (ttlp / 100d);
            // per accumulates the bar value. It starts at 0 and goes up by aper after each page.
            per = 0d;
            // i2 is the 1-based position in txtarrind, not the page key itself.
            i2 = 1d;
            while (true) {
                // The count is read again on each pass, so the loop ends after the last page
                // index.
                if (!Primitive.ConvertToBoolean((i2 <= Array.GetItemCount(txtarrind)))) {
                    break;
                }
                // i numbers the entries of the current page. Entry keys are built as "line" + i,
                // so the page must use contiguous keys line1..lineN for every entry to be reached.
                i = 1d;
                while (true) {
                    // The bound is the number of items in the page array. If a page holds items
                    // other than lineN keys, the count and the keys no longer match.
                    if (!Primitive.ConvertToBoolean((i <= Array.GetItemCount(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2))) ))) {
                        break;
                    }
                    // Static images match "img", "image" or "static_image". The type checks below
                    // are separate ifs on distinct strings, so one entry triggers at most one
                    // builder.
                    if (Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.op_Or(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "img", Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "image"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "static_image"))) {
                        // In legacy mode, image parameters come from the entry's "imgn" sub-array.
                        // Otherwise they come from "data". The index meanings are the same in
                        // both: 1 is the name in img, 2 and 3 are the size, and 4 is the tooltip.
                        if (Primitive.ConvertToBoolean(enablelegacy)) {
                            LDGraphicsWindow.PauseUpdates();
                            // The image is created from img[name]["imglst"], and the shape name
                            // goes into object[pageKey][i]. The nested SetArrayValue writes the
                            // inner page array first and then stores it back into object under the
                            // page key.
                            @object = Primitive.SetArrayValue(Primitive.SetArrayValue( Shapes.AddImage(Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "imgn"), "1")), "imglst")), Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), @object, Primitive.GetArrayValue(txtarrind, i2));
                            // Opacity is set to 0 while window updates are still paused, so the
                            // new shape is not shown when ResumeUpdates lets the window redraw.
                            Shapes.SetOpacity(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), 0d);
                            LDGraphicsWindow.ResumeUpdates();
                            // The size comes from fields 2 (width) and 3 (height) of the same
                            // sub-array that named the image.
                            LDShapes.SetSize(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "imgn"), "2"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "imgn"), "3"));
                            // Field 4 holds the hover tooltip text for the image.
                            LDDialogs.ToolTip(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "imgn"), "4"));
                        } else {
                            LDGraphicsWindow.PauseUpdates();
                            // This matches the legacy branch, but every field is read from "data"
                            // instead of "imgn".
                            @object = Primitive.SetArrayValue(Primitive.SetArrayValue( Shapes.AddImage(Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "1")), "imglst")), Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), @object, Primitive.GetArrayValue(txtarrind, i2));
                            Shapes.SetOpacity(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), 0d);
                            LDGraphicsWindow.ResumeUpdates();
                            LDShapes.SetSize(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "3"));
                            LDDialogs.ToolTip(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "4"));
                        }
                        // Hiding is the last step for every image. Whatever code shows a page is
                        // left to reveal and fade in these shapes.
                        Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i));
                    }
                    // Animated images match "aig" or "animated_image". The GIF path comes from
                    // img[name]["path"], not from "imglst" as static images use.
                    if (Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "aig", Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "animated_image"))) {
                        if (Primitive.ConvertToBoolean(enablelegacy)) {
                            LDGraphicsWindow.PauseUpdates();
                            // AddAnimatedGif takes the path and field 4 of the entry. For animated
                            // images, the tooltip therefore moves to field 5.
                            @object = Primitive.SetArrayValue(Primitive.SetArrayValue( LDShapes.AddAnimatedGif(Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "imga"), "1")), "path"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "imga"), "4")), Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), @object, Primitive.GetArrayValue(txtarrind, i2));
                            Shapes.SetOpacity(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), 0d);
                            LDGraphicsWindow.ResumeUpdates();
                            LDShapes.SetSize(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "imga"), "2"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "imga"), "3"));
                            // The tooltip comes from field 5, because field 4 of an animated entry
                            // was passed to AddAnimatedGif.
                            LDDialogs.ToolTip(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "imga"), "5"));
                        } else {
                            LDGraphicsWindow.PauseUpdates();
                            @object = Primitive.SetArrayValue(Primitive.SetArrayValue( LDShapes.AddAnimatedGif(Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "1")), "path"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "4")), Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), @object, Primitive.GetArrayValue(txtarrind, i2));
                            Shapes.SetOpacity(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), 0d);
                            LDGraphicsWindow.ResumeUpdates();
                            LDShapes.SetSize(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "3"));
                            LDDialogs.ToolTip(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "5"));
                        }
                        Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i));
                    }
                    // Text handling differs by mode. Legacy mode supports both titles (fixed size
                    // 32) and text (fixed size 12) read from "text". Non-legacy mode supports only
                    // text, read from "data" with a size that can be set.
                    if (Primitive.ConvertToBoolean(enablelegacy)) {
                        // Titles match "tit" or "title" and exist only in legacy mode.
                        if ((Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "tit", Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "title") ))) {
                            // The current brush colour is saved here before the title colours are
                            // applied. The text branches below save it into obrush the same way.
                            obrush = GraphicsWindow.BrushColor;
                            // Text field 2 is used as both the brush and the pen colour. The new
                            // text shape takes the window's current brush and font settings when
                            // it is created.
                            GraphicsWindow.BrushColor = Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "text"), "2");
                            GraphicsWindow.PenColor = Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "text"), "2");
                            // Legacy titles use a fixed 32-point font. Text field 3 supplies the
                            // font name.
                            GraphicsWindow.FontSize = 32d;
                            GraphicsWindow.FontName = Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "text"), "3");
                            LDGraphicsWindow.PauseUpdates();
                            // The label shows text field 1. The window's colour and font must be
                            // set before this call, because they are restored straight after it.
                            @object = Primitive.SetArrayValue(Primitive.SetArrayValue( Shapes.AddText(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "text"), "1")), Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), @object, Primitive.GetArrayValue(txtarrind, i2));
                            GraphicsWindow.BrushColor = obrush;
                            GraphicsWindow.PenColor = obrush;
                            // The font size and name go back to the globals itsz and itfn, not to
                            // the values read before the change.
                            GraphicsWindow.FontSize = itsz;
                            GraphicsWindow.FontName = itfn;
                            // Text field 4 holds the tooltip text for legacy titles and text.
                            LDDialogs.ToolTip(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "text"), "4"));
                            // As with images, the label is made transparent before updates resume
                            // and then hidden.
                            Shapes.SetOpacity(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), 0d);
                            LDGraphicsWindow.ResumeUpdates();
                            Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i));
                        }
                        // Legacy body text matches "txt" or "text". It follows the same steps as
                        // the title branch but uses a 12-point font.
                        if ((Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "txt", Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "text") ))) {
                            obrush = GraphicsWindow.BrushColor;
                            GraphicsWindow.BrushColor = Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "text"), "2");
                            GraphicsWindow.PenColor = Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "text"), "2");
                            // The legacy text size is fixed at 12. Only non-legacy entries can
                            // choose their own size.
                            GraphicsWindow.FontSize = 12d;
                            GraphicsWindow.FontName = Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "text"), "3");
                            LDGraphicsWindow.PauseUpdates();
                            @object = Primitive.SetArrayValue(Primitive.SetArrayValue( Shapes.AddText(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "text"), "1")), Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), @object, Primitive.GetArrayValue(txtarrind, i2));
                            GraphicsWindow.BrushColor = obrush;
                            GraphicsWindow.PenColor = obrush;
                            GraphicsWindow.FontSize = itsz;
                            GraphicsWindow.FontName = itfn;
                            LDDialogs.ToolTip(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "text"), "4"));
                            Shapes.SetOpacity(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), 0d);
                            LDGraphicsWindow.ResumeUpdates();
                            Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i));
                        }
                    } else if ((Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "txt", Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "text") ))) {
                        // This is the non-legacy text branch. Data field 1 is the text, 2 the
                        // colour, 3 the font name, 4 an optional size and 5 the tooltip.
                        obrush = GraphicsWindow.BrushColor;
                        GraphicsWindow.BrushColor = Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2");
                        GraphicsWindow.PenColor = Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2");
                        // An empty field 4 means no size was given. Any other value is used as the
                        // font size as it stands.
                        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "4") != "")) {
                            GraphicsWindow.FontSize = Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "4");
                        } else {
                            // The default size is 18 when field 4 is empty. For example, "" gives
                            // 18, and "24" gives 24.
                            GraphicsWindow.FontSize = 18d;
                        }
                        GraphicsWindow.FontName = Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "3");
                        LDGraphicsWindow.PauseUpdates();
                        // The font size, name and colours set above apply to this shape. They are
                        // then put back, as in the legacy branches.
                        @object = Primitive.SetArrayValue(Primitive.SetArrayValue( Shapes.AddText(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "1")), Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), @object, Primitive.GetArrayValue(txtarrind, i2));
                        GraphicsWindow.BrushColor = obrush;
                        GraphicsWindow.PenColor = obrush;
                        GraphicsWindow.FontSize = itsz;
                        GraphicsWindow.FontName = itfn;
                        // Non-legacy text reads its tooltip from data field 5, because field 4
                        // holds the size.
                        LDDialogs.ToolTip(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "5"));
                        Shapes.SetOpacity(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), 0d);
                        LDGraphicsWindow.ResumeUpdates();
                        Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i));
                    }
                    // Audio matches "sound", "music" or "audio". No shape is stored in object for
                    // these entries, so the entry is later marked "-".
                    if (Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.op_Or(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "sound", Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "music"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "audio"))) {
                        LDGraphicsWindow.PauseUpdates();
                        // A 1×1 media player is created and hidden at once. It serves only as a
                        // playback handle.
                        ctmpaudioreg = LDControls.AddMediaPlayer(1d, 1d);
                        Controls.HideControl(ctmpaudioreg);
                        // The file path is looked up as sounds[name]["path"], where data field 1
                        // is the name.
                        LDControls.MediaPlayerLoad(ctmpaudioreg, Primitive.GetArrayValue(Primitive.GetArrayValue(sounds, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "1")), "path"));
                        // Players go into a queue named "AUDIO" plus the page key, so each page
                        // keeps its own list of audio players.
                        LDQueue.Enqueue(("AUDIO" + Primitive.GetArrayValue(txtarrind, i2)), ctmpaudioreg);
                        // If data field 2 converts to true, the same player is also queued under
                        // "AUDIOL" plus the page key.
                        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2"))) {
                            LDQueue.Enqueue(("AUDIOL" + Primitive.GetArrayValue(txtarrind, i2)), ctmpaudioreg);
                        }
                        LDGraphicsWindow.ResumeUpdates();
                    }
                    // Video matches "media", "video" or "motion_picture". Data fields: 1 is the
                    // media name, 2 the name of the image used for the icons, 3 and 4 the size,
                    // and 5, 6 and 7 are flags.
                    if (Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.op_Or(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "media", Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "video"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "type"), "1") == "motion_picture"))) {
                        LDGraphicsWindow.PauseUpdates();
                        // Unlike audio, the player is created at the size given in data fields 3
                        // and 4.
                        ctmpaudioreg = LDControls.AddMediaPlayer(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "3"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "4"));
                        // "Fill" stretch makes the video fill the player's full size.
                        LDControls.MediaPlayerStretch(ctmpaudioreg, "Fill");
                        LDControls.MediaPlayerLoad(ctmpaudioreg, Primitive.GetArrayValue(Primitive.GetArrayValue(media, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "1")), "path"));
                        // Each page has its own "MEDIA" queue. Data field 5 adds the player to
                        // "MEDIAA" as well.
                        LDQueue.Enqueue(("MEDIA" + Primitive.GetArrayValue(txtarrind, i2)), ctmpaudioreg);
                        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "5"))) {
                            LDQueue.Enqueue(("MEDIAA" + Primitive.GetArrayValue(txtarrind, i2)), ctmpaudioreg);
                        }
                        // medialoaded is reset before playback starts. The wait below depends on
                        // it turning "True".
                        medialoaded = "False";
                        // The media is played briefly so that its real frame size can be measured.
                        LDControls.MediaPlayerPlay(ctmpaudioreg);
                        medialoadtout = 0d;
                        // Nothing inside this loop sets medialoaded. The loop ends early only if
                        // other code sets it to "True" while Program.Delay yields. Otherwise it
                        // runs 10000 passes of 10 ms each, at least 100 seconds.
                        while (true) {
                            if (!Primitive.ConvertToBoolean(Primitive.op_And(medialoaded != "True", (medialoadtout < 10000d)))) {
                                break;
                            }
                            // Each pass waits 10 ms and adds 1 to medialoadtout, so the counter
                            // measures wait time in 10 ms units.
                            Program.Delay(10d);
                            medialoadtout = (medialoadtout + 1d);
                        }
                        // A player with zero height or zero width is treated as sound only, and
                        // ismusic is set to "True". Any non-zero size means a visible video. The
                        // state goes into mediaplayerstats, keyed by the player's control name.
                        if (Primitive.ConvertToBoolean((Primitive.op_Or(LDShapes.Height(ctmpaudioreg) == 0d, LDShapes.Width(ctmpaudioreg) == 0d)))) {
                            mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("True", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ismusic"), mediaplayerstats, ctmpaudioreg);
                        } else {
                            mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("False", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ismusic"), mediaplayerstats, ctmpaudioreg);
                        }
                        // After the size probe, the player is stopped and the wait state is
                        // cleared, so the next video entry starts from "False" and 0.
                        LDControls.MediaPlayerStop(ctmpaudioreg);
                        medialoaded = "False";
                        medialoadtout = 0d;
                        Controls.HideControl(ctmpaudioreg);
                        // Data field 6 also queues the player under "MEDIAL" plus the page key.
                        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "6"))) {
                            LDQueue.Enqueue(("MEDIAL" + Primitive.GetArrayValue(txtarrind, i2)), ctmpaudioreg);
                        }
                        // The "object" key stores the player's own name, so code holding only the
                        // stats entry can reach the control.
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue(ctmpaudioreg, Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "object"), mediaplayerstats, ctmpaudioreg);
                        // "bimg" is the base image img[name]["imglst"], where data field 2 is the
                        // name. The icons below are drawn onto this base image.
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "imglst"), Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "bimg"), mediaplayerstats, ctmpaudioreg);
                        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ismusic"))) {
                            mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue( Shapes.AddImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "bimg")), Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "musicimg"), mediaplayerstats, ctmpaudioreg);
                            LDShapes.SetSize(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "musicimg"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "3"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "4"));
                            LDShapes.SetImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "musicimg"), Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "bimg"));
                            Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "musicimg"));
                        }
                        // The icon colour is BlueViolet with an opacity of 3 × (256 / 4 − 1) = 3 ×
                        // 63 = 189.
                        bluecolour = LDColours.SetOpacity(LDColours.BlueViolet, 3d * (256d / 4d - 1d));
                        // The play icon is drawn on a graphics object created from the base image
                        // and kept under "image" for the draw calls.
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue( FCDrawings.CreateGraphicsFromImage(Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "imglst")), Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"), mediaplayerstats, ctmpaudioreg);
                        // The play icon is three 10-wide lines that form a right-pointing
                        // triangle. With w and h as the image's width and height, this line runs
                        // from (0.5w/4, 2h/6) to (2.5w/4, 3.5h/6). For a 400×300 image, that is
                        // (50,100) to (250,175).
                        FCDrawings.DrawLine(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"), bluecolour, "10", (0.5 * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (2d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 6d)), (2.5 * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (3.5 * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 6d)));
                        // This is the lower edge of the triangle, from (0.5w/4, 5h/6) to the same
                        // tip. For 400×300, that is (50,250) to (250,175).
                        FCDrawings.DrawLine(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"), bluecolour, "10", (0.5 * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (5d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 6d)), (2.5 * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (3.5 * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 6d)));
                        // This is the left vertical edge, from (0.5w/4, 2h/6) to (0.5w/4, 5h/6).
                        // For 400×300, that is x = 50 from y = 100 to y = 250, which closes the
                        // triangle.
                        FCDrawings.DrawLine(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"), bluecolour, "10", (0.5 * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (2d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 6d)), (0.5 * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (5d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 6d)));
                        // The finished drawing becomes the "play" image, and its graphics object
                        // is released before the next icon is drawn.
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue( FCDrawings.GenerateImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image")), Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "play"), mediaplayerstats, ctmpaudioreg);
                        FCDrawings.ReleaseGraphics(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"));
                        // Each icon starts with its own CreateGraphicsFromImage call on the same
                        // base image name.
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue( FCDrawings.CreateGraphicsFromImage(Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "imglst")), Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"), mediaplayerstats, ctmpaudioreg);
                        // The pause icon is two vertical bars from 2h/6 to 5h/6. This bar is at x
                        // = 3w/4, which for 400×300 gives x = 300 from y = 100 to y = 250.
                        FCDrawings.DrawLine(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"), bluecolour, "10", (3d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (2d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 6d)), (3d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (5d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 6d)));
                        FCDrawings.DrawLine(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"), bluecolour, "10", (1d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (2d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 6d)), (1d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (5d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 6d)));
                        // The second bar is at x = w/4, which is 100 for a 400-wide image. The
                        // result is stored as "pause".
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue( FCDrawings.GenerateImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image")), Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "pause"), mediaplayerstats, ctmpaudioreg);
                        FCDrawings.ReleaseGraphics(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"));
                        // A third graphics object from the base image is used for the stop icon.
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue( FCDrawings.CreateGraphicsFromImage(Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "imglst")), Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"), mediaplayerstats, ctmpaudioreg);
                        // The stop rectangle gets the arguments w/4, h/3, 2w/4 and 2h/3. For
                        // 400×300, these are 100, 100, 200 and 200.
                        FCDrawings.DrawRectangle(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"), bluecolour, "10", (1d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (1d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 3d)), (2d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "width") / 4d)), (2d * (Primitive.GetArrayValue(Primitive.GetArrayValue(img, Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "2")), "height") / 3d)));
                        // The stop drawing is stored as "stop", and its graphics object is
                        // released like the others.
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue( FCDrawings.GenerateImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image")), Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "stop"), mediaplayerstats, ctmpaudioreg);
                        FCDrawings.ReleaseGraphics(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "image"));
                        // "ph" is the clickable icon shape, which starts with the play image. Its
                        // name is what the page stores in object[pageKey][i] below, not the
                        // player's name.
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue( Shapes.AddImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "play")), Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ph"), mediaplayerstats, ctmpaudioreg);
                        LDShapes.SetSize(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ph"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "3"), Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "4"));
                        LDShapes.SetImage(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ph"), Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "play"));
                        // The video entry's page object is this icon shape. Later hide, show and
                        // debug handling act on the icon.
                        @object = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ph"), Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), @object, Primitive.GetArrayValue(txtarrind, i2));
                        // Playback state starts as stopped, with isplaying and paused set to
                        // "False".
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("True", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "stopped"), mediaplayerstats, ctmpaudioreg);
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("False", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "isplaying"), mediaplayerstats, ctmpaudioreg);
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("False", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "paused"), mediaplayerstats, ctmpaudioreg);
                        // Both "controls" and "controlss" start as "False". Only data field 7
                        // turns "controls" on.
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("False", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "controls"), mediaplayerstats, ctmpaudioreg);
                        mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("False", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "controlss"), mediaplayerstats, ctmpaudioreg);
                        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), "data"), "7"))) {
                            mediaplayerstats = Primitive.SetArrayValue(Primitive.SetArrayValue("True", Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "controls"), mediaplayerstats, ctmpaudioreg);
                        }
                        LDGraphicsWindow.ResumeUpdates();
                        Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i));
                        LDShapes.SetShapeEvent(ctmpaudioreg);
                        LDShapes.SetShapeEvent(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ph"));
                        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "ismusic"))) {
                            LDShapes.SetShapeEvent(Primitive.GetArrayValue(Primitive.GetArrayValue(mediaplayerstats, ctmpaudioreg), "musicimg"));
                        }
                    }
                    // An empty slot means this entry built no shape, as with audio or an
                    // unrecognised type. The slot is then filled with "-" so that every line index
                    // has a value.
                    if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i) == "")) {
                        @object = Primitive.SetArrayValue(Primitive.SetArrayValue("-", Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), @object, Primitive.GetArrayValue(txtarrind, i2));
                    } else {
                        // Every built shape is queued on "DOBJ". dobjarr maps the shape name back
                        // to its whole line entry.
                        LDQueue.Enqueue("DOBJ", Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i));
                        // dobjarr is keyed by shape name, so mouse handlers can look up the entry
                        // that made a shape.
                        dobjarr = Primitive.SetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(txt, Primitive.GetArrayValue(txtarrind, i2)), ("line" + i)), dobjarr, Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i));
                        // Mouse movement over each built shape calls the "debugobjsub" handler.
                        FCControls.RegisterMouseMoveEvent(Primitive.GetArrayValue(Primitive.GetArrayValue(@object, Primitive.GetArrayValue(txtarrind, i2)), i), "debugobjsub");
                    }
                    i = (i + 1d);
                }
                // One page step is added after all of that page's entries are built. For example,
                // with 4 pages the bar moves 25, 50, 75, 100.
                per += aper;
                LDControls.ProgressBarValue(lbar, per);
                i2 = (i2 + 1d);
            }
            // The bar is set to exactly 100 at the end, which covers rounding: 3 × 33.33 is just
            // under 100. With no pages, the loop does not run and this line alone fills the bar.
            LDControls.ProgressBarValue(lbar, 100d);
            // The arrow cursor is set once every page has been built.
            LDCursors.Arrow();
        }
    } // End of method: _SmallBasicProgram.loadpages
} // End Class: _SmallBasicProgram
