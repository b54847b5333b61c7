// Stand-in for the Unity-wiki FileBrowser script: only a field type in MechViewerGUI, which calls none of its members.
public class FileBrowser
{
}
