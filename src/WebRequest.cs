// GENERATED SKELETON (game net: HTTP request base (WebRequestUnity/WebRequestCheetah derive)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class WebRequest
{
    protected virtual string GetErrorMessage() { return default; }
    protected virtual int GetHttpStatus() { return default; }
    protected virtual byte[] GetResponseBytes() { return default; }
    protected virtual Dictionary<string, string> GetResponseHeaders() { return default; }
    protected virtual bool GetSuccess() { return default; }
    public Dictionary<string, string> Headers;
    public byte[] PostData;
    protected virtual void Request(Action callback) { }
    public byte[] ResponseBytes;
    public Dictionary<string, string> ResponseHeaders;
    public string ResponseText;
    public UnityEngine.Texture2D ResponseTexture;
    public string Url;
}
