// The effect scripts the scenes carry. The level code drives DoorGoUp, FadeMaterialColor, SpawnTorus, StartTorusMove,
// GoalHud, GoalBurst, GoalNotTakenFall and ManagerCamera on the objects GameScene gives them; the scripts that run by
// themselves sit here on the objects they animate, with plain inspector values. The `effects` command prints what every
// live effect sets: its object's (and the objects it drives') local position, rotation, scale, colour, texture offset.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

static class Effects
{
    static readonly Type[] types = { typeof(BumpScale), typeof(BumpScaleAuto), typeof(FadeMaterialColor), typeof(FadeMaterialColorAuto),
        typeof(UVScroll), typeof(TextureUVScroll), typeof(RotateLight), typeof(GoalBurst), typeof(GoalNotTakenFall), typeof(GoalHud),
        typeof(DoorGoUp), typeof(DoorAnim), typeof(EndLevelDoorScript), typeof(ScaleGrow), typeof(SpawnTorus), typeof(StartTorusMove),
        typeof(SkyBoxColors), typeof(TrailScript), typeof(ParticleSystemSparks), typeof(PointsScript), typeof(CameraFacingBillboard),
        typeof(BounceInterpolator), typeof(ColorInterpolator), typeof(ManagerCamera) };

    // Both scenes: the sky's tint (SkyBoxColors on the skybox material) and the turning light.
    public static void Scene()
    {
        GameObject sky = Common.Obj("Skybox", null, typeof(MeshRenderer), typeof(SkyBoxColors));
        sky.GetComponent<SkyBoxColors>().materials = new List<Material> { sky.GetComponent<Renderer>().material };
        RotateLight light = Common.Obj("Light", null, typeof(RotateLight)).GetComponent<RotateLight>();
        light.axe = Vector3.forward;
        light.rotate = true;
    }

    // The level pieces: gems pulse, the key faces the camera, teleports shimmer, the start's arrows scroll, tap
    // particles grow, the finish's open look fades in.
    public static void Prefabs(Func<string, GameObject> prefab)
    {
        BumpScaleAuto bump = Common.Obj("Gem", prefab("instanceGoal"), typeof(MeshRenderer), typeof(BumpScaleAuto)).GetComponent<BumpScaleAuto>();
        bump.delayBump = 1;
        bump.forceBump = 0.3f;
        Common.Obj("Key", prefab("instanceKey"), typeof(MeshRenderer), typeof(CameraFacingBillboard));
        prefab("instanceTeleport").AddComponent<ColorInterpolator>();
        TextureUVScroll scroll = prefab("instanceSpawn").AddComponent<TextureUVScroll>();
        scroll.changeY = true;
        scroll.SPEED = 0.5f;
        foreach (string n in new[] { "instanceTouchParticle1", "instanceTouchParticle2", "instanceTouchParticle3" })
        {
            ScaleGrow grow = prefab(n).AddComponent<ScaleGrow>();
            grow.scaleBase = 0.2f;
            grow.finalScale = 1;
            grow.delay = 0.5f;
        }
        GameObject open = prefab("instanceFinish").GetComponent<FlipObject>().child;
        FadeMaterialColorAuto fade = open.AddComponent<FadeMaterialColorAuto>();
        fade.go1 = fade.go2 = open;
        fade.boolFadeIn = true;
        fade.durationFade = 1;
    }

    // The main camera (the home orbit, ManagerCamera's shake), then one line per effect and object name (copies share it,
    // counted): the object, then each live object it drives.
    public static void Print()
    {
        if (Camera.main != null) Console.WriteLine("camera " + State(Camera.main.gameObject));
        var live = new HashSet<GameObject>(Engine.sceneObjects.Where(o => o.activeInHierarchy));
        foreach (var g in live
            .SelectMany(o => o.GetComponents<MonoBehaviour>().Where(m => m != null && types.Contains(m.GetType())))
            .GroupBy(m => m.GetType().Name + " " + m.name))
        {
            MonoBehaviour m = g.First();
            var parts = new List<string> { State(m.gameObject) };
            foreach (var f in m.GetType().GetFields())
            {
                if (f.GetValue(m) is GameObject d && d != null && d != m.gameObject && live.Contains(d) && d.GetComponent<ParticleSystem>() == null)
                    parts.Add(d.name + " " + State(d));
            }
            Console.WriteLine("effect " + g.Key + (g.Count() > 1 ? " x" + g.Count() : "") + ": " + string.Join(" | ", parts));
        }
    }

    static string State(GameObject o)
    {
        Transform t = o.transform;
        Quaternion r = t.localRotation;
        string s = "pos " + V(t.localPosition) + " rot " + F(r.x) + " " + F(r.y) + " " + F(r.z) + " " + F(r.w) + " scale " + V(t.localScale);
        Material mat = o.GetComponent<Renderer>()?.sharedMaterial;
        if (mat != null) s += " color " + V(mat.color) + " offset " + F(mat.GetTextureOffset("_MainTex").x) + " " + F(mat.GetTextureOffset("_MainTex").y);
        return s;
    }

    static string V(Vector3 v) { return F(v.x) + " " + F(v.y) + " " + F(v.z); }
    static string V(Color c) { return F(c.r) + " " + F(c.g) + " " + F(c.b) + " " + F(c.a); }
    static string F(float f) { return f.ToString("0.##"); }
}
