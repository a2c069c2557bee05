/*
 * Builds tweens and one-shot operations on GameObjects as queueable actions through fluent
 * extension methods, and implements the alpha fade action itself. Each method constructs the
 * matching action object, passes it to an AddAction call and returns the new action, so further
 * calls can chain from it. Called on an ActionHandler, the action lands in a fresh single-action
 * queue that the handler ticks alongside every other queue. Called on an existing action, the new
 * action goes through that action's own AddAction instead. ActionFadeTo finds one colour-bearing
 * component on its target once, then writes only that component's alpha as progress advances.
 */
using UnityEngine;
using System;

namespace VallaNex
{
	/// <summary>
	/// The first block extends ActionHandler and the second repeats the same set for Action, with
	/// each same-named pair building the same action from the same arguments. A new action type
	/// needs an entry in both blocks to be reachable from either starting point.
	/// </summary>
	public static class ActionExtensions
	{
		/// <summary>
		/// ActionHandler.AddAction wraps the action in a new queue, so two calls made directly on
		/// the handler run at the same time rather than one after the other. The returned action is
		/// what the Action-based overloads below take as their receiver.
		/// </summary>
		public static Action Delay(this ActionHandler handler, float duration)
		{
			return handler.AddAction(new ActionDelay(duration));
		}

		// Destroy Target
		public static Action Destroy(this ActionHandler handler, GameObject target)
		{
			return handler.AddAction(new ActionDestroy(target));
		}
	
		// Disable Target
		public static Action Disable(this ActionHandler handler, GameObject target)
		{
			return handler.AddAction(new ActionDisable(target));
		}
	
		// Enable Target
		public static Action Enable(this ActionHandler handler, GameObject target)
		{
			return handler.AddAction(new ActionEnable(target));
		}
	
		// Fade Target
		public static Action FadeTo(this ActionHandler handler, GameObject target, float targetAlpha, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			// The start alpha is read from the target during this call, not when the fade
			// activates. Any alpha change made between this call and the fade's first update is
			// replaced by a jump back to that earlier value.
			return handler.AddAction(new ActionFadeTo(target, targetAlpha, duration, easing));
		}
	
		/// <summary>
		/// This overload writes startAlpha to the target immediately, during the call, so the
		/// object shows that alpha even before the fade starts.
		/// </summary>
		public static Action FadeTo(this ActionHandler handler, GameObject target, float startAlpha, float targetAlpha, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionFadeTo(target, startAlpha, targetAlpha, duration, easing));
		}
	
		// Execute Code
		public static Action Func(this ActionHandler handler, GameObject target, Action<GameObject> activationAction, Action<GameObject, float> updateAction = null, float duration = 0, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			// With the defaults only activationAction has any effect, since ActionFunc skips a
			// null updateAction.
			return handler.AddAction(new ActionFunc(target, activationAction, updateAction, duration, easing));
		}
	
		// Move Target
		public static Action MoveBy(this ActionHandler handler, GameObject target, Vector3 targetPosition, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			// The targetPosition argument is used as an offset in world space. ActionMoveBy reads
			// transform.position when it activates and adds the offset then, so (0,2,0) applied to
			// an object at (5,0,0) ends at (5,2,0).
			return handler.AddAction(new ActionMoveBy(target, targetPosition, duration, easing));
		}
	
