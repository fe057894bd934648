// Stands in for NGUI 2.x's UIGrid: lays its active children out in cells of cellWidth x cellHeight, left to right
// and downwards, maxPerLine to a line (0: one line).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f, cellHeight = 200f;
    public int maxPerLine = 0;
    public bool repositionNow = false;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        int x = 0, y = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.active) continue;
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}
