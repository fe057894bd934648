/*
 * Holds a pair of integer x and y coordinates as a value type.
 */
using UnityEngine;

public struct IntVector2
{
    public int x;
    public int y;
    
    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
