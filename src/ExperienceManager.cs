// Player experience levels read from the economy "xp" record; level thresholds come from the remote "experienceLevels" list.
using SimpleJson;

public class ExperienceManager
{
    /// <summary>
    /// Created once when the class loads and shared by all callers.
    /// </summary>
    public static ExperienceManager Instance = new ExperienceManager();

    public ExperienceLevel currentExpLevel;
    public ExperienceLevel previousExpLevel;

    public class ExperienceLevel
    {
        public int currentLevel;
        public int currentExperience;
        public int nextLevelExperience;
        public int totalExperience;
        public int lastExpGiven;
        public bool gainedLevel;

        public float progress
        {
            // Share of the current level that is done, clamped to 0..1: 30 of 120 gives 0.25, and
            // no requirement gives 0.
            get { return nextLevelExperience > 0 ? UnityEngine.Mathf.Clamp01(currentExperience / (float)nextLevelExperience) : 0f; }
        }

        public JsonObject ToJson()
        {
            // Writes the same keys GetExperienceLevel reads, so the output reads back unchanged,
            // plus the derived progress.
            return new JsonObject
            {
                { "level", currentLevel },
                { "currentXP", currentExperience },
                { "requiredXP", nextLevelExperience },
                { "totalXP", totalExperience },
                { "lastGivenXP", lastExpGiven },
                { "gainedLevel", gainedLevel },
                { "progress", progress }
            };
        }
    }

    static int RequiredFor(int level)
    {
        return Singleton<NetOparatePurchaseCommand>.Instance.experienceForLevel(level);
    }

    // The player's own level, from the latest economy reply.
    public ExperienceLevel GetExperienceLevel()
    {
        JsonObject xp = EconomyHelper.LatestResponse.GetJson("xp") ?? new JsonObject();
        currentExpLevel = GetExperienceLevel(xp);
        ExperienceLevel prev = new ExperienceLevel();
        // The level before, never below 1: level 5 with 30 current and 500 total XP gives level 4
        // with 470 total XP.
        prev.currentLevel = System.Math.Max(1, currentExpLevel.currentLevel - 1);
        // Its requirement is the table entry for the current level, and its current XP equals that
        // entry, so its bar reads full.
        prev.nextLevelExperience = RequiredFor(prev.currentLevel + 1);
        prev.currentExperience = prev.nextLevelExperience;
        prev.totalExperience = currentExpLevel.totalExperience - currentExpLevel.currentExperience;
        previousExpLevel = prev;
        return currentExpLevel;
    }

    // Any player's level from an "xp"/"exp" record.
    public ExperienceLevel GetExperienceLevel(JsonObject xp)
    {
        ExperienceLevel level = new ExperienceLevel();
        if (xp == null)
        {
            xp = new JsonObject();
        }
        // A level below 1 is raised to 1.
        level.currentLevel = System.Math.Max(1, xp.GetInt("level", 1));
        level.currentExperience = xp.GetInt("currentXP", 0);
        level.totalExperience = xp.GetInt("totalXP", 0);
        level.nextLevelExperience = xp.GetInt("requiredXP", 0);
        // A missing or non-positive requiredXP falls back to the table entry for the next level.
        if (level.nextLevelExperience <= 0)
        {
            level.nextLevelExperience = RequiredFor(level.currentLevel + 1);
        }
        level.lastExpGiven = xp.GetInt("lastGivenXP", 0);
        level.gainedLevel = xp.GetBool("gainedLevel", false);
        return level;
    }

    // Marks the last XP gain as shown, in the reply and in the save.
    public void ResetGivenExp()
    {
        // Cleared in both the reply and the save, so neither shows the gain again.
        SetXpValue("lastGivenXP", 0);
        if (currentExpLevel != null)
        {
            currentExpLevel.lastExpGiven = 0;
        }
    }

    // Marks the last level-up as shown.
    public void ResetLevel()
    {
        SetXpValue("gainedLevel", false);
        if (currentExpLevel != null)
        {
            currentExpLevel.gainedLevel = false;
        }
    }

    static void SetXpValue(string key, object value)
    {
        // The reply is changed in place, so EconomyHelper's cached helpers stay valid; each store
        // is skipped when it is absent.
        JsonObject xp = EconomyHelper.LatestResponse.GetJson("xp");
        if (xp != null)
        {
            xp[key] = value;
        }
        System.Collections.Generic.Dictionary<string, object> saved = Singleton<NetCacheDataManager>.Instance.getXPInfo();
        if (saved != null)
        {
            saved[key] = value;
        }
    }
}
