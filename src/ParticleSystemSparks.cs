using UnityEngine;

public class ParticleSystemSparks : MonoBehaviour
{
    public ParticleEmitter pe;
    public bool emit;
    public float time;
    public Vector3[] listPts = new Vector3[4];
    int idPt;
    Vector3 firstPt;
    Vector3 secondPt;
    float timeCur;
    // Use this for initialization
    void Start()
    {
        pe.emit = false;
        idPt = 0;
        // Start needs at least two points: the emitter starts at listPts[0], heads for listPts[1],
        // and idPt is left at 1, the current target's index.
        firstPt = listPts[idPt];
        secondPt = listPts[idPt + 1];
        pe.transform.localPosition = firstPt;
        idPt++;
    }

    // Update is called once per frame
    void Update()
    {
        if (!emit)
            return;
        timeCur += Time.deltaTime;
        // Clamping makes r exactly 1 on the last frame, so the emitter lands on secondPt before
        // the next segment starts.
        if (timeCur >= time)
            timeCur = time;
        float r = timeCur / time;
        pe.transform.localPosition = firstPt + (secondPt - firstPt) * r;

        if (r >= 1)
        {
            firstPt = secondPt;
            idPt++;
            // Clearing bit 2 turns index 4 into 0, so after point 3 the path loops back to point
            // 0.
            idPt = idPt & ~4;
            secondPt = listPts[idPt];
            timeCur = 0;
        }
    }

    void onActiveEffect()
    {
        emit = true;
        pe.emit = true;
    }
    void onDisableEffect()
    {
        emit = false;
        pe.emit = false;
    }

    void onHideEffect()
    {
        emit = false;
        pe.emit = false;
        // Unlike onDisableEffect, this also removes particles already emitted.
        pe.ClearParticles();
    }
}
