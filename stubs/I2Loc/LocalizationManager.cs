// GENERATED SKELETON (I2 Localization (I2.Loc)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace I2.Loc
{
    public static partial class LocalizationManager
    {
        public static string ApplyRTLfix(string line) { return default; }
        public static string CurrentLanguage { get; set; }
        public static string GetLanguageCode(string Language) { return default; }
        public static string GetLanguageFromCode(string Code, bool allowDiscartingRegion = true) { return default; }
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true) { return default; }
    }
}

