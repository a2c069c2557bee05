// Reads a stored ghost run (a JSON highscore record) from a text asset.
using SimpleJson;
using UnityEngine;

public class GhostViewer
{
    public static Highscore GetGhostFromText(TextAsset text)
    {
        Highscore ghost = new Highscore(text == null ? new JsonObject() : (text.text.ToJson() ?? new JsonObject()));
        ghost.time = ghost.score;
        return ghost;
    }
}
