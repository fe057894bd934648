// Stands in for NGUI 2.x's widgets and UI helpers (UIWidget, UILabel, UISprite, UISlicedSprite, UIFont, UIPanel,
// UITable, UIDraggableCamera, UIInput, UICheckbox, UIStretch): the state the game sets and reads; nothing is drawn.
using UnityEngine;

// Base of everything NGUI draws: a tint whose alpha is the widget's opacity.
public abstract class UIWidget : MonoBehaviour
{
    Color mColor = Color.white;
    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
}

public class UILabel : UIWidget
{
    string mText = "";
    public UIFont font;
    // As NGUI's, a null text is ignored.
    public string text { get { return mText; } set { if (value != null) mText = value; } }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UIFont : MonoBehaviour { }

public class UIPanel : MonoBehaviour { }

public class UITable : MonoBehaviour { }

public class UIDraggableCamera : MonoBehaviour { }

// A text field; what is typed shows in its label, when it has one.
public class UIInput : MonoBehaviour
{
    public UILabel label;
    string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; if (label != null) label.text = mText; } }
}

public class UICheckbox : MonoBehaviour
{
    public bool isChecked;
}

// Stretches a widget to the screen seen by uiCamera (layout is the renderer's part; the camera is kept).
public class UIStretch : MonoBehaviour
{
    public Camera uiCamera;
}
