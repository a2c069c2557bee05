/*
 * Sends a WebRequest through NetHandler's HTTP task channel and exposes the reply to the base
 * class. Request posts a GET when PostData is null and a POST otherwise; HandleResponse copies the
 * reply into the response field and then runs the stored callback, so the overridden getters only
 * have data after that callback.
 */
using System.Collections.Generic;
using UnityEngine;
using EHttpType = U2.EHttpType;
using HttpResponse = U2.HttpResponse;

public class WebRequestCheetah : WebRequest
{
	/// <summary>
	/// Shared by all instances, so NetHandler.StartHttp runs only on the first request of any
	/// instance.
	/// </summary>
	private static bool started = false;
	private HttpResponse response; // The HTTP response after the request has finished.
	private System.Action requestCallback;

	public WebRequestCheetah(string url, byte[] postData, System.Action<WebRequest> callback)
		: base(url, postData, callback)
	{

	}
		
	protected override string GetErrorMessage()
	{
		return response.szErrorStr;
	}

	protected override int GetHttpStatus()
	{
		return (int)response.lResultCode;
	}

	protected override byte[] GetResponseBytes()
	{
		return response.aContent;
	}

	protected override Dictionary<string, string> GetResponseHeaders()
	{
		// No response headers are exposed; this always returns an empty dictionary.
		return new Dictionary<string, string>();
	}

	protected override bool GetSuccess()
	{
		return response.bSuc;
	}

	protected override void Request(System.Action callback)
	{
		if (!started)
		{
			NetHandler.Instance.StartHttp();
			started = true;
		}

		requestCallback = callback;

		EHttpType eType = this.PostData == null ? EHttpType.PostDate_GET : EHttpType.PostDate_POST;

		// Clearing first keeps headers from an earlier request off this one.
		NetHandler.Instance.ClearHttpHeader("Http_Skidstorm", eType);
		foreach (var h in Headers)
		{
			NetHandler.Instance.AddHttpHeader("Http_Skidstorm", eType, h.Key, h.Value);
		}
		if (this.PostData == null)
		{
			NetHandler.Instance.postImmediateHttpTask("Http_Skidstorm", eType, Url, string.Empty, HandleResponse);
		} 
		else
		{
			NetHandler.Instance.postImmediateHttpTask("Http_Skidstorm", eType, Url,this.PostData,this.PostData.Length, HandleResponse);
		}
	}

	private void HandleResponse(HttpResponse resp)
	{
		HttpResponse newResp=new HttpResponse();
		// The copy is sized by nContentLen and filled up to the shorter length; for example,
		// nContentLen 10 with a 6-byte array leaves the last 4 bytes zero.
		newResp.aContent=new byte[resp.nContentLen];
		if (resp.aContent != null) {
			int len = Mathf.Min (resp.nContentLen, resp.aContent.Length);
			for (int i = 0; i < len; i++) {
				newResp.aContent [i] = resp.aContent [i];
			}
		}
		newResp.bSuc=resp.bSuc;
		newResp.lResultCode=resp.lResultCode;
		newResp.nContentLen=resp.nContentLen;
		newResp.szErrorStr=resp.szErrorStr;
		newResp.szReqTaskGuid=resp.szReqTaskGuid;

		response = newResp;

		if (requestCallback != null)
		{
			Debug.Log("raldetia code = "+response.lResultCode+"content ="+System.Text.Encoding.Default.GetString(response.aContent));
			requestCallback();
		}
	}
}
