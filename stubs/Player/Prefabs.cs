// The prefabs that bundles or menus name by kind ("prefab" of a GameObject asset, a Resources path), made as the editor had built them; models stay blank.
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GamePlayer
{
    public static class Prefabs
    {
        public static Object Make(string kind)
        {
            switch (kind)
            {
                case "GarageCar": return Model(kind, typeof(GarageCar), typeof(CarBaseSkin));
                case "BaseCar": return BaseCar();
                case "Car": return Car();
                case "AccountMenuItem": return Model(kind, typeof(AccountMenuItem));
                case "ProfileStatsItem": return StatsRow();
                case "SelectionOption": return Labelled(Model(kind, typeof(UnityEngine.UI.Button), typeof(ButtonHelper)));
                case "LeagueHeader": return LeagueHeader();
                case "Video/AVProVideo": return Video();
                case "ClanBrowseItem": case "ClanMemberItem": case "RequestItem": return Scenes.ClanItem(kind);
                case "MessageItem": return Model(kind, typeof(RectTransform), typeof(MessageItemController));
                default: return Scenes.CareerPrefab(kind);
            }
        }

        /// <summary>A row of the profile's stats list: its label, then its value.</summary>
        static GameObject StatsRow()
        {
            var row = Model("ProfileStatsItem");
            foreach (var part in new[] { "description", "value" }) Child(row, part, typeof(TMPro.TextMeshProUGUI));
            return row;
        }

        static GameObject Labelled(GameObject button)
        {
            new GameObject("Label").AddComponent<TMPro.TextMeshProUGUI>().transform.SetParent(button.transform, false);
            return button;
        }

        // Built inactive, as a prefab asset: its components wake in the instances.
        static GameObject Model(string name, params System.Type[] types)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var t in types) go.AddComponent(t);
            return go;
        }

        static GameObject Child(GameObject parent, string name, params System.Type[] types)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (var t in types) go.AddComponent(t);
            return go;
        }

        /// <summary>The physics car every racer is spawned from: controller, input, AI, effects and lap counting; the look comes from the car's own prefab.</summary>
        static GameObject BaseCar()
        {
            var car = Model("BaseCar", typeof(Rigidbody), typeof(ArcadeCarController), typeof(CarInputController), typeof(CarAIController),
                typeof(CarEffectsController), typeof(MultiplayerCar), typeof(CarSoundsShared), typeof(LapCheck));
            // A phone's touch screen steers the player's car; the AI drives with the serialized defaults until a bot's are set.
            car.GetComponent<CarInputController>().controlType = ControlType.Touch;
            car.GetComponent<CarAIController>().difficultySettings = new AIDef();
            // The strip of drift marks each rear tire leaves: a template the generators pool copies of.
            var strip = Child(car, "TireMarkStrip", typeof(MeshFilter), typeof(MeshRenderer), typeof(DynamicMesh));
            foreach (var side in new[] { "TireMarkLeft", "TireMarkRight" }) Child(car, side, typeof(TireMarkGenerator)).GetComponent<TireMarkGenerator>().tiremarkPrefab = strip;
            Child(car, "PlayerName", typeof(PlayerNameController));
            Wire(car);
            var effects = car.GetComponent<CarEffectsController>();
            var marks = car.GetComponentsInChildren<TireMarkGenerator>(true);
            effects.tireMarkLeft = marks[0];
            effects.tireMarkRight = marks[1];
            return car;
        }

        /// <summary>A league's header in the league lists: the league is set by the list, not the player's own.</summary>
        static GameObject LeagueHeader()
        {
            var header = Model("LeagueHeader", typeof(RectTransform), typeof(LeagueHeaderController));
            header.GetComponent<LeagueHeaderController>().manualUpdate = true;
            return header;
        }

        /// <summary>A car's look (model, tires, exhausts, sounds) that SpawnCar moves onto the base car.</summary>
        static GameObject Car()
        {
            var car = Model("Car", typeof(StoredCar));
            var stored = car.GetComponent<StoredCar>();
            var model = Child(car, "model", typeof(CarVisibilityHelper));
            stored.CarMesh = Child(model, "CarMesh", typeof(MeshRenderer)).transform;
            stored.carSkin = stored.CarMesh.gameObject;
            stored.fireLeft = Child(model, "FireLeft").transform;
            stored.fireRight = Child(model, "FireRight").transform;
            foreach (var tire in new[] { "RearLeft", "RearRight", "FrontLeft", "FrontRight" }) Child(car, tire, typeof(TireController), typeof(MeshRenderer));
            // The body's box (a child, which SpawnCar moves under the base car with its Rigidbody): what track triggers meet.
            Child(car, "Body", typeof(BoxCollider)).transform.localScale = new Vector3(2f, 1.4f, 4.2f);
            Child(car, "Sounds", typeof(CarSoundController));
            Wire(car);
            return car;
        }

        /// <summary>The video view VideoManager places in a screen: a media player on a rectangle.</summary>
        static GameObject Video()
        {
            var video = Model("AVProVideo", typeof(RectTransform), typeof(RenderHeads.Media.AVProVideo.MediaPlayer), typeof(VideoController));
            var controller = video.GetComponent<VideoController>();
            controller.mediaPlayer = video.GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>();
            controller.rectTrans = (RectTransform)video.transform;
            return video;
        }

        /// <summary>The editor's references inside a prefab: each null field of the game's own component types points at one in the prefab.</summary>
        static void Wire(GameObject root)
        {
            var all = root.GetComponentsInChildren<Component>(true);
            foreach (var c in all.Where(c => c.GetType().Assembly == typeof(StoredCar).Assembly))
                foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == c.GetType().Assembly && f.GetValue(c) as Component == null)
                    {
                        var target = all.FirstOrDefault(f.FieldType.IsInstanceOfType);
                        if (target != null) f.SetValue(c, target);
                    }
        }
    }
}
