/*
 * Holds hotpatch entries parsed from a JSON object whose values are each a hashtable. Lookups use
 * List.Find, so they return the earliest matching entry, or null if none matches.
 */
using System.Collections.Generic;
using U2;

public class HotpatchConfig {
    public List<HotpatchInfo> hotpatchInfos = new List<HotpatchInfo>();

    public void OnParse(string jsonString) {
        // The decoded root must be a JsonHashtable, and each of its values must be a Hashtable, or
        // the cast in the loop fails.
        JsonHashtable jht = JsonUtils.jsonDecode(jsonString) as JsonHashtable;
        foreach (System.Collections.Hashtable ht in jht.ValueList) {
            HotpatchInfo hotpatchInfo = new HotpatchInfo();
            hotpatchInfo.OnParse(ht);
            // Entries are appended without clearing, so parsing twice duplicates them.
            hotpatchInfos.Add(hotpatchInfo);
        }
    }

    public HotpatchInfo GetHotpatchInfoByApplicationVersion(string applicationVersion) {
        return hotpatchInfos.Find(hi => hi.applicationVersion == applicationVersion);
    }

    public HotpatchInfo GetHotpatchInfoByBundleVersion(string bundleVersion) {
        return hotpatchInfos.Find(hi => hi.bundleVersion == bundleVersion);
    }

    public string GetBundleVersionByApplicationVersion(string applicationVersion) {
        HotpatchInfo hotpatchInfo = GetHotpatchInfoByApplicationVersion(applicationVersion);
        if (hotpatchInfo != null) {
            return hotpatchInfo.bundleVersion;
        }
        // null means no entry has that application version.
        return null;
    }
}
