/*
 * Plays an intro camera fly-through made of runs. In each run the camera travels along one spline
 * while facing points on another, for a set number of seconds. LateUpdate waits two frames, snaps
 * to the first run's start, then samples both splines by elapsed time and steps through the runs
 * in order. When the runs are used up, or on a mouse click, End restores the field of view and
 * raises OnIntroComplete.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CameraPathController : MonoBehaviour {

    [Serializable]
    public class CameraPathDef {
        public Spline moveSpline;
        public Spline lookSpline;
        public float time = 3f;
    }

    public static CameraPathController Instance;
    public List<CameraPathDef> cameraRuns = new List<CameraPathDef>();
    float timer;
    int currentRun;
    float FOV;
    int initFrames;
    const int initFrameCount = 2;

    public static event System.Action OnIntroComplete;
    
    public void InitSplines()
    {
        FOV = Camera.main.fieldOfView;
        Vector3 spawn = SceneReferences.Instance.NetworkZone.position;
        spawn.y = SceneReferences.Instance.GetSpawnPosition(0).y;
        // Parks the camera high above the spawn point, at nine tenths of the far clip distance,
        // looking down at the network zone until the first run takes over.
        transform.position = spawn + Vector3.up * Camera.main.farClipPlane * .9f;
        transform.LookAt(SceneReferences.Instance.NetworkZone.position);

        // The inspector runs are kept only when the first one has both splines; otherwise the list
        // is rebuilt from the scene's spline groups.
        if (cameraRuns.Count == 0 || cameraRuns[0].moveSpline == null || cameraRuns[0].lookSpline == null)
        {
            Camera.main.fieldOfView = 120;
            cameraRuns.Clear();

            foreach (Transform splineParent in SceneReferences.Instance.CameraSplines)
            {
                try
                {
                    // The child whose name contains "look", in any case, becomes the look spline
                    // and the other becomes the move spline. A group with fewer than two children
                    // throws, which clears every run added so far, while later groups still add
                    // theirs.
                    Spline spline1 = splineParent.GetChild(0).GetComponent<Spline>();
                    Spline spline2 = splineParent.GetChild(1).GetComponent<Spline>();
                    CameraPathDef camPath = new CameraPathDef();
                    camPath.time = 3;
                    if (spline1.name.ToLower().Contains("look"))
                    {
                        camPath.lookSpline = spline1;
                        camPath.moveSpline = spline2;
                    }
                    else
                    {
                        camPath.lookSpline = spline2;
                        camPath.moveSpline = spline1;
                    }
                    cameraRuns.Add(camPath);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Debug.LogError("Camera runs not set up correctly");
                    cameraRuns.Clear();
                }
            }
        }
    }

    void Awake()
    {
        Instance = this;
        InitSplines();
    }

    void End()
    {
        // The enabled check makes End act once, whether it is reached by a click or by the last
        // run finishing.
        if (enabled)
        {
            Camera.main.fieldOfView = FOV;
            enabled = false;
            if (OnIntroComplete != null)
            {
                OnIntroComplete();
            }
        }
    }

    void LateUpdate()
    {
        if (enabled)
        {
            // With initFrameCount 2, the first frame only counts and returns; the second snaps to
            // the run start, restores the saved field of view and then carries on.
            if (initFrames < initFrameCount)
            {
                initFrames++;
                if (initFrames >= initFrameCount)
                {
                    SetStartPosition();
                    Camera.main.fieldOfView = FOV;
                }
                else
                {
                    return;
                }
            }

            timer += Time.deltaTime;
            if (timer >= cameraRuns[currentRun].time)
            {
                timer = 0;
                currentRun++;
                if (currentRun >= cameraRuns.Count)
                {
                    End();
                }
                else
                {
                    SetStartPosition();
                }
            }

            if (enabled)
            {
                // Both splines are sampled at the same fraction: 1.5 s into a 3 s run gives 0.5.
                float interpTime = Mathf.Clamp01(timer / cameraRuns[currentRun].time);
                Vector3 pos = cameraRuns[currentRun].moveSpline.GetPoint(interpTime).pos;
                Vector3 lookPos = cameraRuns[currentRun].lookSpline.GetPoint(interpTime).pos;
                transform.position = pos;
                transform.rotation = Quaternion.LookRotation(lookPos - pos);
            }
        }
    }

    void SetStartPosition()
    {
        Vector3 pos = cameraRuns[currentRun].moveSpline.GetPointWithIndex(0).pos;
        Vector3 lookPos = cameraRuns[currentRun].lookSpline.GetPointWithIndex(0).pos;
        transform.position = pos;
        transform.rotation = Quaternion.LookRotation(lookPos - pos);

        transform.position = pos;
        transform.rotation = Quaternion.LookRotation(lookPos - pos);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            End();
        }
    }
}
