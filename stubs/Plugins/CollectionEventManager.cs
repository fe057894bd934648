// Stands in for the plug-in's CollectionEventManager: the step counts of the achievements, by id, as the games
// service last reported them (filled by AndroidPlugin.GameServices.Achievements.load).
using System.Collections.Generic;

public static class CollectionEventManager
{
    public static Dictionary<string, int> achievments_step = new Dictionary<string, int>();
}
