// Physics layer indices used by the cars and the baked ground meshes.
public static class LayerHelper
{
    public static int playerLayer = 8;
    public static int groundLayer = 9;
    public static int groundMeshLayer = 10;
}
