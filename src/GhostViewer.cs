// Reads a stored ghost run (a JSON highscore record) from a text asset.
using SimpleJson;
using UnityEngine;

public class GhostViewer
{
    public static Highscore GetGhostFromText(TextAsset text)
    {
        Highscore h = new Highscore();
        h.json = text == null ? new JsonObject() : (text.text.ToJson() ?? new JsonObject());
        h.time = h.json.GetFloat("highscore");
        h.track = h.json.GetString("track", string.Empty);
        return h;
    }
}
