// One skin placed in the skin atlas: its rectangle in the atlas and the skin object rendered there.
using UnityEngine;

public class AtlasSkin
{
    public Vector2 pos;
    public Vector2 size;
    public GameObject skinInstance;
}
