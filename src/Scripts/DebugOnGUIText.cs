/*
 * Draws a debug text box on the immediate-mode GUI at a set screen position. Each frame, Update
 * raises update_event, where listeners can change the text or position. OnGUI then sizes a box to
 * the text using the style from on_gui_style_delegate. It falls back to the skin's box style when
 * there is no delegate or it returns null, and draws nothing for empty text.
 */
using System;
using UnityEngine;

public class DebugOnGUIText : MonoBehaviour
{
    [SerializeField] private Vector2 position_ = Vector2.zero;
    [SerializeField] private string text_ = string.Empty;

    public event Action update_event;
    public Func<GUIStyle> on_gui_style_delegate;

    public Vector2 position
    {
        get { return position_; }
        set { position_ = value; }
    }

    public string text
    {
        get { return text_; }
        set { text_ = value; }
    }

    void Update()
    {
        if (update_event != null)
        {
            update_event();
        }
    }

    void OnGUI()
    {
        if (!string.IsNullOrEmpty(text_))
        {
            GUIStyle gui_style = null;
            if (on_gui_style_delegate != null) gui_style = on_gui_style_delegate();
            if (gui_style == null) gui_style = GUI.skin.box;

            var content = new GUIContent(text_);
            // The box is exactly as large as the styled text needs, so it grows and shrinks with
            // the content.
            Vector2 size = gui_style.CalcSize(content);
            Rect r = new Rect(position_.x, position_.y, size.x, size.y);
            GUI.Box(r, content, gui_style);
        }
    }
}
