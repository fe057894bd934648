// Stands in for NGUI 2.x's widgets and UI helpers (UIWidget, UILabel, UISprite, UISlicedSprite, UIFont, UIPanel,
// UITable, UIDraggableCamera, UIInput, UICheckbox, UIStretch): the state the game sets and reads; nothing is drawn.
using UnityEngine;

// Base of everything NGUI draws: a tint whose alpha is the widget's opacity.
public abstract class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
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

// A text field.
public class UIInput : MonoBehaviour
{
    public string text = "";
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
