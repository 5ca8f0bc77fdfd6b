using System;
using UnityEngine;

/// <summary>
/// The view of one card: face or back, place, raise while selected, zoom, depth, and the click
/// given to show.
/// </summary>
public class CardItemController : MonoBehaviour
{
    private const string CARD_BACK = "card_back";
    private static readonly Vector3 RAISE = new Vector3(0, 0.1f, 0);

    public UISprite Background;

    // The card lies on the board.
    public bool Opened { get; set; }

    private string face = string.Empty;
    private Action click;
    private bool raised;

    /// <summary>
    /// Resets colour, scale, raise and Opened; the face and click that show set stay.
    /// </summary>
    public void init()
    {
        Background.color = Color.white;
        transform.localScale = Vector3.one;
        onSelectCard(false);
        Opened = false;
    }

    public void show(string sprite_name, bool face_up = true, Action click = null, Vector3? position = null)
    {
        gameObject.SetActive(true);
        face = sprite_name;
        this.click = click;
        if (face_up)
        {
            onOpenCard(0, 0);
        }
        else
        {
            onCloseCard(0);
        }
        if (position.HasValue)
        {
            onMoveCard(transform.position, position.Value, 0);
        }
    }

    public void setDepth(int depth)
    {
        Background.depth = depth;
    }

    /// <summary>
    /// Moves the card to its place; with no frame loop it lands at once, and lowered.
    /// </summary>
    public void onMoveCard(Vector3 from, Vector3 to, float time = 0.25f)
    {
        raised = false;
        transform.position = to;
    }

    public void onSelectCard(bool selected)
    {
        if (selected == raised) return;
        raised = selected;
        transform.position = selected ? transform.position + RAISE : transform.position - RAISE;
    }

    public void onOpenCard(float delay, float time)
    {
        Background.spriteName = face;
    }

    public void onCloseCard(float time)
    {
        Background.spriteName = CARD_BACK;
    }

    public void onZoomIn(float time)
    {
        transform.localScale = new Vector3(1.2f, 1.2f, 1);
    }

    public void onZoomOut(float time)
    {
        transform.localScale = Vector3.one;
    }

    void OnClick()
    {
        if (click != null) click();
    }
}
