// Stand-in for I2 Localization: ScriptLocalization.Get answers from the loaded languages, else gives the term back.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
        {
            return LocalizationManager.GetTranslation(Term, FixForRTL) ?? Term;
        }
    }
}
