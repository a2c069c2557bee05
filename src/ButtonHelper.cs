// Animates a button between visual states (scale and a tint over all its graphics), e.g. normal and inactive.
using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonHelper : MonoBehaviour
{
    [Serializable]
    public class State
    {
        public float scale = 1f;
        public Color tint = Color.white;
    }

    public State normalState = new State();
    public State inactiveState = new State { tint = new Color(0.5f, 0.5f, 0.5f, 1f) };
    // Progress per second of a state change.
    public float speed = 8f;

    private Graphic[] graphics = new Graphic[0];
    private Color[] baseColors = new Color[0];
    private Color[] appliedColors = new Color[0];
    private State target;
    private float fromScale = 1f;
    private Color fromTint = Color.white;
    private float progress = 1f;
    private float scale = 1f;
    private Color tint = Color.white;

    void Awake()
    {
        target = normalState;
        CollectColors();
    }

    void Update()
    {
        if (progress < 1f)
        {
            Animate(Time.unscaledDeltaTime * speed);
        }
    }

    /// <summary>
    /// Starts a change from what is shown now towards state; progress 0 animates the whole way,
    /// 1 jumps there.
    /// </summary>
    public void SetTargetState(State state, float startProgress)
    {
        fromScale = scale;
        fromTint = tint;
        target = state;
        progress = Mathf.Clamp01(startProgress);
        Apply();
    }

    public void Animate(float amount)
    {
        progress = Mathf.Clamp01(progress + amount);
        Apply();
    }

    /// <summary>
    /// Takes colours set on the graphics since the last update as their new untinted colours and
    /// follows the button's interactable flag.
    /// </summary>
    public void UpdateColors()
    {
        // A helper on an inactive button has not woken yet: it starts from the normal state.
        if (target == null) target = normalState;
        CollectColors();
        Selectable selectable = GetComponent<Selectable>();
        if (selectable != null)
        {
            State wanted = selectable.interactable ? (target == inactiveState ? normalState : target) : inactiveState;
            if (wanted != target)
            {
                SetTargetState(wanted, 1f);
                return;
            }
        }
        Apply();
    }

    private void CollectColors()
    {
        Graphic[] found = GetComponentsInChildren<Graphic>();
        Color[] bases = new Color[found.Length];
        for (int i = 0; i < found.Length; i++)
        {
            bases[i] = found[i].color;
            int old = Array.IndexOf(graphics, found[i]);
            // A graphic still showing what this helper applied keeps its stored untinted colour.
            if (old >= 0 && found[i].color == appliedColors[old])
            {
                bases[i] = baseColors[old];
            }
        }
        graphics = found;
        baseColors = bases;
        appliedColors = (Color[])bases.Clone();
    }

    private void Apply()
    {
        scale = Mathf.Lerp(fromScale, target.scale, progress);
        tint = Color.Lerp(fromTint, target.tint, progress);
        transform.localScale = Vector3.one * scale;
        for (int i = 0; i < graphics.Length; i++)
        {
            appliedColors[i] = baseColors[i] * tint;
            graphics[i].color = appliedColors[i];
        }
    }
}
