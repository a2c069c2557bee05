// GENERATED SKELETON (game net) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class HttpHelper
{
    public static HttpHelper Instance;
    public virtual void AsyncWebRequest(string a0, byte[] a1, Dictionary<string, string> a2, Action<dynamic> a3) { }
    public virtual bool HasActiveRequests() { return default; }
    public virtual void Request(string a0, dynamic a1, dynamic a2, Action<WebRequest> a3) { }
}
