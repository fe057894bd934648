// Stands in for the Interpolate easing helpers (Robert Penner's easing equations: start value, distance to
// travel, elapsed time, duration) and their Catmull-Rom spline.
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
    public static float EaseInOutQuad(float start, float distance, float elapsedTime, float duration)
    {
        elapsedTime = (elapsedTime > duration) ? 2f : elapsedTime / (duration / 2f);
        if (elapsedTime < 1f) return distance / 2f * elapsedTime * elapsedTime + start;
        elapsedTime--;
        return -distance / 2f * (elapsedTime * (elapsedTime - 2f) - 1f) + start;
    }

    public static float EaseInOutExpo(float start, float distance, float elapsedTime, float duration)
    {
        if (elapsedTime <= 0f) return start;
        if (elapsedTime >= duration) return start + distance;
        elapsedTime /= duration / 2f;
        if (elapsedTime < 1f) return distance / 2f * Mathf.Pow(2f, 10f * (elapsedTime - 1f)) + start;
        elapsedTime--;
        return distance / 2f * (-Mathf.Pow(2f, -10f * elapsedTime) + 2f) + start;
    }

    // Overshoots the end and settles on it (period 0.3 of the duration).
    public static float ElasticEaseOut(float elapsedTime, float start, float distance, float duration)
    {
        if (elapsedTime <= 0f) return start;
        if (elapsedTime >= duration) return start + distance;
        float t = elapsedTime / duration, p = duration * 0.3f, s = p / 4f;
        return distance * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * duration - s) * (2f * Mathf.PI) / p) + distance + start;
    }

    // The Catmull-Rom spline through the nodes: the first node, then `slices` points along each segment, the last
    // of them on the segment's end node (2 nodes, 100 slices: 101 points). The ends reuse their own node as the
    // missing neighbour; with loop the path also runs from the last node back to the first.
    public static IEnumerable<Vector3> NewCatmullRom(Vector3[] nodes, int slices, bool loop)
    {
        if (nodes.Length < 2) yield break;
        yield return nodes[0];
        int n = nodes.Length, last = n - 1;
        for (int s = 0; s < (loop ? n : last); s++)
        {
            Vector3 p0 = nodes[s > 0 ? s - 1 : (loop ? last : 0)], p1 = nodes[s], p2 = nodes[(s + 1) % n];
            Vector3 p3 = nodes[s + 2 <= last ? s + 2 : (loop ? (s + 2) % n : last)];
            for (int i = 1; i <= slices; i++)
            {
                float t = (float)i / slices, t2 = t * t, t3 = t2 * t;
                yield return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
            }
        }
    }
}
