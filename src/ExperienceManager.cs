// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ExperienceManager
{
    public static ExperienceManager Instance;
    public ExperienceManager.ExperienceLevel currentExpLevel;
    public virtual ExperienceManager.ExperienceLevel GetExperienceLevel() { return default; }
    public virtual ExperienceManager.ExperienceLevel GetExperienceLevel(SimpleJson.JsonObject a0) { return default; }
    public ExperienceManager.ExperienceLevel previousExpLevel;
    public virtual void ResetGivenExp() { }
    public virtual void ResetLevel() { }
    public partial class ExperienceLevel
    {
        public int currentExperience;
        public int currentLevel;
        public bool gainedLevel;
        public int lastExpGiven;
        public int nextLevelExperience;
        public float progress;
        public virtual object ToJson() { return default; }
        public int totalExperience;
    }
}
