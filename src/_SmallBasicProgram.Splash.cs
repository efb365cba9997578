/*
 * Shows a startup splash sized to an image, animates the characters of a title string over it,
 * then enlarges the window to nearly the desktop size. splash fills the shared splaho array, with
 * the image at index 1 and one text shape per character from index 2 on. It then starts
 * animatesplash2 through animatesplash8 asynchronously by name. Each handler slides its character
 * sideways, and all but the first also fade it out. onmediaopened only sets a flag.
 */
using Microsoft.SmallBasic.Library;
using LitDev;
using FC;

internal sealed partial class _SmallBasicProgram  {

  /// <summary>
  /// Blocks for about 7 s (1500 ms plus 5500 ms delays) while the handlers run alongside, then
  /// clears every splash shape.
  /// </summary>
  internal static void splash() {
    LDGraphicsWindow.State = 0;
    GraphicsWindow.CanResize = "False";
    splashimg = ImageList.LoadImage(Program.Directory + "\\splash3.5.png");
    GraphicsWindow.Width = ImageList.GetWidthOfImage(splashimg);
    GraphicsWindow.Height = ImageList.GetHeightOfImage(splashimg);
    // Index 1 holds the background image, and text shapes take indexes 2 to 12, so later item
    // counts are 12.
    splaho = Primitive.SetArrayValue(Shapes.AddImage(splashimg), splaho, 1);
    LDGraphicsWindow.PauseUpdates();
    splaht = "Builder XYZ";
    for (i = 1; i <= Text.GetLength(splaht); i += 1) {
      GraphicsWindow.BrushColor = "Red";
      GraphicsWindow.PenColor = "Red";
      GraphicsWindow.FontSize = 28;
      splaho = Primitive.SetArrayValue(Shapes.AddText(Text.GetSubText(splaht, i, 1)), splaho, i + 1);
      // Characters sit 80 px apart on half-steps: character 1 at x 40 and character 8 at x 600,
      // all at y 300. They stay hidden until updates resume, so all appear at once.
      Shapes.Move(Primitive.GetArrayValue(splaho, i + 1), ((i - 0.5) * 80), 300);
      Shapes.HideShape(Primitive.GetArrayValue(splaho, i + 1));
      GraphicsWindow.FontSize = 12;
      GraphicsWindow.BrushColor = "Black";
      GraphicsWindow.PenColor = "Black";
    }
    for (i = 1; i <= Array.GetItemCount(splaho); i += 1) {
      LDShapes.ZIndex(Primitive.GetArrayValue(splaho, i), 2);
    }
    resize();
    LDGraphicsWindow.ResumeUpdates();
    for (i = 1; i <= Array.GetItemCount(splaho); i += 1) {
      Shapes.ShowShape(Primitive.GetArrayValue(splaho, i));
    }
    Program.Delay(1500);
    // The upper bound is 12 - 4 = 8, so seven handlers start, one for each of the first seven
    // characters. Each name is built from i, so every index in range needs a method with a
    // matching name.
    for (i = 2; i <= (Array.GetItemCount(splaho) - 4); i += 1) {
      FCExtensions.AsyncCall("animatesplash" + i);
    }
    //colour it in
    for (i = 2; i <= 8; i += 1) {
      // This recolouring runs while the handlers animate, because AsyncCall does not wait for
      // them. Index 9, the eighth character, keeps its original colour.
      LDShapes.PenColour(Primitive.GetArrayValue(splaho, i), LDColours.Blue);
    }
    LDShapes.PenColour(Primitive.GetArrayValue(splaho, 10), LDColours.OrangeRed);
    LDShapes.PenColour(Primitive.GetArrayValue(splaho, 11), LDColours.OrangeRed);
    LDShapes.PenColour(Primitive.GetArrayValue(splaho, 12), LDColours.OrangeRed);
    // The 5500 ms wait outlasts each handler (a 1 s slide, about 2 s of fading), so AsyncStopAll
    // runs after they finish and before the shapes are removed.
    Program.Delay(5500);
    FCExtensions.AsyncStopAll();
    LDGraphicsWindow.PauseUpdates();
    for (i = 1; i <= Array.GetItemCount(splaho); i += 1) {
      Shapes.Remove(Primitive.GetArrayValue(splaho, i));
    }
    // The window grows to the desktop size minus 10 px of width and 90 px of height.
    GraphicsWindow.Height = (Desktop.Height - 90);
    GraphicsWindow.Width = (Desktop.Width - 10);
    resize();
    LDGraphicsWindow.ResumeUpdates();
    LDGraphicsWindow.State = 2;
    GraphicsWindow.CanResize = "True";
  }

