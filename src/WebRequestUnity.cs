/*
 * Adapts a finished WWW download to the WebRequest base class. Request hands the URL, post data
 * and headers to HttpHelper, keeps the WWW it returns, then calls the callback; the getters all
 * read that stored object, so they are only valid after the callback has run. The HTTP status
 * comes from the "status" response header.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 请求适配器
/// 用于兼容WWW
/// </summary>
public class WebRequestUnity : WebRequest
{
    WWW www;
    public WebRequestUnity(string url, byte[] postData, System.Action<WebRequest> callback)
        : base(url, postData, callback)
    {
    }


    /// <summary>
    /// For "HTTP/1.1 404 Not Found" the split gives four parts and components[1] "404" yields 404;
    /// fewer than three parts logs and returns 200, and a non-numeric code returns 0 because
    /// TryParse clears res.
    /// </summary>
    public static int ParseResponseCode(string statusLine)
    {
        int res = 200;
        string[] components = statusLine.Split(' ');
        if (components.Length < 3)
        {
            Debug.LogError("invalid response status: " + statusLine);
        }
        else if (!int.TryParse(components[1], out res))
        {
            Debug.LogError("invalid response code: " + components[1]);
        }

        return res;
    }


    protected override string GetErrorMessage()
    {
        return www.error;
    }

    protected override int GetHttpStatus()
    {
        int res = 200;
        // Missing headers or a missing status header both give -1 rather than a parse result.
        if (ResponseHeaders == null)
        {
            Debug.LogError("no response headers.");
            res = -1;
        }
        else if (!ResponseHeaders.ContainsKey("status"))
        {
            res = -1;
        }
        else
        {
            res = ParseResponseCode(ResponseHeaders["status"]);
        }


        return res;

    }

    protected override byte[] GetResponseBytes()
    {
        return www.bytes;
    }

    protected override Dictionary<string, string> GetResponseHeaders()
    {
        return www.responseHeaders;
    }

    protected override bool GetSuccess()
    {
        // Success means only that WWW reported no error text; an HTTP error status may still count
        // as success here.
        if (string.IsNullOrEmpty(www.error))
            return true;
        else return false;
    }


    protected override void Request(System.Action callback)
    {
        HttpHelper.Instance.AsyncWebRequest(Url, PostData, Headers, (www) =>
        {
            this.www = www;
            callback();
        }
      );
    }
}
