// Runs the game's HTTP requests: plain GETs through the engine's WWW, requests with a body or headers through the native handler.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HttpHelper : SingletonMono<HttpHelper>
{
    int _active;

    public bool HasActiveRequests()
    {
        return _active > 0;
    }

    public void Request(string url, byte[] postData, Dictionary<string, string> headers, Action<WebRequest> callback)
    {
        _active++;
        Action<WebRequest> done = r =>
        {
            _active--;
            if (callback != null) callback(r);
        };
        WebRequest request = postData == null && (headers == null || headers.Count == 0)
            ? (WebRequest)new WebRequestUnity(url, null, done)
            : new WebRequestCheetah(url, postData, done);
        if (headers != null)
            foreach (var h in headers) request.Headers[h.Key] = h.Value;
        request.Send();
    }

    // WWW here is a GET: the body and headers of this call are carried only by the native handler.
    public void AsyncWebRequest(string url, byte[] postData, Dictionary<string, string> headers, Action<WWW> callback)
    {
        StartCoroutine(RunWWW(new WWW(url), callback));
    }

    IEnumerator RunWWW(WWW www, Action<WWW> callback)
    {
        yield return www;
        callback(www);
    }
}