  internal static void animatesplash2() {
    // The target x of 600 is the eighth character's position. This handler does not fade, so its
    // shape stays visible there until splash removes it.
    Shapes.Animate(Primitive.GetArrayValue(splaho, 2), ((8 - 0.5) * 80), 300, 1000);
  }

  internal static void animatesplash3() {
    Shapes.Animate(Primitive.GetArrayValue(splaho, 3), ((8 - 0.5) * 80), 300, 1000);
    // Opacity steps 100, 95, ... 5, which is 20 steps of 100 ms, about 2 s. The loop ends before
    // reaching 0, so HideShape below removes the last trace. The handlers run at once, so each
    // counts with its own i2.
    for (Primitive i2 = 100; i2 >= 1; i2 -= 5) {
      Shapes.SetOpacity(Primitive.GetArrayValue(splaho, 3), i2);
      Program.Delay(100);
    }
    Shapes.HideShape(Primitive.GetArrayValue(splaho, 3));
  }

  internal static void animatesplash4() {
    Shapes.Animate(Primitive.GetArrayValue(splaho, 4), ((8 - 0.5) * 80), 300, 1000);
    for (Primitive i2 = 100; i2 >= 1; i2 -= 5) {
      Shapes.SetOpacity(Primitive.GetArrayValue(splaho, 4), i2);
      Program.Delay(100);
    }
    Shapes.HideShape(Primitive.GetArrayValue(splaho, 4));
  }

  internal static void animatesplash5() {
    Shapes.Animate(Primitive.GetArrayValue(splaho, 5), ((8 - 0.5) * 80), 300, 1000);
    for (Primitive i2 = 100; i2 >= 1; i2 -= 5) {
      Shapes.SetOpacity(Primitive.GetArrayValue(splaho, 5), i2);
      Program.Delay(100);
    }
    Shapes.HideShape(Primitive.GetArrayValue(splaho, 5));
  }

  internal static void animatesplash6() {
    Shapes.Animate(Primitive.GetArrayValue(splaho, 6), ((8 - 0.5) * 80), 300, 1000);
    for (Primitive i2 = 100; i2 >= 1; i2 -= 5) {
      Shapes.SetOpacity(Primitive.GetArrayValue(splaho, 6), i2);
      Program.Delay(100);
    }
    Shapes.HideShape(Primitive.GetArrayValue(splaho, 6));
  }

  internal static void animatesplash7() {
    Shapes.Animate(Primitive.GetArrayValue(splaho, 7), ((8 - 0.5) * 80), 300, 1000);
    for (Primitive i2 = 100; i2 >= 1; i2 -= 5) {
      Shapes.SetOpacity(Primitive.GetArrayValue(splaho, 7), i2);
      Program.Delay(100);
    }
    Shapes.HideShape(Primitive.GetArrayValue(splaho, 7));
  }

  internal static void animatesplash8() {
    Shapes.Animate(Primitive.GetArrayValue(splaho, 8), ((8 - 0.5) * 80), 300, 1000);
    for (Primitive i2 = 100; i2 >= 1; i2 -= 5) {
      Shapes.SetOpacity(Primitive.GetArrayValue(splaho, 8), i2);
      Program.Delay(100);
    }
    Shapes.HideShape(Primitive.GetArrayValue(splaho, 8));
  }

  internal static void onmediaopened() {
    // Stores the text "True", in Small Basic's string-boolean style, in the shared medialoaded
    // flag.
    medialoaded = "True";
  }

}
