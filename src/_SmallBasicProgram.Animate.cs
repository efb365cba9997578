/*
 * Shows or hides the shape for the current page and line, using animation settings stored in txt.
 * Both entry points use the shared fields pagenum and i to pick the shape in @object and its line
 * entry, so callers must set those first. Each one reads a time, a move code and an opacity flag
 * from either legacy or newer keys and sets the starting opacity. It then either places the shape
 * at its stored location or hands off to a move routine, and queues an entry on QANIMQ when the
 * flag is set.
 */
using LitDev;
using Microsoft.SmallBasic.Library;

internal sealed partial class _SmallBasicProgram
{
  internal static void animate()
  { 
    Shapes.HideShape(@object[pagenum][i]);
    if (enablelegacy)
    {
      animationtime = txt[pagenum]["line" + i]["anims"]["1"];
      animationmove = txt[pagenum]["line" + i]["anims"]["2"];
      animationglwsw = txt[pagenum]["line" + i]["anims"]["3"];
    }
    else
    {
      animationtime = txt[pagenum]["line" + i]["show_animation"]["1"];
      animationmove = txt[pagenum]["line" + i]["show_animation"]["2"];
      animationglwsw = txt[pagenum]["line" + i]["show_animation"]["3"];
    }
    
    Shapes.ShowShape(@object[pagenum][i]);
    /* animglw-sw */
    if (animationglwsw)
    {
      // With the flag set, the shape starts fully transparent; otherwise it appears at full
      // opacity at once.
      Shapes.SetOpacity(@object[pagenum][i], 0);
    }
    else
    {
      Shapes.SetOpacity(@object[pagenum][i], 100);
    }
    // Move code 0 means no slide, so the shape is placed directly at its stored location.
    if (animationmove == 0)
    { /* normal */
      if (enablelegacy)
      {
        Shapes.Move(@object[pagenum][i],txt[pagenum]["line" + i]["loc"]["1"],txt[pagenum]["line" + i]["loc"]["2"]);
      }
      else
      {
        Shapes.Move(@object[pagenum][i],txt[pagenum]["line" + i]["location"]["1"],txt[pagenum]["line" + i]["location"]["2"]);
      }
    }
    else
    { //movechkifnot0 
      moveanim();
    }
    if (animationglwsw)
    {
      // The entry is a key=value string holding the shape name, the duration, True and a starting
      // opacity of 0; animateh queues the same shape with False and 100.
      LDQueue.Enqueue("QANIMQ", "1=" + @object[pagenum][i] + ";2=" + animationtime + ";3=True;4=0;");
    }
  }
  
  internal static void animateh()
  {
    if (enablelegacy)
    {
      animationtime2 = txt[pagenum]["line" + i]["animh"]["1"];
      animationmove2 = txt[pagenum]["line" + i]["animh"]["2"];
      animationglwsw2 = txt[pagenum]["line" + i]["animh"]["3"];
    }
    else
    {
      animationtime2 = txt[pagenum]["line" + i]["hide_animation"]["1"];
      animationmove2 = txt[pagenum]["line" + i]["hide_animation"]["2"];
      animationglwsw2 = txt[pagenum]["line" + i]["hide_animation"]["3"];
    }
    Shapes.ShowShape(@object[pagenum][i]);
    /* animglw-sw */
    if (animationglwsw2)
    {
      // This mirrors animate: with the flag set the shape starts opaque, and without it the shape
      // becomes invisible at once.
      Shapes.SetOpacity(@object[pagenum][i], 100);
    }
    else
    {
      Shapes.SetOpacity(@object[pagenum][i], 0);
    }
    if (animationmove2 == 0)
    { /* normal */
      if (enablelegacy)
      {
        Shapes.Move(@object[pagenum][i],txt[pagenum]["line" + i]["loc"]["1"],txt[pagenum]["line" + i]["loc"]["2"]);
      }
      else
      {
        Shapes.Move(@object[pagenum][i],txt[pagenum]["line" + i]["location"]["1"],txt[pagenum]["line" + i]["location"]["2"]);
      }
    }
    else
    { //movechkifnot0 
      moveanimh();
    }
    if (animationglwsw2)
    {
      LDQueue.Enqueue("QANIMQ", "1=" + @object[pagenum][i]  + ";2=" + animationtime2 + ";3=False;4=100;");
    }
  }
  
  internal static void moveanim()
  {
    // Small Basic arrays are values, so copying location into loc means rebuilding each nesting
    // level from the inside out and reassigning txt. After this, the code below can read loc in
    // both modes.
    if (Text.ConvertToLowerCase(enablelegacy) != "true")
    {
      txt = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(txt[pagenum]["line" + i]["location"]["1"], txt[pagenum]["line" + i]["loc"], "1"), txt[pagenum]["line" + i], "loc"), txt[pagenum], "line" + i), txt, pagenum);
      txt = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(txt[pagenum]["line" + i]["location"]["2"], txt[pagenum]["line" + i]["loc"], "2"), txt[pagenum]["line" + i], "loc"), txt[pagenum], "line" + i), txt, pagenum);
    }
    // The shape is placed at its target first, so a move code outside 1 to 8 leaves it there and
    // the final Animate does not move it.
    Shapes.Move(@object[pagenum][i],txt[pagenum]["line" + i]["loc"]["1"],txt[pagenum]["line" + i]["loc"]["2"]);
    //side
    if (animationmove == 1)
    {
      Shapes.Move(@object[pagenum][i], txt[pagenum]["line" + i]["loc"]["1"], - 500);
    }
    else if (animationmove == 2)
    {
      Shapes.Move(@object[pagenum][i], GraphicsWindow.Width + 1000, - 500);
    }
    else if (animationmove == 3)
    {
      Shapes.Move(@object[pagenum][i], GraphicsWindow.Width + 1000, txt[pagenum]["line" + i]["loc"]["2"]);
    }
    else if (animationmove == 4)
    {
      Shapes.Move(@object[pagenum][i], GraphicsWindow.Width + 1000, GraphicsWindow.Height + 500);
    }
    else if (animationmove == 5)
    {
      Shapes.Move(@object[pagenum][i], txt[pagenum]["line" + i]["loc"]["1"], GraphicsWindow.Height + 500);
    }
    else if (animationmove == 6)
    {
      Shapes.Move(@object[pagenum][i], - 1000, GraphicsWindow.Height + 500);
    }
    else if (animationmove == 7)
    {
      Shapes.Move(@object[pagenum][i], - 1000, txt[pagenum]["line" + i]["loc"]["2"]);
    }
    else if (animationmove == 8)
    {
      Shapes.Move(@object[pagenum][i], - 1000, - 500);
    }
    //end
    Shapes.Animate(@object[pagenum][i], txt[pagenum]["line" + i]["loc"]["1"], txt[pagenum]["line" + i]["loc"]["2"], animationtime);
  }
}
