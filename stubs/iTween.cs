// Stands in for iTween's ShakePosition: the object's world position is shaken at random by an amount that
// shrinks to nothing over `time` seconds, then put back where the shake found it. As iTween does, asking for the
// same shake while one runs keeps the running one.
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 amount, origin;
    float time, elapsed;

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        iTween t = target.GetComponent<iTween>();
        if (t != null && t.enabled)
        {
            if (t.amount == amount && t.time == time) return;
        }
        else
        {
            t = target.AddComponent<iTween>();
            t.origin = target.transform.position;
        }
        t.amount = amount;
        t.time = time;
        t.elapsed = 0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= time)
        {
            transform.position = origin;
            enabled = false;
            Destroy(this);
            return;
        }
        Vector3 d = amount * (1f - elapsed / time);
        transform.position = origin + new Vector3(d.x * (Random.value * 2f - 1f), d.y * (Random.value * 2f - 1f), d.z * (Random.value * 2f - 1f));
    }
}
