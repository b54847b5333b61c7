// Stand-in for Daikon Forge GUI's controls (the DFGUI asset is not here): buttons, labels, sprites, bars, lists; they keep their values.
using System;
using System.Collections.Generic;
using UnityEngine;

public class dfButton : dfControl
{
    public string Text { get; set; }
    public string BackgroundSprite { get; set; }
}

public class dfPanel : dfControl
{
    public string BackgroundSprite { get; set; }
}

public class dfSprite : dfControl
{
    public string SpriteName { get; set; }
    public Vector2 HotZoneScale { get; set; } = new Vector2(1f, 1f);
}

public class dfTextureSprite : dfControl
{
    public Texture Texture { get; set; }
}

/// Text with DFGUI markup ([color #hex]...[/color], [sprite name]); nothing measures it
public class dfLabel : dfControl
{
    public string Text { get; set; }

    public dfFontRendererBase obtainRenderer()
    {
        return new dfFontRendererBase();
    }
}

/// Counts lines only where the text breaks them: there is no font to wrap with
public class dfFontRendererBase : IDisposable
{
    public int GetNumLinesForText(string text)
    {
        return text.Split('\n').Length;
    }

    public void Dispose() { }
}

public class dfProgressBar : dfControl
{
    public float MinValue { get; set; }
    public float MaxValue { get; set; } = 1f;
    public float Value { get; set; }
}

/// Value stays within MinValue .. MaxValue - ScrollSize (the thumb's size)
public class dfScrollbar : dfControl
{
    float value;
    public float MinValue { get; set; }
    public float MaxValue { get; set; } = 1f;
    public float StepSize { get; set; }
    public float ScrollSize { get; set; }

    public float Value
    {
        get { return value; }
        set { this.value = Mathf.Clamp(value, MinValue, MaxValue - ScrollSize); }
    }
}

/// Scrolls nothing itself: setting ScrollPosition (kept within ScrollAreaOverride less Size) raises ScrollPositionChanged
public class dfScrollPanel : dfControl
{
    Vector2 scrollPosition;
    public Vector2 ScrollAreaOverride { get; set; }
    public int ScrollWheelAmount { get; set; } = 10;

    public event PropertyChangedEventHandler<Vector2> ScrollPositionChanged;

    public Vector2 ScrollPosition
    {
        get { return scrollPosition; }
        set
        {
            value = new Vector2(Mathf.Clamp(value.x, 0f, Mathf.Max(0f, ScrollAreaOverride.x - Width)),
                                Mathf.Clamp(value.y, 0f, Mathf.Max(0f, ScrollAreaOverride.y - Height)));
            scrollPosition = value;
            if (ScrollPositionChanged != null)
            {
                ScrollPositionChanged(this, value);
            }
        }
    }

    public void Reset()
    {
        ScrollPosition = Vector2.zero;
    }
}

public class dfListbox : dfControl
{
    public string[] Items { get; set; } = new string[0];
    public int SelectedIndex { get; set; } = -1;

    public event PropertyChangedEventHandler<int> ItemClicked;

    /// The selected item's text; setting a text not in Items selects nothing
    public string SelectedValue
    {
        get { return SelectedIndex >= 0 && SelectedIndex < Items.Length ? Items[SelectedIndex] : null; }
        set { SelectedIndex = Array.IndexOf(Items, value); }
    }

    public void EnsureVisible(int index) { }

    /// A click on the item at index: selects it and raises ItemClicked
    public void DoItemClicked(int index)
    {
        if (!TakesInput) return;
        SelectedIndex = index;
        if (ItemClicked != null)
        {
            ItemClicked(this, index);
        }
    }
}

/// Changing IsChecked raises CheckChanged (a click is setting it to the other value)
public class dfCheckbox : dfControl
{
    bool isChecked;

    public event PropertyChangedEventHandler<bool> CheckChanged;

    public bool IsChecked
    {
        get { return isChecked; }
        set
        {
            if (value == isChecked) return;
            isChecked = value;
            if (CheckChanged != null)
            {
                CheckChanged(this, value);
            }
        }
    }
}

/// A polyline through LinePoints (in the control's pixel space)
public class dfLineSprite : dfControl
{
    public List<Vector2> LinePoints { get; set; } = new List<Vector2>();
}
