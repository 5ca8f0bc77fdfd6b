// Stand-in for the NGUI widget kit, which can't be had here: the widgets, buttons, inputs, grid,
// scroll bar, event delegates and tweens that the game's scripts call. Nothing is drawn; a tween
// applies its end value at once, as no frame passes.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int depth;
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public struct AnchorPoint
    {
        public int absolute;
    }

    public string spriteName = string.Empty;
    public AnchorPoint leftAnchor;
    public AnchorPoint rightAnchor;
    public AnchorPoint bottomAnchor;
    public AnchorPoint topAnchor;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>A click on an enabled button runs its onClick list.</summary>
    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    /// <summary>Lays the active children in a row, one cell apart.</summary>
    public void Reposition()
    {
        int cell = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf) child.localPosition = new Vector3(cellWidth * cell++, 0, 0);
        }
    }
}

public class UIScrollBar : MonoBehaviour
{
    private float current;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>A new value, dragged or set, runs the onChange list once it is held.</summary>
    public float value
    {
        get { return current; }
        set
        {
            if (current == value) return;
            current = value;
            EventDelegate.Execute(onChange);
        }
    }

    public void Set(float value) { this.value = value; }
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback callback) { this.callback = callback; }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate item in list.ToArray()) item.callback();
    }
}

public abstract class UITweener : MonoBehaviour
{
    public void ResetToBeginning() { Sample(false); }

    public void PlayForward()
    {
        enabled = true;
        Sample(true);
    }

    protected abstract void Sample(bool finished);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(bool finished) { transform.localScale = finished ? to : from; }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(bool finished) { transform.localPosition = finished ? to : from; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(bool finished)
    {
        UIWidget widget = GetComponent<UIWidget>();
        Color color = widget.color;
        color.a = finished ? to : from;
        widget.color = color;
    }
}
