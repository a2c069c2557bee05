/*
 * Carries custom social messages whose handler is chosen by class name. Send frames a message as
 * target user id, code, ASCII name length, the sender subclass's full name, then the payload, and
 * sends it on Custom_C. Incoming Custom_S messages are read in the same layout: the name is
 * resolved to a type, an instance is created, and Parse gets the offset where the payload begins.
 * OnInit must be called once so the listener is registered.
 */
using System;
using System.Collections.Generic;
using CyvaVik;

public abstract class SocialCustom
{
    public abstract void Parse(byte[] bytes, int idx);

    private static Type BaseType = typeof(SocialCustom);
    private static SocialClient.EventHandler biz;


    private static SocialCustom CreateInstance(string className)
    {
        SocialCustom custom = null;
        Type type = Type.GetType(className);
        if (type != null && type.IsSubclassOf(BaseType))
            custom = Activator.CreateInstance(type) as SocialCustom;
        return custom == null ? null : custom;
    }
    public static void OnInit()
    {
        SocialClient.Instance.AddListener(SocialConfig.Custom_S,
              SocialCustom.CustomMsg);
    }

    private static void CustomMsg(byte[] bytes)
    {
        SocialConfig.Log("收到 cmd 0x100003 自定义消息");
        int idx = 0;
        int tagUserId = BytesUtil.Read<int>(bytes, ref idx);
        int type = BytesUtil.Read<int>(bytes, ref idx);
        int nameLen = BytesUtil.Read<int>(bytes, ref idx);
        // Name length is written by Send as a 4-byte int, so "SocialRoom" arrives as length 10
        // followed by 10 ASCII bytes.
        string clsName = System.Text.Encoding.ASCII.GetString(BytesUtil.ToBytes(bytes, idx, nameLen));
        // After this idx points at the payload, which is what Parse receives.
        idx += nameLen;
        SocialCustom parser = CreateInstance(clsName);
        if (parser != null)
        {
            parser.Parse(bytes, idx);
        }
        else
        {
            SocialConfig.Log("不能识别的类:{0}", clsName);
        }

    }

    private string GetClassName
    {
        get {
            // FullName has no assembly part, so the receiver's Type.GetType finds it only in the
            // calling assembly or mscorlib.
            return this.GetType().FullName;
        }
    }


    public bool Send(int tagUserId, byte[] data, int code=1)
    {
        List<byte> send = new List<byte>();
        // BitConverter uses the machine's byte order, matching the BytesUtil reads only if both
        // ends share it.
        send.AddRange(BitConverter.GetBytes(tagUserId));
        send.AddRange(BitConverter.GetBytes(code));
        byte[] className = System.Text.Encoding.ASCII.GetBytes(GetClassName);
        send.AddRange(BitConverter.GetBytes(className.Length));        
        send.AddRange(className);
        send.AddRange(data);
        return SocialClient.Instance.Send(SocialConfig.Custom_C, send.ToArray());
    }
}
