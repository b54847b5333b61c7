// Stand-in for the third-party in-game DebugConsole (it is not here): only its open flag, which the debug window toggles.
public class DebugConsole
{
    public static bool IsOpen { get; set; }
}
