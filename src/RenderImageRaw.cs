// Renders its camera into a texture for a UI preview, every frame or, after SetStaticRender, once per request.
using UnityEngine;

public class RenderImageRaw : MonoBehaviour
{
    public Camera renderCamera;
    public int width = 512;
    public int height = 512;
    public RenderTexture texture;

    private bool staticRender;
    private bool renderRequested;

    /// <summary>
    /// For previews that do not move: the next LateUpdate renders one frame, after the caller has
    /// placed the model, and later frames reuse it.
    /// </summary>
    public void SetStaticRender()
    {
        staticRender = true;
        renderRequested = true;
    }

    void LateUpdate()
    {
        if (staticRender && !renderRequested)
        {
            return;
        }
        renderRequested = false;
        if (texture == null || !texture.IsCreated())
        {
            texture = new RenderTexture(width, height, 24);
            texture.Create();
        }
        // The camera only draws through the explicit Render call.
        renderCamera.enabled = false;
        renderCamera.targetTexture = texture;
        renderCamera.Render();
    }

    void OnDestroy()
    {
        if (texture != null)
        {
            texture.Release();
        }
    }
}
