// Stands in for the Android games-service plug-in (AndroidPlugin.GameServices): the sign-in state is PluginScript's;
// loading the achievements (signed in only) reports each one's recorded steps to CollectionEventManager.
namespace AndroidPlugin
{
    public static class GameServices
    {
        public static bool isSignedIn() { return PluginScript.Instance != null && PluginScript.Instance.isSignedIn; }

        public static class Achievements
        {
            public static void load()
            {
                if (!isSignedIn()) return;
                CollectionEventManager.achievments_step.Clear();
                foreach (PluginScript.Achievement a in PluginScript.Instance.listAchievements)
                    CollectionEventManager.achievments_step[a.idIOS] = a.steps;
            }
        }
    }
}
