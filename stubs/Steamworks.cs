// Stand-in for Steamworks.NET with the Steam client (not their code): achievements and int stats
// kept in memory. Set values are local until StoreStats stores them. Written from the calls that
// src/ makes.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        internal static readonly HashSet<string> achievements = new HashSet<string>();
        internal static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        internal static readonly HashSet<string> storedAchievements = new HashSet<string>();
        internal static readonly Dictionary<string, int> storedStats = new Dictionary<string, int>();

        public static bool SetAchievement(string name)
        {
            achievements.Add(name);
            return true;
        }

        public static bool GetStat(string name, out int data) => stats.TryGetValue(name, out data);

        public static bool SetStat(string name, int data)
        {
            stats[name] = data;
            return true;
        }

        public static bool StoreStats()
        {
            storedAchievements.Clear();
            storedAchievements.UnionWith(achievements);
            storedStats.Clear();
            foreach (KeyValuePair<string, int> stat in stats)
                storedStats[stat.Key] = stat.Value;
            return true;
        }

        // Clears the stats, and the achievements too when asked, here and in the store.
        public static bool ResetAllStats(bool achievementsToo)
        {
            stats.Clear();
            if (achievementsToo)
                achievements.Clear();
            return StoreStats();
        }
    }
}
