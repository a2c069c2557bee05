// GENERATED SKELETON (game chat UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ChatItem : UnityEngine.MonoBehaviour
{
    public ChatItem() { }
    public static dynamic ColorToHex(UnityEngine.Color a0) { return default; }
    public static UnityEngine.Color HexToColor(string a0) { return default; }
    public static UnityEngine.Color HexToColor(string a0, UnityEngine.Color a1) { return default; }
    public string Message;
    public UnityEngine.Color messageColor;
    public string Sender;
    public UnityEngine.Color senderColor;
    public UnityEngine.UI.Text text;
    public bool used;
}
