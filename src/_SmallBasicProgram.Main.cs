internal sealed partial class _SmallBasicProgram
{
    /// <summary>
    /// Starts the program's body.
    /// </summary>
    [System.STAThread]
    static void Main()
    {
        _Main();
    }
}
