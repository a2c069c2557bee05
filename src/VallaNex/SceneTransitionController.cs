/*
 * Covers scene changes by fading a full-screen CanvasGroup. Awake stores this object as the static
 * Instance, caches its ActionHandler, child Canvas and Camera, keeps the object across scene loads
 * and makes fades use unscaled time. SceneTransitionIn fades the overlay from 0 to 1 in 0.2 s,
 * runs the callback and leaves the overlay showing. SceneTransitionOut fades it back and then
 * turns the overlay, canvas and camera off. Out does anything only while the camera is on, so it
 * is meant to follow In.
 */
namespace VallaNex
{
	using UnityEngine;
	using System;
	using static VallaNex.Easing;
	using UnityEngine.UI;

	public class SceneTransitionController : MonoBehaviour 
	{
        /// <summary>
        /// Set in Awake, so the most recently awoken instance wins.
        /// </summary>
        public static SceneTransitionController Instance;

        public CanvasGroup sceneTransition;

		ActionHandler actionHandler;

        private Canvas canvas;
        private Camera camera;
        /// <summary>
        /// True while the overlay is shown or fading. It becomes false only when a fade-out
        /// finishes.
        /// </summary>
        public bool enabled = false;

        float sceneTransitionLength = 0.2f;

        void Awake()
		{
            Instance = this;

			actionHandler 	= GetComponent<ActionHandler>();
            
            canvas = GetComponentInChildren<Canvas>();
            camera = GetComponent<Camera>();

            DontDestroyOnLoad(this.gameObject);

            actionHandler.UseUnscaledTime = true;
		}

		public void SceneTransitionIn(System.Action callBack)
        {
            // Clearing queued actions first stops an earlier fade from running alongside this one.
            actionHandler.ClearActions();
            enabled = true;
            canvas.enabled = true;
            camera.enabled = true;
            sceneTransition.gameObject.SetActive(true);
            sceneTransition.alpha = 0;

            // The callback is chained after the fade through Func and is skipped when null.
            actionHandler.FadeTo(sceneTransition.gameObject, 1, sceneTransitionLength, EasingType.LINEAR)
                .Func(gameObject, (go) =>
                {
                    if (callBack != null)
                        callBack();
                });
            

        }

        public void SceneTransitionOut(System.Action callBack = null)
        {
            
            // With the camera off, no overlay is up, so the call does nothing and the callback is
            // never invoked.
            if (camera.enabled)
            {
                actionHandler.ClearActions();
                enabled = true;
                canvas.enabled = true;
                camera.enabled = true;
                sceneTransition.gameObject.SetActive(true);
                sceneTransition.alpha = 1f;

                actionHandler.FadeTo(sceneTransition.gameObject, 0, sceneTransitionLength, EasingType.LINEAR)
                    .Func(gameObject, (go) =>
                    {
                        // When the fade ends, the overlay, canvas and camera are switched off
                        // before the callback runs.
                        sceneTransition.gameObject.SetActive(false);
                        enabled = false;
                        canvas.enabled = false;
                        camera.enabled = false;
                        if (callBack != null)
                            callBack();
                    });

                
            }
        
        }
	}
}