		/// <summary>
		/// Moves anchoredPosition3D when the target has a RectTransform and localPosition
		/// otherwise, and captures the start position during this call.
		/// </summary>
		public static Action MoveTo(this ActionHandler handler, GameObject target, Vector3 targetPosition, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionMoveTo(target, targetPosition, duration, easing));
		}
	
		/// <summary>
		/// Unlike the form without a start position, this overload places the target at
		/// startPosition immediately, during the call.
		/// </summary>
		public static Action MoveTo(this ActionHandler handler, GameObject target, Vector3 startPosition, Vector3 targetPosition, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionMoveTo(target, startPosition, targetPosition, duration, easing));
		}

		// Size Target
		public static Action SizeTo(this ActionHandler handler, GameObject target, Vector2 targetSize, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			// Sizing only has an effect on targets with a RectTransform. The start size is
			// rect.size, captured during this call, and width and height are set separately with
			// SetSizeWithCurrentAnchors on each update.
			return handler.AddAction(new ActionSizeTo(target, targetSize, duration, easing));
		}

		// Jump Target
		public static Action JumpTo(this ActionHandler handler, GameObject target, Vector3 targetPosition, float height, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			// The jump adds the arc 4·height·t·(1−t) to a straight-line move; it peaks at t = 0.5
			// with exactly height and returns to 0 at t = 1. For example, height 2 lifts the
			// object 2 units above the straight path halfway through. The start position is
			// captured during this call.
			return handler.AddAction(new ActionJumpTo(target, targetPosition, height, duration, easing));
		}
	
		public static Action JumpTo(this ActionHandler handler, GameObject target, Vector3 startPosition, Vector3 targetPosition, float height, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			// This overload does not move the target to startPosition during the call; the first
			// update places it on the arc.
			return handler.AddAction(new ActionJumpTo(target, startPosition, targetPosition, height, duration, easing));
		}
	
		// Rotate Target
		public static Action RotateBy(this ActionHandler handler, GameObject target, Vector3 rot, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			// The end rotation is computed when the action activates, by adding rot to the current
			// world Euler angles and converting back to a quaternion.
			return handler.AddAction(new ActionRotateBy(target, rot, duration, easing));
		}
	
		public static Action RotateTo(this ActionHandler handler, GameObject target, Quaternion targetRot, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			// The start rotation is captured on activation, and world rotation is interpolated
			// with Quaternion.Slerp.
			return handler.AddAction(new ActionRotateTo(target, targetRot, duration, easing));
		}

		// Scale Target
		public static Action ScaleTo(this ActionHandler handler, GameObject target, Vector3 targetScale, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			// localScale is captured as the start during this call.
			return handler.AddAction(new ActionScaleTo(target, targetScale, duration, easing));
		}
	
		/// <summary>
		/// Unlike MoveTo's start overload, this one leaves the object's scale untouched until the
		/// first update sets it to startScale.
		/// </summary>
		public static Action ScaleTo(this ActionHandler handler, GameObject target, Vector3 startScale, Vector3 targetScale, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionScaleTo(target, startScale, targetScale, duration, easing));
		}
	
		public static Action ScaleBy(this ActionHandler handler, GameObject target, Vector3 deltaScale, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			// The delta is added to the localScale read at activation, so (1,1,1) applied to a
			// scale of (2,2,2) ends at (3,3,3), not a doubling.
			return handler.AddAction(new ActionScaleBy(target, deltaScale, duration, easing));
		}

        // Number Roll
        public static Action RollNumber(this ActionHandler handler, GameObject target, int startNumber, int targetNumber, string suffix, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            // Writes the number plus suffix into a TextMeshProUGUI on target. A target without
            // that component shows nothing.
            return handler.AddAction(new ActionRollNumber(target, startNumber, targetNumber, suffix, duration, easing));
        }

        public static Action RollNumber(this ActionHandler handler, int startNumber, int targetNumber, Action<int> updateCallback, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            // Hands each rolled value to updateCallback instead of writing text; no GameObject is
            // involved.
            return handler.AddAction(new ActionRollNumber(startNumber, targetNumber, updateCallback, duration, easing));
        }

		/// <summary>
		/// Same construction as the handler block, but the new action is passed to the receiving
		/// action's AddAction, and that call's return value comes back.
		/// </summary>
		public static Action Delay(this Action handler, float duration)
		{
			return handler.AddAction(new ActionDelay(duration));
		}
	
		// Destroy Target
		public static Action Destroy(this Action handler, GameObject target)
		{
			return handler.AddAction(new ActionDestroy(target));
		}

		// Disable Target
		public static Action Disable(this Action handler, GameObject target)
		{
			return handler.AddAction(new ActionDisable(target));
		}
	
		// Enable Target
		public static Action Enable(this Action handler, GameObject target)
		{
			return handler.AddAction(new ActionEnable(target));
		}
	
		// Fade Target
		public static Action FadeTo(this Action handler, GameObject target, float targetAlpha, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionFadeTo(target, targetAlpha, duration, easing));
		}
	
		public static Action FadeTo(this Action handler, GameObject target, float startAlpha, float targetAlpha, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionFadeTo(target, startAlpha, targetAlpha, duration, easing));
		}
	
		// Execute Code
		public static Action Func(this Action handler, GameObject target, Action<GameObject> activationAction, Action<GameObject, float> updateAction = null, float duration = 0, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionFunc(target, activationAction, updateAction, duration, easing));
		}
	
		// Move Target
		public static Action MoveBy(this Action handler, GameObject target, Vector3 targetPosition, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionMoveBy(target, targetPosition, duration, easing));
		}
	
		public static Action MoveTo(this Action handler, GameObject target, Vector3 targetPosition, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionMoveTo(target, targetPosition, duration, easing));
		}
	
		public static Action MoveTo(this Action handler, GameObject target, Vector3 startPosition, Vector3 targetPosition, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionMoveTo(target, startPosition, targetPosition, duration, easing));
		}

		// Size Target
		public static Action SizeTo(this Action handler, GameObject target, Vector2 targetSize, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionSizeTo(target, targetSize, duration, easing));
		}

		// Jump Target
		public static Action JumpTo(this Action handler, GameObject target, Vector3 targetPosition, float height, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionJumpTo(target, targetPosition, height, duration, easing));
		}
	
		public static Action JumpTo(this Action handler, GameObject target, Vector3 startPosition, Vector3 targetPosition, float height, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionJumpTo(target, startPosition, targetPosition, height, duration, easing));
		}
	
		// Rotate Target
		public static Action RotateBy(this Action handler, GameObject target, Vector3 rot, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionRotateBy(target, rot, duration, easing));
		}
	
		public static Action RotateTo(this Action handler, GameObject target, Quaternion targetRot, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionRotateTo(target, targetRot, duration, easing));
		}

		// Scale Target
		public static Action ScaleTo(this Action handler, GameObject target, Vector3 targetScale, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionScaleTo(target, targetScale, duration, easing));
		}
	
		public static Action ScaleTo(this Action handler, GameObject target, Vector3 startScale, Vector3 targetScale, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionScaleTo(target, startScale, targetScale, duration, easing));
		}
	
		public static Action ScaleBy(this Action handler, GameObject target, Vector3 deltaScale, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			return handler.AddAction(new ActionScaleBy(target, deltaScale, duration, easing));
		}

        // Number Roll
        public static Action RollNumber(this Action handler, GameObject target, int startNumber, int targetNumber, string suffix, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            return handler.AddAction(new ActionRollNumber(target, startNumber, targetNumber, suffix, duration, easing));
        }

        public static Action RollNumber(this Action handler, int startNumber, int targetNumber, Action<int> updateCallback, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            return handler.AddAction(new ActionRollNumber(startNumber, targetNumber, updateCallback, duration, easing));
        }
    }

	/// <summary>
	/// Fades whichever one of five component kinds the target carries, picked in a fixed priority
	/// order and cached.
	/// </summary>
	public class ActionFadeTo : Action
	{
		float targetAlpha;
        float startAlpha;
        /// <summary>
        /// At most one of these five references is non-null after GetFadeObject, because each
        /// lookup runs only when every earlier one found nothing.
        /// </summary>
        MeshRenderer mesh;
		SpriteRenderer sprite;
		TMPro.TextMeshProUGUI text;
		UnityEngine.UI.Graphic uiGraphic;
		CanvasGroup canvasGroup;
        /// <summary>
        /// Set once the component search has run. Later calls reuse the result even if components
        /// are added afterwards, and a target with none of the five stays without a fade component.
        /// </summary>
        bool inited = false;
		
		public ActionFadeTo(GameObject target, float targetAlpha, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			this.m_target = target;
			this.targetAlpha = targetAlpha;
			this.m_duration = duration;
			this.m_easingType = easing;
			// GetAlpha also performs the one-time component search, so it happens here, before
			// activation.
			startAlpha = GetAlpha();
		}
	
		public ActionFadeTo(GameObject target, float fromAlpha, float targetAlpha, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			this.m_target = target;
			this.targetAlpha = targetAlpha;
			this.m_duration = duration;
			this.m_easingType = easing;
			startAlpha = fromAlpha;
			SetAlpha(startAlpha);
		}
	
		/// <summary>
		/// Writes alpha into the cached component only and keeps its RGB; if no component was
		/// found, this does nothing.
		/// </summary>
		void SetAlpha(float a)
		{
            GetFadeObject();
            if (canvasGroup != null)
			{
				canvasGroup.alpha = a;
			}
			else if (text != null)
			{
                Color c = text.color;
				c.a = a;
                text.color = c;
			}
			else if (mesh != null)
			{
                // Renderer.material gives this renderer its own material instance, so the fade
                // changes this object only.
                Color c = mesh.material.color;
                c.a = a;
                mesh.material.color = c;
			}
			else if (sprite != null)
			{
                Color c = sprite.color;
                c.a = a;
                sprite.color = c;
			}			
			else if (uiGraphic != null)
			{
                Color c = uiGraphic.color;
				c.a = a;
				uiGraphic.color = c;
			}
		}
		
		public override void UpdateAction(float t)
		{
			// Mathf.Lerp clamps t to 0..1. For example, start 0.2, target 1 and t 0.25 give 0.2 +
			// 0.8 × 0.25 = 0.4.
			float a = Mathf.Lerp(startAlpha, targetAlpha, t);
			SetAlpha(a);
		}

        /// <summary>
        /// Both constructors already ran the component search, so this call finds inited set and
        /// returns at once.
        /// </summary>
        public override void Activate()
		{
			GetFadeObject();
        }

        /// <summary>
        /// Returns 0 when the target has none of the five components, so such a fade starts from 0
        /// and writes nothing.
        /// </summary>
        float GetAlpha()
		{
			GetFadeObject();
            if (canvasGroup != null)
                return canvasGroup.alpha;
            if (text != null)
                return text.color.a;
            if (mesh != null)
                return mesh.material.color.a;
            if (sprite != null)
                return sprite.color.a;
            if (uiGraphic != null)
                return uiGraphic.color.a;
			return 0;
        }

		/// <summary>
		/// Search order is CanvasGroup, TextMeshProUGUI, MeshRenderer, SpriteRenderer, then any UI
		/// Graphic. A GameObject with both a CanvasGroup and an Image is faded through the
		/// CanvasGroup. m_target must be set before this runs.
		/// </summary>
		public void GetFadeObject()
		{
			if (!inited)
			{
				canvasGroup = m_target.GetComponent<CanvasGroup>();
				if (canvasGroup == null)
				{
					text = m_target.GetComponent<TMPro.TextMeshProUGUI>();
					if (text == null)
					{
						mesh = m_target.GetComponent<MeshRenderer>();
						if (mesh == null)
						{
							sprite = m_target.GetComponent<SpriteRenderer>();
							if (sprite == null)
							{
								// Graphic is the UI base class, so an Image or other Graphic not
								// matched above is faded here.
								uiGraphic = m_target.GetComponent<UnityEngine.UI.Graphic>();
							}
						}
					}
				}
				inited = true;
			}
		}
	}
}
