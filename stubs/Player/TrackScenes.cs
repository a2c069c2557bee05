// How the Player makes a track scene: the layout data of its scene bundle (<scene>.ab) and the race objects the editor had placed on every track.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    /// <summary>A track's layout in its scene bundle: the road spline's control points (x, z), checkpoints (x, z) and spawn points (x, z, heading in degrees).</summary>
    public class TrackLayout : Object
    {
        public float[][] road;
        public float[][] checkpoints;
        public float[][] spawns;
        public TrackType surface;
    }

    public static partial class Scenes
    {
        static TrackLayout LoadLayout(string scene, out TrackDataContainer surfaces)
        {
            surfaces = null;
            var bundle = AssetBundle.LoadFromFile(BundleUtils.GetLocalFilePath(scene + ".ab"));
            if (bundle == null) return null;
            var layout = bundle.LoadAsset<TrackLayout>("layout");
            surfaces = bundle.LoadAsset<TrackDataContainer>("trackdata");
            bundle.Unload(false);
            return layout;
        }

        static Spline MakeSpline(Transform parent, string name, IEnumerable<Vector3> points, bool closed)
        {
            var spline = Child(parent, name).AddComponent<Spline>();
            spline.Points = new List<Vector3>(points);
            spline.closedSpline = closed;
            // Baked in the editor: the sampled road points.
            spline.UpdateRealPoints();
            return spline;
        }

        static IEnumerable<Vector3> Flat(float[][] xz)
        {
            foreach (var p in xz) yield return new Vector3(p[0], 0f, p[1]);
        }

        static GameObject UIObj(string name, params string[] types)
        {
            var go = Obj(name);
            go.AddComponent<RectTransform>();
            foreach (var t in types) go.AddComponent(GameType(t));
            return go;
        }

        static bool MakeTrack(string scene)
        {
            TrackDataContainer surfaces;
            TrackLayout layout = LoadLayout(scene, out surfaces);
            if (layout == null) return false;

            // The road's mesh with its surfaces (one for the whole road: the models are blank).
            var track = Obj("Track", "UnityEngine.MeshCollider");
            track.GetComponent<MeshCollider>().sharedMesh = new Mesh();
            var properties = track.AddComponent<TrackProperties>();
            properties.trackDataContainer = surfaces;
            properties.defaultRoadType = properties.defaultTrackType = layout.surface;

            var refs = Obj("SceneReferences").AddComponent<SceneReferences>();
            var road = new List<Vector3>(Flat(layout.road));
            refs.DefaultSpline = MakeSpline(refs.transform, "DefaultSpline", road, true);
            MakeSpline(refs.Splines, "RacingLine", road, true);
            foreach (var p in Flat(layout.checkpoints))
                Child(refs.CheckpointsRoot, "Checkpoint").AddComponent<Checkpoint>().transform.position = p;
            foreach (var s in layout.spawns)
            {
                var spawn = Child(refs.SpawnPoints, "Spawn").transform;
                spawn.position = new Vector3(s[0], 0f, s[1]);
                spawn.rotation = Quaternion.Euler(0f, s[2], 0f);
            }
            // The intro's camera run: over the grid towards the start line.
            Vector3 start = road[0], back = refs.SpawnPoints.GetChild(refs.SpawnPoints.childCount - 1).position;
            var intro = Child(refs.CameraSplines, "Intro").transform;
            MakeSpline(intro, "move", new[] { back + new Vector3(0, 30, 0), back + new Vector3(0, 25, 0), start + new Vector3(0, 20, 0), start + new Vector3(0, 15, 0) }, false);
            MakeSpline(intro, "look", new[] { back, Vector3.Lerp(back, start, 0.33f), Vector3.Lerp(back, start, 0.66f), start }, false);
            Vector3 centre = Vector3.zero;
            foreach (var p in road) centre += p / road.Count;
            refs.NetworkZone.position = centre;
            // The zone the cars' positions are sent in (its half size maps to the packed range): the track and its verges.
            float reach = 0f;
            foreach (var p in road) reach = Mathf.Max(reach, Mathf.Max(Mathf.Abs(p.x - centre.x), Mathf.Abs(p.z - centre.z)));
            refs.NetworkZone.localScale = new Vector3(2f * reach + 60f, 20f, 2f * reach + 60f);

            Obj("GameManager", "GameManager");
            Obj("ParticleManager", "ParticleManager");
            var camera = Obj("Main Camera", "UnityEngine.Camera", "CameraController", "CameraPathController");
            // The follow camera takes over when the intro's camera run ends; it finds the player's car itself.
            var follow = camera.GetComponent<CameraController>();
            follow.enabled = false;
            follow.target = null;
            Obj("EventSystem", "UnityEngine.EventSystems.EventSystem");
            var raceIntro = UIObj("Race", "Race", "VallaNex.ActionHandler", "RaceIntro").GetComponent<RaceIntro>();
            raceIntro.countDown.AddComponent<TMPro.TextMeshProUGUI>();
            Under(raceIntro.levelInfoStripe.transform, raceIntro.levelName);
            Under(raceIntro.startStripe.transform, raceIntro.countDown.transform);
            Under(raceIntro.raceFinishedStripe.transform, raceIntro.raceText);
            Under(raceIntro.placementRoot.transform, raceIntro.placementText, raceIntro.titleText, raceIntro.personalBest, raceIntro.trophyRenderImage.transform);
            foreach (var banner in new[] { raceIntro.startStripe, raceIntro.finalLap, raceIntro.raceFinishedStripe, raceIntro.placementRoot }) banner.SetActive(false);
            var trophies = ((PlacementController)Wire(raceIntro, "placementController", "PlacementController"));
            Under(raceIntro.placementRoot.transform, trophies);
            foreach (var place in new[] { "Gold", "Silver", "Bronze", "Fourth" }) trophies.trophies.Add(Child(trophies.trophyRoot, place).transform);
            raceIntro.trophyRenderImage.AddComponent<CanvasGroup>();
            trophies.trophyBG.gameObject.AddComponent<CanvasGroup>();
            var ui = UIObj("UI", "UnityEngine.Canvas", "UI").GetComponent<UI>();
            var hud = ui.hud.transform;
            Under(hud, Wire(ui, "boostHelper", "UIBoostHelper"));
            // The race info panel, three levels above the place text (the training race hides it).
            var info = Child(Child(hud, "Info").transform, "Frame").transform;
            Under(info, ui.Position, ui.Lap, ui.RaceTime);
            Under(hud, ui.restartButton);
            var pause = Child(ui.transform, "PauseMenu").AddComponent<PauseMenu>();
            AddButton(hud, "PauseButton", pause.Show);
            var pauseWindow = pause.window.transform;
            AddButton(pauseWindow, "ResumeButton", pause.Hide);
            AddButton(pauseWindow, "RestartButton", pause.Restart);
            AddButton(pauseWindow, "ExitButton", pause.Exit);
            Under(ui.resultsRoot.transform, ui.continueButton, ui.results);
            var multi = Wire(ui, "ResultsMulti", "ResultsMulti");
            multi.gameObject.SetActive(false);
            AddButton(multi.transform, "continueButton", ui.OnContinueButton);
            var minimap = Child(hud, "MinimapRoot").AddComponent<RectTransform>().gameObject.AddComponent<Minimap>();
            minimap.minimapLine.sharedMaterial = new Material(refs.propMaterial);
            MakeTutorial(ui, scene);
            return true;
        }

        /// <summary>
        /// The in-race tutorial's objects, on every track (RaceIntro asks the tutorial manager at each
        /// start); the training race uses them.
        /// </summary>
        static void MakeTutorial(UI ui, string scene)
        {
            var tutorial = Obj("Tutorial", "TutorialManagerInFight").GetComponent<TutorialManagerInFight>();
            var nitro = Child(ui.boostHelper.transform, "NitrogenCollection").AddComponent<UINitrogenCollection>();
            var bars = new Transform[3];
            for (int i = 0; i < 3; i++) bars[i] = Child(nitro.transform, "Bar" + i).transform;
            for (int i = 1; i < 3; i++) bars[i].gameObject.SetActive(false);
            nitro.target = new[] { Child(nitro.transform, "Target0").transform, Child(nitro.transform, "Target1").transform, Child(nitro.transform, "Target2").transform };
            nitro.bar = new Image[3];
            nitro.barReady = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                nitro.bar[i] = Child(bars[i], "Fill").AddComponent<Image>();
                nitro.barReady[i] = Child(bars[i], "Ready");
            }
            tutorial.uiNitrogenCollection = nitro;
            var banner = Child(tutorial.transform, "ReminderBanner");
            banner.SetActive(false);
            tutorial.uiReminderBanner = banner.AddComponent<UIReminderBanner>();
            tutorial.uiReminderBanner.particles = new[] { Child(banner.transform, "Sparkle0"), Child(banner.transform, "Sparkle1"), Child(banner.transform, "Sparkle2") };
            var tip = Child(tutorial.transform, "TipOperate");
            tip.SetActive(false);
            tip.AddComponent<Button>();
            tip.AddComponent<Animator>();
            tutorial._tipOperateUI = tip.AddComponent<TipOperateUI>();
            foreach (var t in new[] { "textLeft", "textRight", "textTop", "DQLeft", "DQRight", "textLongClick", "textTop2", "textBottom" })
                ((RectTransform)typeof(TipOperateUI).GetField(t).GetValue(tutorial._tipOperateUI)).gameObject.AddComponent<Text>();
            MakeTutorialScreens(tutorial, ui, scene);
        }
    }
}
