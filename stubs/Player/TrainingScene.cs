// How the Player makes the in-race tutorial's screens (on every track, as TutorialManagerInFight refers to them) and the
// tutorial a track's scene bundle holds (the training race's): trigger volumes across the road, each with its step, and the beam gate.
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    /// <summary>A scene bundle's tutorial: the triggers along the road and the beam gate (x, z, heading in degrees).</summary>
    public class TutorialLayout : Object
    {
        public TriggerLayout[] triggers;
        public float[] beam;
    }

    /// <summary>A trigger volume across the road at (x, z, heading in degrees) that starts or finishes its step.</summary>
    public class TriggerLayout
    {
        public float[] at;
        public EnumTutorialAction action;
        public TutorialItem item;
    }

    public static partial class Scenes
    {
        const float RoadWidth = 26f;

        static void MakeTutorialScreens(TutorialManagerInFight tutorial, UI ui, string scene)
        {
            // The touch areas' two groups, which the tutorial shows and hides.
            var buttons = ui.buttons.gameObject.AddComponent<ButtonSettingsController>();
            Under(buttons.turnElement, ui.leftButton, ui.rightButton);
            Under(buttons.boostElement, ui.leftBoostButton, ui.rightBoostButton);

            // The older tutorial's text line sits in its panel; the steering tip's video view is a rectangle.
            Under(ui.tutorialRoot.transform, ui.tutorialText);
            tutorial._tipOperateUI.videoRes.AddComponent<RectTransform>();

            // The nitro bars fade in as each fills.
            foreach (var bar in tutorial.uiNitrogenCollection.bar) bar.transform.parent.gameObject.AddComponent<CanvasGroup>();

            // The step's hint: each line in its own panel (the second shows 3.5 s after the first).
            var target = Child(tutorial.transform, "TargetInfo");
            target.SetActive(false);
            var info = target.AddComponent<TargetInfoUI>();
            Under(Child(target.transform, "Line1").transform, info._showInfo);
            Under(Child(target.transform, "Line2").transform, info._showInfoTwo);
            tutorial._targetInfoUI = info;

            // The dialogue box: its panel fades in and out; skip and continue buttons.
            var talkObject = Child(tutorial.transform, "Talk");
            talkObject.SetActive(false);
            var talk = talkObject.AddComponent<UITalk>();
            talk.parent.AddComponent<CanvasGroup>();
            Under(talk.parent.transform, talk.text, talk.textTwo);
            talk.buttonSkip.AddComponent<Button>().onClick.AddListener(talk.OnClickSkip);
            talk.buttonFinish.AddComponent<Button>().onClick.AddListener(talk.OnClickFinish);
            tutorial.uiTalk = talk;

            // The overlay the nitro step opens (pointers, frame, dim panels).
            var overlay = Child(tutorial.transform, "NitroOverlay");
            overlay.SetActive(false);
            tutorial._menuTutorialControllerTemp = overlay.AddComponent<MenuTutorialControllerTemp>();

            // Hint pictures and banners the steps switch on.
            foreach (var shown in new[] { tutorial.turnLeft, tutorial.turnRight, tutorial.turnLeftPause, tutorial.turnRightPause, tutorial.readyGo,
                tutorial.blackLine, tutorial.finishTrainObj, tutorial.fade, tutorial.nitrogenCollectionLight })
                shown.SetActive(false);
            Child(tutorial.finishTrainObj.transform, "Label").AddComponent<Text>().gameObject.AddComponent<I2.Loc.Localize>().Term = "NEWHAND_TRAINING_FINISH";
            MakeTrainingTriggers(scene);
        }

        static void MakeTrainingTriggers(string scene)
        {
            var bundle = AssetBundle.LoadFromFile(BundleUtils.GetLocalFilePath(scene + ".ab"));
            if (bundle == null) return;
            var layout = bundle.LoadAsset<TutorialLayout>("tutorial");
            bundle.Unload(false);
            if (layout == null) return;
            foreach (var t in layout.triggers)
            {
                var trigger = Across(Obj("TutorialTrigger" + t.item.Id, "UnityEngine.BoxCollider", "TutorialTrigger"), t.at, 4f).GetComponent<TutorialTrigger>();
                trigger.GetComponent<BoxCollider>().isTrigger = true;
                trigger.tutorialItem = t.item;
                trigger.action = t.action;
            }
            // The gate's arm over the road.
            if (layout.beam != null) Across(Obj("Beam", "UnityEngine.BoxCollider", "BeamController"), layout.beam, 0.5f).transform.position += Vector3.up * 2f;
        }

        // A box across the road at (x, z, heading), 4 high, depth long.
        static GameObject Across(GameObject box, float[] at, float depth)
        {
            box.transform.position = new Vector3(at[0], 1f, at[1]);
            box.transform.rotation = Quaternion.Euler(0f, at[2], 0f);
            box.transform.localScale = new Vector3(RoadWidth, 4f, depth);
            return box;
        }
    }
}
