/*
 * Captures a 1280x720 PNG of what the on-screen cameras show, triggered by the space key or a new
 * touch. StartScreenshot pauses time and creates a render texture. Update waits until the texture
 * reports created, then TakeActualScreenshot renders each enabled, active, screen-targeting camera
 * in depth order into it. It then reads the pixels back, writes the file to the persistent data
 * folder and sets the time scale back to 1. The state field blocks a new request until the current
 * capture finishes.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class ScreenshotHelper : MonoBehaviour {
	private RenderTexture m_renderTexture ;
	public enum ScreenShotState
	{
		NONE,
		CREATE_TEXTURE,
		TEXTURE_READY
	}
	private ScreenShotState screenShotState = ScreenShotState.NONE;
	private int width = 1280;
	private int height = 720;

	// Use this for initialization
	void Start () {

	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			StartScreenshot();
		}

		if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began)
		{
			StartScreenshot();
		}

		// Both checks run in the same pass. Once IsCreated is true, the state moves to
		// TEXTURE_READY, captures and returns to NONE within one frame.
		if(m_renderTexture != null)
		{
			if(screenShotState == ScreenShotState.CREATE_TEXTURE && m_renderTexture.IsCreated())
			{
				Debug.Log("render texture created") ;

				screenShotState = ScreenShotState.TEXTURE_READY ;
			}

			if(screenShotState == ScreenShotState.TEXTURE_READY)
			{
				TakeActualScreenshot() ;

				screenShotState = ScreenShotState.NONE ;
			}
		}
	}



	/// <summary>
	/// Find all cameras in scene
	/// </summary>
	/// <returns></returns>
	private List<Camera> FindCameras() {
		Camera[] allCameras = FindObjectsOfType<Camera>();
		List<Camera> cams = new List<Camera>();
		// get cameras that would render to screen
		for (int i = 0; i < allCameras.Length; i++) {

			// Cameras with a targetTexture already draw elsewhere and would not appear on screen,
			// so they are left out.
			if (allCameras[i].enabled == true
				&& allCameras[i].gameObject.activeInHierarchy == true
				&& allCameras[i].targetTexture == null
				) {
				
				cams.Add(allCameras[i]);
			}
		}
		cams.Sort(CameraCompare);
		return cams;
	}

	/// <summary>
	/// Lower depth sorts first, so cameras render in screen order and later ones draw over earlier
	/// ones.
	/// </summary>
	public int CameraCompare(Camera a, Camera b){
		if(a.depth < b.depth)
			return -1;
		else if(b.depth < a.depth)
			return 1;
		return 0;
	}




	public void StartScreenshot()
	{
		if(screenShotState == ScreenShotState.NONE)
		{
			Debug.Log("start screenshot") ;
			// 1. Generate  Texture

			if(m_renderTexture != null)
			{
				Debug.Log("destroy old render texture") ;
				m_renderTexture.Release() ;
				DestroyImmediate(m_renderTexture) ;
				m_renderTexture = null ;
			}

			// Uses a 24-bit depth buffer so each camera's depth testing works during capture.
			m_renderTexture = new RenderTexture(width, height, 24) ;
			screenShotState = ScreenShotState.CREATE_TEXTURE ;


			// Time scale stays at 0 until TakeActualScreenshot sets it to 1.
			Time.timeScale = 0 ;
			m_renderTexture.Create() ;
		}
		else
		{
			Debug.Log("screenshot status not ready!") ;
		}
	}

	private void TakeActualScreenshot()
	{
		Debug.Log ("start actual screenshot");

		var cams = FindCameras();

		for(int i = 0;i < cams.Count;i++){
			// Each camera points at the texture only for its own Render, then is reset to null so
			// it keeps drawing to the screen.
			cams[i].targetTexture = m_renderTexture ;
			cams[i].Render() ;
			cams[i].targetTexture = null ;
			Debug.Log("render camera: " + cams[i].name) ;
		}

		// ReadPixels reads from the active render texture, so it is set before reading and cleared
		// after.
		RenderTexture.active = m_renderTexture ;

		Texture2D ss = new Texture2D(width,height,TextureFormat.ARGB32,false) ;
		ss.ReadPixels(new Rect(0,0,width,height),0,0) ;
		ss.Apply() ;

		RenderTexture.active = null ;

		byte[] bytes = ss.EncodeToPNG() ;
		Destroy(ss) ;

		// Every capture writes the same file name, replacing the previous one.
		string path = Application.persistentDataPath +"/testScreenshot.png";
		System.IO.File.WriteAllBytes(path, bytes);

		Debug.Log ("screenshot saved: " + path);


		Time.timeScale = 1 ;
	}
}
