// Scene "Loading": the camera and the Loading script, which loads ManagerVars.sceneToLoad.
using UnityEngine;

static class LoadingScene
{
    public static void Build()
    {
        Common.KeptManagers();
        Common.MainCamera();
        Common.Obj("Loading", null, typeof(Loading));
    }
}
