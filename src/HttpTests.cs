/*
 * When Awake runs, this component requests the same URL through two request helpers. Each request
 * gets a callback that logs the elapsed time and the response's byte length as an error. Two
 * handlers decode a response body as UTF-8 and log the text.
 */
using System;
using System.Text;
using UnityEngine;

public class HttpTests : MonoBehaviour
{
    static Action<WebRequest> ais;

    static Action<WebRequest> ait;

    void Awake()
    {
        // Time.realtimeSinceStartup is unscaled, so the logged timestamps show the order in which
        // the two responses arrive.
        GetVeltenor("http://api.game.example/load/shared", delegate (WebRequest resp)
        {
            Debug.LogError(Time.realtimeSinceStartup + " vendor status resp: " + resp.ResponseBytes.Length);
        }
        );
        GetUnity("http://api.game.example/load/shared", delegate (WebRequest resp2)
        {
            Debug.LogError(Time.realtimeSinceStartup + " unity status resp: " + resp2.ResponseBytes.Length);
        }
        );
    }

    void GetVeltenor(string url, Action<WebRequest> callback)
    {
    }

    void GetUnity(string url, Action<WebRequest> callback)
    {
    }

    void HandleNews(U2.HttpResponse resp)
    {
        // Invalid UTF-8 bytes become replacement characters instead of throwing.
        string text = Encoding.UTF8.GetString(resp.aContent);
        Debug.LogError("vendor news resp: " + text);
    }

    void HandleStatus(U2.HttpResponse resp)
    {
        string text = Encoding.UTF8.GetString(resp.aContent);
        Debug.LogError("vendor status resp: " + text);
    }
}
