using Microsoft.SmallBasic.Library;
using LitDev;

internal sealed partial class _SmallBasicProgram
{
  internal static void moveanimh()
  {
    // Unless legacy handling is on, copy the line's location pair into loc, which the directions
    // use to keep one axis fixed.
    if ((Primitive)((Text.ConvertToLowerCase(enablelegacy) != (Primitive)"true")))
    {
      txt = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(txt[pagenum][(Primitive)"line" + i][(Primitive)"location"][(Primitive)"1"], txt[pagenum][(Primitive)"line" + i][(Primitive)"loc"], (Primitive)"1"), txt[pagenum][(Primitive)"line" + i], (Primitive)"loc"), txt[pagenum], (Primitive)"line" + i), txt, pagenum);
      txt = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.SetArrayValue(txt[pagenum][(Primitive)"line" + i][(Primitive)"location"][(Primitive)"2"], txt[pagenum][(Primitive)"line" + i][(Primitive)"loc"], (Primitive)"2"), txt[pagenum][(Primitive)"line" + i], (Primitive)"loc"), txt[pagenum], (Primitive)"line" + i), txt, pagenum);
    }
    if ((Primitive)((animationmove2 == (Primitive)1)))
    {
      // Direction numbers run clockwise from straight up (1) to up-left (8); the offsets carry
      // lines past the window edges.
      Shapes.Animate(@object[pagenum][i], txt[pagenum][(Primitive)"line" + i][(Primitive)"loc"][(Primitive)"1"], -(Primitive)500, animationtime2);
    }
    else if ((Primitive)((animationmove2 == (Primitive)2)))
    {
      Shapes.Animate(@object[pagenum][i], (GraphicsWindow.Width + (Primitive)1000), -(Primitive)500, animationtime2);
    }
    else if ((Primitive)((animationmove2 == (Primitive)3)))
    {
      Shapes.Animate(@object[pagenum][i], (GraphicsWindow.Width + (Primitive)1000), txt[pagenum][(Primitive)"line" + i][(Primitive)"loc"][(Primitive)"2"], animationtime2);
    }
    else if ((Primitive)((animationmove2 == (Primitive)4)))
    {
      Shapes.Animate(@object[pagenum][i], (GraphicsWindow.Width + (Primitive)1000), (GraphicsWindow.Height + (Primitive)500), animationtime2);
    }
    else if ((Primitive)((animationmove2 == (Primitive)5)))
    {
      Shapes.Animate(@object[pagenum][i], txt[pagenum][(Primitive)"line" + i][(Primitive)"loc"][(Primitive)"1"], (GraphicsWindow.Height + (Primitive)500), animationtime2);
    }
    else if ((Primitive)((animationmove2 == (Primitive)6)))
    {
      Shapes.Animate(@object[pagenum][i], -(Primitive)1000, (GraphicsWindow.Height + (Primitive)500), animationtime2);
    }
    else if ((Primitive)((animationmove2 == (Primitive)7)))
    {
      Shapes.Animate(@object[pagenum][i], -(Primitive)1000, txt[pagenum][(Primitive)"line" + i][(Primitive)"loc"][(Primitive)"2"], animationtime2);
    }
    else if ((Primitive)((animationmove2 == (Primitive)8)))
    {
      Shapes.Animate(@object[pagenum][i], -(Primitive)1000, -(Primitive)500, animationtime2);
    }
  }

  internal static void opacity()
  {
    while ((Primitive)((Primitive)"True")) // While
    {
      // Moves all pending requests into the working queue before processing, so new fades join the
      // rotation on the next pass. Item 5 keeps the counter at joining, where the fade's clock starts.
      while ((Primitive)((LDQueue.GetCount((Primitive)"QANIMQ") > (Primitive)0))) // While
      {
        canim = LDQueue.Dequeue((Primitive)"QANIMQ");
        LDQueue.Enqueue((Primitive)"QANIM", Primitive.SetArrayValue(opagealive, canim, (Primitive)5));
        opacityrunning = (Primitive)"True";
      }

      if ((Primitive)((LDQueue.GetCount((Primitive)"QANIM") > (Primitive)0))) // If
      {
        canim = LDQueue.Dequeue((Primitive)"QANIM");
        canimobj = canim[(Primitive)1];
        canimdur = canim[(Primitive)2];
        canimsh = canim[(Primitive)3];
        canimln = canim[(Primitive)4];
        if ((Primitive)(canimsh)) // If
        {
          // Fade-in: opacity is the counter's advance since joining as a percent of canimdur, e.g.
          // 30 of 60 gives 50; with no upper cap it can pass 100 before the item leaves the queue.
          canimln = (((opagealive - canim[(Primitive)5]) / canimdur) * (Primitive)100);
          Shapes.SetOpacity(canimobj, canimln);
        }
        else // Else
        {
          canimln = ((Primitive)100 - (((opagealive - canim[(Primitive)5]) / canimdur) * (Primitive)100));
          Shapes.SetOpacity(canimobj, canimln);
        }
        
        // Item 4 keeps the opacity just applied, so the requeue check and the debug log see the
        // current value.
        canim = Primitive.SetArrayValue(canimln, canim, (Primitive)4);
        LDQueue.Enqueue((Primitive)"DEBUG", (Primitive)"Opagealive : " + opagealive);
        LDQueue.Enqueue((Primitive)"DEBUG", (Primitive)"Opacity: " + canim);
        // Only unfinished fades are requeued: fade-ins until 100, fade-outs until 0; anything else
        // drops out after this step.
        if ((Primitive)(Primitive.op_And((canimln < (Primitive)100), canimsh))) // If
        {
          LDQueue.Enqueue((Primitive)"QANIM", canim);
        }
        else if ((Primitive)(Primitive.op_And((canimln > (Primitive)0), (canimsh != (Primitive)"True")))) // ElseIf
        {
          LDQueue.Enqueue((Primitive)"QANIM", canim);
        }

        // One shared step counter for every queued fade, advanced 10 per processed item, so with
        // several fades queued each one progresses more slowly per loop.
        opagealive = (opagealive + (Primitive)10);
      }
      else // Else
      {
        // The counter resets only once QANIM is empty; each fade counts from its own start.
        opagealive = (Primitive)0;
        opacityrunning = (Primitive)"False";
      }

      // The purge runs after this pass's step, so one step may be applied before all pending fades
      // are dropped.
      if ((Primitive)(purgeopacity)) // If
      {
        while ((Primitive)((LDQueue.GetCount((Primitive)"QANIMQ") > (Primitive)0))) // While
        {
          LDQueue.Dequeue((Primitive)"QANIMQ");
        }

        while ((Primitive)((LDQueue.GetCount((Primitive)"QANIM") > (Primitive)0))) // While
        {
          LDQueue.Dequeue((Primitive)"QANIM");
        }

        purgeopacity = (Primitive)"False";
      }

      Program.Delay((Primitive)10);
    }
  }
}
