// Base of one HTTP request: subclasses send it their way; the result is copied into the public fields before the callback runs.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class WebRequest
{
    public string Url;
    public byte[] PostData;
    public Dictionary<string, string> Headers = new Dictionary<string, string>();
    public bool Success;
    public int HttpStatus;
    public string Error;
    public byte[] ResponseBytes;
    public string ResponseText;
    public Dictionary<string, string> ResponseHeaders;
    public Texture2D ResponseTexture;
    public bool IsDone;

    readonly Action<WebRequest> _callback;

    public WebRequest(string url, byte[] postData, Action<WebRequest> callback)
    {
        Url = url;
        PostData = postData;
        _callback = callback;
    }

    public void Send()
    {
        // The base Request calls back at once, so a plain WebRequest finishes synchronously with
        // Success false, status -1 and no body; subclasses override the getters to report their
        // result.
        Request(OnFinished);
    }

    void OnFinished()
    {
        ResponseHeaders = GetResponseHeaders();
        Success = GetSuccess();
        HttpStatus = GetHttpStatus();
        Error = GetErrorMessage();
        ResponseBytes = GetResponseBytes();
        // A null body becomes an empty string, so ResponseText is never null.
        ResponseText = ResponseBytes == null ? string.Empty : Encoding.UTF8.GetString(ResponseBytes);
        if (Success && ResponseBytes != null && ResponseBytes.Length > 0)
        {
            // Every successful non-empty reply is tried as an image; LoadImage returns false for
            // data that is not PNG or JPG, leaving ResponseTexture null.
            var tex = new Texture2D(1, 1);
            if (tex.LoadImage(ResponseBytes)) ResponseTexture = tex;
        }
        // Set before the callback, so the callback always sees a finished request.
        IsDone = true;
        if (_callback != null) _callback(this);
    }

    protected virtual void Request(Action callback) { callback(); }
    protected virtual bool GetSuccess() { return false; }
    protected virtual int GetHttpStatus() { return -1; }
    protected virtual string GetErrorMessage() { return null; }
    protected virtual byte[] GetResponseBytes() { return null; }
    protected virtual Dictionary<string, string> GetResponseHeaders() { return new Dictionary<string, string>(); }
}
