// Stand-in for the Unity-wiki GUIComboBox script: only a field type in MechViewerGUI, which calls none of its members.
public class GUIComboBox
{
}
