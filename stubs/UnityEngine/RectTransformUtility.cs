// Stand-in for UnityEngine.RectTransformUtility: screen-space helpers for UI rectangles.
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = Quaternion.Inverse(cam.transform.rotation) * (worldPoint - cam.transform.position);
            float w = cam.targetTexture != null ? cam.targetTexture.width : Screen.width;
            float h = cam.targetTexture != null ? cam.targetTexture.height : Screen.height;
            float nx, ny;
            if (cam.orthographic) { nx = p.x / (cam.orthographicSize * cam.aspect); ny = p.y / cam.orthographicSize; }
            else
            {
                float f = 1f / (float)System.Math.Tan(cam.fieldOfView * Mathf.Deg2Rad * 0.5f), z = p.z == 0f ? 1E-05f : p.z;
                nx = p.x * f / cam.aspect / z; ny = p.y * f / z;
            }
            Rect r = cam.rect;
            return new Vector2((r.x + r.width * (nx * 0.5f + 0.5f)) * w, (r.y + r.height * (ny * 0.5f + 0.5f)) * h);
        }
    }
}
