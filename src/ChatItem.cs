// One pooled chat line: sender, message, their colours and the label showing them; also hex colour helpers.
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ChatItem
{
    public string Sender;
    public string Message;
    public Color senderColor;
    public Color messageColor;
    public Text text;
    public bool used;

    /// <summary>
    /// "RRGGBB" without the leading '#', as the chat rich text and the clan colours store it.
    /// </summary>
    public static string ColorToHex(Color color)
    {
        return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
    }

    public static Color HexToColor(string hex)
    {
        return HexToColor(hex, Color.white);
    }

    /// <summary>
    /// Reads "RRGGBB" or "RRGGBBAA", with or without '#'; anything else gives the fallback.
    /// </summary>
    public static Color HexToColor(string hex, Color fallback)
    {
        if (string.IsNullOrEmpty(hex))
        {
            return fallback;
        }
        hex = hex.TrimStart('#');
        uint value;
        if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
        {
            return fallback;
        }
        if (hex.Length == 6)
        {
            value = (value << 8) | 0xFF;
        }
        return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
    }

    private static int ToByte(float channel)
    {
        return Mathf.Clamp(Mathf.RoundToInt(channel * 255f), 0, 255);
    }
}
