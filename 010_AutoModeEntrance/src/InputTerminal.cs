namespace AutoModeEntrance
{
    /// <summary>
    /// One input terminal of the analog capture device as listed in the input combo box: the
    /// shown name and the device's own index of the terminal.
    /// </summary>
    public class InputTerminal
    {
        public string Name { get; set; }

        public int Index { get; set; }
    }
}
