using Microsoft.SmallBasic.Library;
using LitDev;

internal sealed partial class _SmallBasicProgram
{
  internal static void moveanimh()
  {
    // Unless legacy handling is on, copy the line's location pair into loc, which the directions
    // use to keep one axis fixed.
    if (Text.ConvertToLowerCase(enablelegacy) != "true")
    {
      txt = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(txt[pagenum]["line" + i]["location"]["1"], txt[pagenum]["line" + i]["loc"], "1"), txt[pagenum]["line" + i], "loc"), txt[pagenum], "line" + i), txt, pagenum);
      txt = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(txt[pagenum]["line" + i]["location"]["2"], txt[pagenum]["line" + i]["loc"], "2"), txt[pagenum]["line" + i], "loc"), txt[pagenum], "line" + i), txt, pagenum);
    }
    if (animationmove2 == 1)
    {
      // Direction numbers run clockwise from straight up (1) to up-left (8); the offsets carry
      // lines past the window edges.
      Shapes.Animate(@object[pagenum][i], txt[pagenum]["line" + i]["loc"]["1"], -500, animationtime2);
    }
    else if (animationmove2 == 2)
    {
      Shapes.Animate(@object[pagenum][i], GraphicsWindow.Width + 1000, -500, animationtime2);
    }
    else if (animationmove2 == 3)
    {
      Shapes.Animate(@object[pagenum][i], GraphicsWindow.Width + 1000, txt[pagenum]["line" + i]["loc"]["2"], animationtime2);
    }
    else if (animationmove2 == 4)
    {
      Shapes.Animate(@object[pagenum][i], GraphicsWindow.Width + 1000, GraphicsWindow.Height + 500, animationtime2);
    }
    else if (animationmove2 == 5)
    {
      Shapes.Animate(@object[pagenum][i], txt[pagenum]["line" + i]["loc"]["1"], GraphicsWindow.Height + 500, animationtime2);
    }
    else if (animationmove2 == 6)
    {
      Shapes.Animate(@object[pagenum][i], -1000, GraphicsWindow.Height + 500, animationtime2);
    }
    else if (animationmove2 == 7)
    {
      Shapes.Animate(@object[pagenum][i], -1000, txt[pagenum]["line" + i]["loc"]["2"], animationtime2);
    }
    else if (animationmove2 == 8)
    {
      Shapes.Animate(@object[pagenum][i], -1000, -500, animationtime2);
    }
  }

  internal static void opacity()
  {
    while (true)
    {
      // Moves all pending requests into the working queue before processing, so new fades join the
      // rotation on the next pass. Item 5 keeps the counter at joining, where the fade's clock starts.
      while (LDQueue.GetCount("QANIMQ") > 0)
      {
        canim = LDQueue.Dequeue("QANIMQ");
        LDQueue.Enqueue("QANIM", Primitive.SetArrayValue(opagealive, canim, 5));
        opacityrunning = "True";
      }

      if (LDQueue.GetCount("QANIM") > 0)
      {
        canim = LDQueue.Dequeue("QANIM");
        canimobj = canim[1];
        canimdur = canim[2];
        canimsh = canim[3];
        canimln = canim[4];
        if (canimsh)
        {
          // Fade-in: opacity is the counter's advance since joining as a percent of canimdur, e.g.
          // 30 of 60 gives 50; with no upper cap it can pass 100 before the item leaves the queue.
          canimln = (opagealive - canim[5]) / canimdur * 100;
          Shapes.SetOpacity(canimobj, canimln);
        }
        else
        {
          canimln = 100 - (opagealive - canim[5]) / canimdur * 100;
          Shapes.SetOpacity(canimobj, canimln);
        }
        
        // Item 4 keeps the opacity just applied, so the requeue check and the debug log see the
        // current value.
        canim = Primitive.SetArrayValue(canimln, canim, 4);
        LDQueue.Enqueue("DEBUG", "Opagealive : " + opagealive);
        LDQueue.Enqueue("DEBUG", "Opacity: " + canim);
        // Only unfinished fades are requeued: fade-ins until 100, fade-outs until 0; anything else
        // drops out after this step.
        if (Primitive.op_And(canimln < 100, canimsh))
        {
          LDQueue.Enqueue("QANIM", canim);
        }
        else if (Primitive.op_And(canimln > 0, canimsh != "True"))
        {
          LDQueue.Enqueue("QANIM", canim);
        }

        // One shared step counter for every queued fade, advanced 10 per processed item, so with
        // several fades queued each one progresses more slowly per loop.
        opagealive = opagealive + 10;
      }
      else
      {
        // The counter resets only once QANIM is empty; each fade counts from its own start.
        opagealive = 0;
        opacityrunning = "False";
      }

      // The purge runs after this pass's step, so one step may be applied before all pending fades
      // are dropped.
      if (purgeopacity)
      {
        while (LDQueue.GetCount("QANIMQ") > 0)
        {
          LDQueue.Dequeue("QANIMQ");
        }

        while (LDQueue.GetCount("QANIM") > 0)
        {
          LDQueue.Dequeue("QANIM");
        }

        purgeopacity = "False";
      }

      Program.Delay(10);
    }
  }
}
