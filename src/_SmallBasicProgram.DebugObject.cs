sealed partial class _SmallBasicProgram
{
	internal static void debugobjsub()
	{
		// Only acts while Alt is held, so normal events pass without any debug output.
		if (FC.FCKeyboard.IsAltPressed) {
			// Queues under "DEBUG" the last event source's dobjarr entry and its left,top
			// position, separated by CRLF breaks.
			LitDev.LDQueue.Enqueue("DEBUG", ("Line Data : " + McSherry.SmallBasic.ESL.Wrapper.ESLText.CRLF + Microsoft.SmallBasic.Library.Primitive.GetArrayValue(dobjarr, FC.FCControls.LastEventSource) + McSherry.SmallBasic.ESL.Wrapper.ESLText.CRLF + ("Location (x,y) : " + LitDev.LDShapes.GetLeft(FC.FCControls.LastEventSource) + "," + LitDev.LDShapes.GetTop(FC.FCControls.LastEventSource))));
		}
	}
}
