/*
 * Runs an in-game debug window that lets a user pick one of two mech data objects and nudge one of
 * its numeric properties up or down. The two objects come from a sibling
 * BattleUITestInitBehaviour. OnGUI draws a draggable main window and, beside it, at most one
 * selector popup. The popups write the chosen index back into shared fields and close themselves.
 * The property list is rebuilt by reflection on every GUI pass, and the stored property index
 * points into that fresh list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Reflection;

public class BattleUIDataTweekUI : MonoBehaviour 
{
	/// <summary>
	/// Starting position and size of the main window; OnGUI keeps it inside the screen by clamping
	/// after each pass.
	/// </summary>
	private Rect windowRect = new Rect (20, 500, 200, 100);

	/// <summary>
	/// Display names for DataItems, filled in Start in the same order, so index 0 is the player
	/// data and index 1 the enemy data.
	/// </summary>
	private List<string> DataItemTypeNameList = new List<string>();
	private List<object> DataItems = new List<object>();

	private BattleUITestInitBehaviour UITestData;

	/// <summary>
	/// Index into the filtered property list of the currently selected data item.
	/// </summary>
	private int selectedDataItem;
	private int selectedPropertyItem;

	/// <summary>
	/// Only one popup stays open: OnGUI and both toggle buttons clear the other flag whenever one
	/// is set.
	/// </summary>
	private bool DataItemListOpen;
	private bool PropertyItemListOpen;

	private Vector2 DataScollListPos = Vector2.zero;
	private Vector2 PropertyScollListPos = Vector2.zero;

	void Start()
	{
		DataItemTypeNameList.Add ("PlayerMechData");
		DataItemTypeNameList.Add ("EnemyMechData");

		UITestData = GetComponent<BattleUITestInitBehaviour> ();
		DataItems.Add(UITestData.PlayerMechData);
		DataItems.Add(UITestData.EnemyMechData);
	}

	void OnGUI()
	{
		windowRect = GUILayout.Window(0, windowRect, DrawDataWindow, "UI Data Tester");


		// If both flags are true, the data popup wins, because it runs first and clears the
		// property flag before that check. Both popups sit against the main window's right edge,
		// 15 px below its top.
		if(DataItemListOpen)
		{
			GUILayout.Window(1, 
			                 new Rect(windowRect.xMax, windowRect.yMin + 15, 175, 150),
			                 DrawDataSelectorWindow, "Select Data Item");

			PropertyItemListOpen = false;
		}

		if(PropertyItemListOpen)
		{
			GUILayout.Window(2, 
			                 new Rect(windowRect.xMax, windowRect.yMin + 15, 300, 150),
			                 DrawPropertySelectorWindow, "Select Data Item");
			
			DataItemListOpen = false;

		}

		// Clamp window coordinates
		windowRect.x = Mathf.Clamp(windowRect.x, 0, Screen.width - windowRect.width);
		// Example: on a 1280 px wide screen with a 200 px window, x is kept within 0 to 1080.
		windowRect.y = Mathf.Clamp(windowRect.y, 0, Screen.height - windowRect.height);
	}

	private void DrawDataWindow(int windowID)
	{
		GUILayout.BeginVertical ();

		GUILayout.Label("Data Type");

		// A button styled as a text field shows the current choice; clicking it toggles the data
		// popup and closes the property popup.
		if(GUILayout.Button(DataItemTypeNameList[selectedDataItem], new GUIStyle("TextField")))
		{
			DataItemListOpen = !DataItemListOpen;
			PropertyItemListOpen = false;
		}

		GUILayout.Space (10);
		List<PropertyInfo> types;
		List<string> typeNames;
		// Only public, settable, numeric, non-enum properties survive the filter, so
		// selectedPropertyItem indexes that reduced list.
		GetPropertyInfoForType (DataItems [selectedDataItem].GetType (), out types, out typeNames);

		GUILayout.Label("Property");

		if(GUILayout.Button(typeNames[selectedPropertyItem], new GUIStyle("TextField")))
		{
			PropertyItemListOpen = !PropertyItemListOpen;
			DataItemListOpen = false;
		}

		GUILayout.Space (10);

		GUILayout.BeginHorizontal ();

		GUILayout.Label("Current Value");
		// The boxed value is unboxed as int, so the display and the buttons below expect the
		// selected property to hold an int.
		GUILayout.Label(((int)types[selectedPropertyItem].GetValue(DataItems [selectedDataItem], null)).ToString(),new GUIStyle("TextField"));

		GUILayout.EndHorizontal ();

		GUILayout.Label("Increase/Decrease Value");


		GUILayout.BeginHorizontal ();
		if(GUILayout.Button("-5") == true)
		{
			// Each button reads, adjusts and writes back through the property's setter, so any
			// logic in the setter runs on each click.
			int newValue = (int)types[selectedPropertyItem].GetValue(DataItems [selectedDataItem], null);
			types[selectedPropertyItem].SetValue(DataItems [selectedDataItem], newValue - 5, null);
		}
		
		if(GUILayout.Button("-1") == true)
		{
			int newValue = (int)types[selectedPropertyItem].GetValue(DataItems [selectedDataItem], null);
			types[selectedPropertyItem].SetValue(DataItems [selectedDataItem], newValue - 1, null);
		}
		
		if(GUILayout.Button("+1") == true)
		{
			int newValue = (int)types[selectedPropertyItem].GetValue(DataItems [selectedDataItem], null);
			types[selectedPropertyItem].SetValue(DataItems [selectedDataItem], newValue + 1, null);
		}
	
		if(GUILayout.Button("+5") == true)
		{
			int newValue = (int)types[selectedPropertyItem].GetValue(DataItems [selectedDataItem], null);
			types[selectedPropertyItem].SetValue(DataItems [selectedDataItem], newValue + 5, null);
		}

		GUILayout.EndHorizontal ();

		GUILayout.EndVertical ();

		// Called last with no area argument, so the whole window can be dragged and the controls
		// above still get their clicks.
		GUI.DragWindow();
	}

	private void DrawDataSelectorWindow(int windowID)
	{
		// The ref arguments make the shared selector write straight into this popup's index,
		// scroll position and open flag.
		DrawSelectorWindow (ref selectedDataItem, ref DataScollListPos, ref DataItemListOpen, DataItemTypeNameList);
	}

	private void DrawPropertySelectorWindow(int windowID)
	{
		List<PropertyInfo> propertyList;
		List<string> propertyNameList;
		GetPropertyInfoForType (DataItems [selectedDataItem].GetType (), out propertyList, out propertyNameList);

		DrawSelectorWindow (ref selectedPropertyItem, ref PropertyScollListPos, ref PropertyItemListOpen, propertyNameList);
	}

	/// <summary>
	/// Draws one button per item, tinting the selected one green. A click stores that index, clears
	/// the open flag and stops drawing the remaining items for this pass.
	/// </summary>
	private void DrawSelectorWindow(ref int selectedIndex, ref Vector2 scrollPos, ref bool windowOpen, List<string> itemList)
	{
		scrollPos = GUILayout.BeginScrollView (scrollPos, false, true);
		
		GUILayout.BeginVertical ();
		
		for(int i=0;i< itemList.Count;i++)
		{
			if(i == selectedIndex)
			{
				GUI.color = Color.green;
			}
			else
			{
				GUI.color = Color.white;
			}
			
			if(GUILayout.Button(itemList[i]) == true)
			{
				selectedIndex = i;
				windowOpen = false;
				break;
			} 
			
			GUI.color = Color.white;
		}
		
		GUILayout.EndVertical ();
		
		GUILayout.EndScrollView ();
	}

	/// <summary>
	/// type.GetProperties returns public properties. GetSetMethod returns null when there is no
	/// public setter, so read-only properties and those with non-public setters are dropped.
	/// </summary>
	private void GetPropertyInfoForType(System.Type type, out List<PropertyInfo> PropertyList, out List<string> PropertyListNames)
	{
		PropertyList = type.GetProperties ().ToList ();

		// Runs backwards so RemoveAt never shifts an entry that is still to be checked.
		for(int i=PropertyList.Count -1; i>=0;i--)
		{
			if( PropertyList[i].GetSetMethod() == null ||
			    !TypeUtils.IsNumericType(PropertyList[i].PropertyType) ||
			    PropertyList[i].PropertyType.IsEnum)
			{
				PropertyList.RemoveAt(i);
			}
		}

		PropertyListNames = 
			new List<string> ();

		// Builds a names list in step with PropertyList, so the same index gives a property and
		// its label.
		for(int i=0;i<PropertyList.Count;i++)
		{
			PropertyListNames.Add(PropertyList[i].Name);
		}
	}
}
