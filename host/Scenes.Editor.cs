// The level editor scene and the licence screen.
using System;
using System.Linq;
using Script.GamePlay.Player;
using Script.GamePlay.Ramp;
using Script.GamePlay.StackCars;
using Script.GamePlay.StarCars;
using Script.LevelEditor;
using Script.UI.Licence;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    public static partial class Scenes
    {
        // The editor with the game world it edits (ramp, stack, the plotter and its car prefabs),
        // and the debug tools and vendor components placed beside it.
        private static void Test()
        {
            var editor = Wire.Object("LevelEditor");
            editor.AddComponent<LevelEnum>();
            // Saved off in the scene: it opens on an empty world, and choosing a level would
            // otherwise first save that empty world over the level being edited.
            editor.AddComponent<LevelEditor>().SaveWhenChangingLevels = false;
            editor.AddComponent<LevelIO>();

            var (positioner, _) = Layout(Wire.Object("World").transform);

            var prefabs = Wire.Object("Prefabs", active: false).transform;
            Plotter(positioner.StackHolder, prefabs);

            var camera = Wire.Object("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            camera.AddComponent<Camera>();
            DebugTools(camera, prefabs);
        }

        // The truck, the ramps and the stack holder under the given parent, with the positioners that
        // move them and the points the PiP and crash cameras follow.
        private static (RampPositioner, StackHolderPositioner) Layout(Transform parent)
        {
            var truck = Wire.Object("Truck", parent).transform;
            var rampHolder = Wire.Object("RampHolder", parent).transform;
            var stackHolder = Wire.Object("StackHolder", parent).transform;
            Ramps(rampHolder);
            var positioner = parent.gameObject.AddComponent<RampPositioner>();
            (positioner.Truck, positioner.RampHolder, positioner.StackHolder) = (truck, rampHolder, stackHolder);
            positioner.CameraPiPStack = Wire.Object("CameraPiPStack", parent).transform;
            positioner.CameraPiPRamp = Wire.Object("CameraPiPRamp", parent).transform;
            var stack = stackHolder.gameObject.AddComponent<StackHolderPositioner>();
            stack.StackHolder = stackHolder;
            stack.CrashZoneCameraPoint = Wire.Object("CrashZoneCameraPoint", parent).transform;
            stack.CameraStack = Wire.Object("CameraStack", parent).transform;
            return (positioner, stack);
        }

        // The plotter under the stack holder, with a prefab for each kind of stack car and a star car
        // for each vehicle, each finished by the given step (the game's physics) when there is one.
        private static void Plotter(Transform stackHolder, Transform prefabs, Func<Junker, Junker> finish = null)
        {
            T Make<T>(string name, Junker_Enum type) where T : Junker
            {
                var made = Car<T>(prefabs, name, type);
                finish?.Invoke(made);
                return made;
            }

            var plotter = Wire.Object("VehiclePlotter", stackHolder).AddComponent<VehiclePlotter>();
            plotter.GroundHolder = stackHolder;
            plotter.StackCar1 = Make<Junker>("StackCar1", Junker_Enum.Stack1);
            plotter.StackCar2 = Make<Junker>("StackCar2", Junker_Enum.Stack2);
            plotter.StackCar3 = Make<Junker>("StackCar3", Junker_Enum.Stack3);
            plotter.StackCar4 = Make<Junker>("StackCar4", Junker_Enum.Stack4);
            plotter.StackVan = Make<Junker>("StackVan", Junker_Enum.StackVan);
            plotter.StackConcreteMixer = Make<Junker>("StackConcreteMixer", Junker_Enum.ConcreteMixer);
            plotter.StarCars = ((Vehicles[])Enum.GetValues(typeof(Vehicles))).Select(v =>
            {
                var star = Make<StarCar>("StarCar_" + v, Junker_Enum.None);
                star.IsStarCar = true;
                star.StarCarType = v;
                return star;
            }).ToArray();
        }

        // The ramp handler's three ramps, each holding its own parts, and the hydraulics.
        private static void Ramps(Transform holder)
        {
            var handler = holder.gameObject.AddComponent<RampHandler>();
            var hydraulics = Wire.Object("Hydraulics", holder).transform;
            foreach (var field in typeof(RampHandler).GetFields())
            {
                if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(handler, Wire.Object(field.Name, holder));
                }
                else if (field.FieldType == typeof(Transform))
                {
                    var parent = field.Name.StartsWith("Hydraulics") ? hydraulics : holder.Find(field.Name.Substring(0, 5));
                    field.SetValue(handler, Wire.Object(field.Name, parent).transform);
                }
            }
        }

        // A stack car prefab: chassis and door sprites for four skins, a kinematic body, a door.
        private static T Car<T>(Transform prefabs, string name, Junker_Enum type) where T : Junker
        {
            Sprite[] Skins(string part) => Enumerable.Range(0, 4).Select(i => Ui.Art($"{name}_{part}{i}")).ToArray();

            var go = Wire.Object(name, prefabs);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<Rigidbody2D>();
            var car = go.AddComponent<T>();
            car.JunkerType = type;
            car.Chassis = Skins("Chassis");
            car.Doors = Skins("Door");
            car.DamagedChassis = Skins("DamagedChassis");
            car.DamagedDoors = Skins("DamagedDoor");
            var door = Wire.Object("Door", go.transform);
            door.AddComponent<SpriteRenderer>();
            door.AddComponent<Door>();
            return car;
        }

        // The debug canvas (FPS counter, the cheat panel behind an invisible touch area, a fitted
        // element, a grid) and the force shield demo: a hover highlight, a shield and a gun on the camera.
        private static void DebugTools(GameObject camera, Transform prefabs)
        {
            var canvas = Ui.Canvas("DebugCanvas").transform;
            var fps = Ui.Text(canvas, "FPS").gameObject.AddComponent<FPSCounter>();
            fps.FPSText = fps.GetComponent<TMPro.TextMeshProUGUI>();
            Ui.Button(canvas, "FPS", fps.toggle);

            var panel = Ui.Node("Chemax", canvas);
            var cheats = panel.AddComponent<Chemax>();
            cheats.Input = Ui.Node("Input", panel.transform).AddComponent<InputField>();
            Ui.Button(panel.transform, "Rank", cheats.SetRank);
            Ui.Button(panel.transform, "Coins", cheats.SetCoins);
            Ui.Button(panel.transform, "Notes", cheats.SetNote);
            Ui.Button(panel.transform, "Crowd", cheats.SetCrowd);
            Ui.Button(panel.transform, "Player Level", cheats.SetPlayerLvl);
            Ui.Button(panel.transform, "Level Up", cheats.LlvUp);
            var touch = Ui.Node("CheatsTouchArea", canvas);
            touch.AddComponent<NonDrawingGraphic>();
            touch.AddComponent<Button>().onClick.AddListener(() => panel.SetActive(true));

            var frame = Ui.Node("Frame", canvas);
            ((RectTransform)frame.transform).sizeDelta = new Vector2(300f, 300f);
            var fitted = Ui.Image(frame.transform, "Banner", "Banner");
            ((RectTransform)fitted.transform).sizeDelta = new Vector2(600f, 200f);
            fitted.gameObject.AddComponent<ZendaTra.Scaler>().maxWidth = 0.5f;

            var grid = Ui.Node("Grid", canvas);
            ((RectTransform)grid.transform).sizeDelta = new Vector2(300f, 300f);
            for (int i = 0; i < 4; i++)
            {
                Ui.Image(grid.transform, "Cell" + i, "Cell").gameObject.SetActive(i < 3);
            }

            grid.AddComponent<MyGridGroup>();

            var highlight = Wire.Object("Highlight");
            highlight.transform.position = new Vector3(4f, 0f, 0f);
            highlight.AddComponent<SpriteRenderer>().sharedMaterial = Resources.Load<Material>("Art/Highlight");
            highlight.AddComponent<SphereCollider>();
            highlight.AddComponent<TormeNia.highlightAnimated>();

            var shield = Wire.Object("ForceShield");
            shield.AddComponent<SpriteRenderer>().sharedMaterial = Resources.Load<Material>("Art/ForceShield");
            shield.AddComponent<SphereCollider>().Set("m_Radius", 2f);
            shield.AddComponent<ValraTix.ForceShieldImpactDetection>();
            var ball = Wire.Object("Ball", prefabs);
            ball.AddComponent<SphereCollider>().Set("m_Radius", 0.25f);
            ball.AddComponent<ValraTix.ForceShieldDestroyBall>();
            var gun = camera.AddComponent<ValraTix.ForceShieldShootBall>();
            gun.bullet = ball.AddComponent<Rigidbody>();
            gun.origshoot = camera.transform;
        }

        private static void LicenceScreen()
        {
            var screen = Ui.Screen<LicenceScreen>("LicenceScreen");
            Ui.Label(screen.transform, "Licence", "Licence Text");
            Ui.Button(screen.transform, "Play", screen.OnPlayPressed);
            screen.CoverAllCanvas = Ui.Canvas("CoverAllCanvas");
            Ui.Image(screen.CoverAllCanvas.transform, "Splash", "Splash");
        }
    }
}
