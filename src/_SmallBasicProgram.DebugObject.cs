sealed partial class _SmallBasicProgram
{
	/// <summary>
	/// Runs as an event handler; reads FCControls.LastEventSource, so it reports whichever control
	/// raised the most recent event.
	/// </summary>
	internal static void debugobjsub()
	{
		if (((Microsoft.SmallBasic.Library.Primitive)FC.FCKeyboard.IsAltPressed)) {
			// Message goes to the "DEBUG" queue, with line data and position separated by CRLF.
			LitDev.LDQueue.Enqueue(((Microsoft.SmallBasic.Library.Primitive)"DEBUG"),((Microsoft.SmallBasic.Library.Primitive)"Line Data : " + McSherry.SmallBasic.ESL.Wrapper.ESLText.CRLF + Microsoft.SmallBasic.Library.Primitive.GetArrayValue(dobjarr, FC.FCControls.LastEventSource) + McSherry.SmallBasic.ESL.Wrapper.ESLText.CRLF + ((Microsoft.SmallBasic.Library.Primitive)"Location (x,y) : " + LitDev.LDShapes.GetLeft(FC.FCControls.LastEventSource) + ((Microsoft.SmallBasic.Library.Primitive)",")+ LitDev.LDShapes.GetTop(FC.FCControls.LastEventSource))));
		}
	}
}
