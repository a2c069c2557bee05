/*
 * Stores one hotpatch entry read from a hashtable of four string keys, and can log them.
 */
using System;
using System.Collections;
using U2;

[Serializable]
public class HotpatchInfo {
    public string applicationVersion;
    public string bundleVersion;
    public string multiplayerVersion;
    public string serverUrl;

    public void OnParse(Hashtable ht2) {
        // A missing key reads as null. A value that is not a string throws InvalidCastException.
        this.applicationVersion = (string)ht2["ApplicationVersion"];
        this.bundleVersion = (string)ht2["BundleVersion"];
        this.multiplayerVersion = (string)ht2["MultiplayerVersion"];
        this.serverUrl = (string)ht2["ServerUrl"];
    }

    public void Log() {
        // Logs all four fields in red through Debugger.
        Debugger.LogFormatColor("red", "热更配置信息; 客户端版本号 = {0}, 资源版本号 = {1}, 多人匹配版本号 = {2}, 服务器地址 = {3}",
        applicationVersion, bundleVersion, multiplayerVersion, serverUrl);
    }
}
