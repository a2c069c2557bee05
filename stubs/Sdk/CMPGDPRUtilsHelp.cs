// GENERATED SKELETON (Cheetah Mobile (CMP) GDPR SDK helper (global class)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class CMPGDPRUtilsHelp
{
    public static dynamic checkIfGDPRAgreedAdStayInformed() { return default; }
    public static dynamic checkIfGDPRAgreedPolicyUpdates() { return default; }
    public static bool checkIsGDPREnforcedCountry() { return default; }
    public static void setGDPRAgreedAdStayInformed(bool a0) { }
}
