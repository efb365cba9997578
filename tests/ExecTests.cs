/*
 * Runs the program's execsub loop in the background, feeds requests into its EXEC queue, and
 * checks which of them it passes on to EXECC.
 */
using System.Threading;
using FC;
using LitDev;
using Xunit;

public class ExecTests
{
    static void Drain(string queue)
    {
        while (LDQueue.GetCount(queue) > 0) LDQueue.Dequeue(queue);
    }

    static void Settle()
    {
        // Polls for up to 200 × 10 ms = 2 s until EXEC is empty, then allows 100 ms for the last
        // request taken to be acted on.
        for (int n = 0; n < 200 && LDQueue.GetCount("EXEC") > 0; n++) Thread.Sleep(10);
        Thread.Sleep(100);
    }

    [Fact]
    public void ExecsubRefusesBusyAndFirstPageRequests()
    {
        Drain("EXEC");
        Drain("EXECC");
        // Clears the busy flags and purgeopacity, so state left by another test cannot decide the
        // outcome.
        Player.Set("unloadingpage", "False");
        Player.Set("loadingpage", "False");
        Player.Set("purgeopacity", "False");
        Player.Set("pagenum", 1);
        var id = FCExtensions.AsyncCall("execsub");
        try
        {
            LDQueue.Enqueue("EXEC", "minuspage");
            Settle();
            Assert.Equal("0", LDQueue.GetCount("EXECC").ToString());
            Assert.Equal("False", Player.Get("purgeopacity").ToString());

            LDQueue.Enqueue("EXEC", "unloadpage");
            // Of these two back-to-back unloadpage requests, only one may be forwarded.
            LDQueue.Enqueue("EXEC", "unloadpage");
            Settle();
            Assert.Equal("1", LDQueue.GetCount("EXECC").ToString());
            Assert.Equal("unloadpage", LDQueue.Dequeue("EXECC").ToString());
            Assert.Equal("True", Player.Get("purgeopacity").ToString());
        }
        finally
        {
            // Stopped even when an assert fails, so the loop does not keep taking requests from
            // EXEC in later tests.
            FCExtensions.AsyncStop(id);
        }
    }
}
