/*
 * Frames and dispatches custom social messages. SendMsg writes a header and sends it on Custom_C.
 * The header holds the target user id, a code, the sender type's full name, the platform as a
 * short, and the app and multiplayer version strings, each string with a length prefix. The
 * payload follows the header. CustomMsgParse, registered for Custom_S by OnInit, reads the same
 * header in order. It creates the named type by reflection, lets it filter by version and passes
 * the payload offset to Parse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CyvaVik;
using SimpleJson;
using UnityEngine;

public static class SocialCusMsg
{
	private static SocialClient.EventHandler customMsgHandler;

	private static string ISocialMsgName = typeof(ISocialMsg).FullName;

	/// <summary>
	/// Returns null when the name is not a concrete class in this assembly implementing ISocialMsg;
	/// Activator needs a parameterless constructor.
	/// </summary>
	private static ISocialMsg CreateMsg(string className)
	{
		ISocialMsg socialMsg = null;
		Type type = typeof(SocialCusMsg).Assembly.GetType(className, false);
		if (type != null && type.IsClass && !type.IsAbstract && type.GetInterface(ISocialMsgName) != null)
		{
			socialMsg = (Activator.CreateInstance(type) as ISocialMsg);
		}
		return socialMsg;
	}

	private static void CustomMsgParse(byte[] bytes)
	{
		SocialConfig.Log("收到 cmd 0x100003 自定义消息");
		int idx = 0;
		int tagUserId = BytesUtil.Read<int>(bytes, ref idx);
		int code = BytesUtil.Read<int>(bytes, ref idx);
		int count = BytesUtil.Read<int>(bytes, ref idx);
		string text = BytesUtil.ReadString(BytesUtil.EncodeType.UTF8, bytes, ref idx, count);
		// The class name sent by SendMsg decides the handler, so sender and receiver must use the
		// same type.
		ISocialMsg socialMsg = CreateMsg(text);
		if (socialMsg == null)
		{
			SocialConfig.Log("不能识别的类:{0}", text);
			return;
		}
		// Version fields are read only after the class is recognised; on failure the rest of the
		// buffer is ignored.
		short platform = BytesUtil.Read<short>(bytes, ref idx);
		int count2 = BytesUtil.Read<int>(bytes, ref idx);
		string appVer = BytesUtil.ReadString(BytesUtil.EncodeType.UTF8, bytes, ref idx, count2);
		int count3 = BytesUtil.Read<int>(bytes, ref idx);
		string multiVer = BytesUtil.ReadString(BytesUtil.EncodeType.UTF8, bytes, ref idx, count3);
		if (socialMsg.IsFilter(platform, appVer, multiVer))
		{
			SocialConfig.LogRed("收到的自定义消息：{0}, 被版本控制过滤掉", text);
		}
		else
		{
			socialMsg.Parse(bytes, idx);
		}
	}

	public static void OnInit()
	{
		SingletonMono<SocialClient>.Instance.AddListener(SocialConfig.Custom_S, CustomMsgParse);
	}

	public static bool SendMsg<T>(this T obj, int tagUserId, byte[] data, int code = 1) where T : ISocialMsg
	{
		List<byte> list = new List<byte>();
		// BitConverter writes in the machine's byte order, which the reading side must match.
		list.AddRange(BitConverter.GetBytes(tagUserId));
		list.AddRange(BitConverter.GetBytes(code));
		byte[] bytes = Encoding.UTF8.GetBytes(typeof(T).FullName);
		list.AddRange(BitConverter.GetBytes(bytes.Length));
		list.AddRange(bytes);
		list.AddRange(BitConverter.GetBytes((short)Application.platform));
		byte[] bytes2 = Encoding.UTF8.GetBytes(Application.version);
		list.AddRange(BitConverter.GetBytes(bytes2.Length));
		list.AddRange(bytes2);
		byte[] bytes3 = Encoding.UTF8.GetBytes(Backend.Instance.MultiplayerVersion);
		list.AddRange(BitConverter.GetBytes(bytes3.Length));
		list.AddRange(bytes3);
		list.AddRange(data);
		return SingletonMono<SocialClient>.Instance.Send(SocialConfig.Custom_C, list.ToArray(), false);
	}
}
