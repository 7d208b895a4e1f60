// The game: the car, the ramp, the stack of junk cars, the HUD and the level result.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using Script.GamePlay;
using Script.GamePlay.Camera;
using Script.GamePlay.GameWorld;
using Script.GamePlay.HUD;
using Script.GamePlay.PFX;
using Script.GamePlay.Player;
using Script.GamePlay.Ramp;
using Script.GamePlay.StackCars;
using Script.GamePlay.StarCars;
using Script.LevelEditor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the game scene top down: the controller, a holder for prefab templates, the
        /// camera rig, the player, one vehicle prefab per vehicle in the data, then the world,
        /// effects, HUD and result screen; World and Hud take that holder for the car and speedo
        /// templates they make.
        /// </summary>
        private static void GamePlay()
        {
            // The controller gets the same master mixer that Effects hands to the sound handler,
            // and BonusChecks sits on the same object.
            var gc = Wire.Object("GameController").AddComponent<GameController>();
            gc.MasterMixer = _masterMixer;
            gc.gameObject.AddComponent<BonusChecks>();
            // The holder is made with active: false, so lookups among the templates built under it
            // have to include inactive objects, as Junker does for the door.
            var prefabs = Wire.Object("Prefabs", active: false).transform;

            var camera = Wire.Object("Main Camera");
            // The MainCamera tag is what Camera.main looks up.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 5f, -10f);
            camera.AddComponent<Camera>();
            // Cameras reads the Camera component added just above, so that component must exist
            // first.
            Cameras(camera);

            var player = Wire.Object("Player").AddComponent<Player>();
            // Fill must run before the next two lines: PlayerCar and PerfectStartSurround are
            // among the unset references it creates, and reading them earlier would meet null.
            Fill(player);
            player.PlayerCar.localPosition = new Vector3(0f, 2.26f, 0f);
            player.PerfectStartSurround.SetActive(false);
            // The array follows the order of the vehicles data list, one prefab per entry, each
            // built from that entry's enumID.
            Wire.Object("VehicleSetUp").AddComponent<VehicleSetUp>().PlayerVehicles =
                DataManager.Data.VehiclesData.List.Select(v => Vehicle(prefabs, v.enumID)).ToArray();

            World(prefabs);
            Effects();
            Hud(prefabs);
            LevelComplete();
        }

        // The cameras: the main one with its filters, the far 3D one, the brain and the three virtual cameras.
        private static void Cameras(GameObject camera)
        {
            // The four camera filter components sit on the main camera object itself, beside the
            // handler.
            camera.AddComponent<CameraFilterPack_Blur_Radial_Fast>();
            camera.AddComponent<CameraFilterPack_FX_EarthQuake>();
            camera.AddComponent<CameraFilterPack_Color_BrightContrastSaturation>();
            camera.AddComponent<CameraFilterPack_Drawing_Manga_FlashWhite>();
            var handler = camera.AddComponent<CameraHandler>();
            handler.MainCamera = camera.GetComponent<Camera>();
            // The far 3D camera is a child of the main camera, so it moves with it; the three
            // virtual cameras below are separate top-level objects.
            handler.Camera3DFar = Wire.Object("Camera3DFar", camera.transform).AddComponent<Camera>();
            handler.vCamBrain = camera.AddComponent<CinemachineBrain>();
            // Each virtual camera gets a framing transposer and a multi-channel noise component on
            // its own object.
            CinemachineVirtualCamera VirtualCamera(string name)
            {
                var vcam = Wire.Object(name).AddComponent<CinemachineVirtualCamera>();
                vcam.gameObject.AddComponent<CinemachineFramingTransposer>();
                vcam.gameObject.AddComponent<CinemachineBasicMultiChannelPerlin>();
                return vcam;
            }

            handler.vcam = VirtualCamera("CM vcam Player");
            handler.vcam_crashZone = VirtualCamera("CM vcam CrashZone");
            handler.vcam_Ramp = VirtualCamera("CM vcam Ramp");
        }

        // One player car prefab: a chassis, two wheels on wheel joints, a door on a hinge, its sounds,
        // particles and the skins' sprites.
        private static VehicleReferences Vehicle(Transform prefabs, Vehicles type)
        {
            // The prefab is named after the vehicle enum value, the same text that starts its
            // sprite names below.
            var root = Wire.Object(type.ToString(), prefabs);
            var car = root.AddComponent<VehicleReferences>();
            (car.VehicleType, car.MaxNitroBoost) = (type, 2f);
            // The chassis carries the car's main body (mass 5, drag 0.1) and a 4 by 1.5 box; the
            // wheel joints and door hinge all connect to this body.
            var chassis = Wire.Object("Chassis", root.transform);
            car.Chassis = chassis.transform;
            var body = chassis.AddComponent<Rigidbody2D>();
            body.mass = 5f;
            body.drag = 0.1f;
            chassis.AddComponent<SpriteRenderer>();
            chassis.AddComponent<BoxCollider2D>().size = new Vector2(4f, 1.5f);
            chassis.AddComponent<ChassisCollider>();
            // Each wheel is a sibling of the chassis under the root, placed 1.5 below the root at
            // the given x.
            Transform Wheel(string name, float x)
            {
                var wheel = Wire.Object(name, root.transform);
                wheel.transform.localPosition = new Vector3(x, -1.5f, 0f);
                wheel.AddComponent<Rigidbody2D>();
                // Set connects the joint to the chassis body through its serialized field and
                // returns the joint for the anchor line below.
                var joint = wheel.AddComponent<WheelJoint2D>().Set("m_ConnectedRigidBody", body);
                // The anchor sits on the chassis at the wheel's x and the chassis centre height:
                // for the front wheel, (1.5, 0) on the chassis while the wheel stands at (1.5,
                // -1.5), 1.5 below it.
                joint.connectedAnchor = new Vector2(x, 0f);
                wheel.AddComponent<CircleCollider2D>().radius = 0.75f;
                Fill(wheel.AddComponent<Wheel>());
                return wheel.transform;
            }

            // Front at x 1.5 and rear at x -1.5 give a wheelbase of 3, inside the chassis box's
            // width of 4.
            car.FrontWheel = Wheel("FrontWheel", 1.5f);
            car.RealWheel = Wheel("RearWheel", -1.5f);
            var door = Wire.Object("Door", root.transform);
            door.AddComponent<SpriteRenderer>();
            door.AddComponent<Rigidbody2D>();
            door.AddComponent<HingeJoint2D>().Set("m_ConnectedRigidBody", body);
            car.Door = door.AddComponent<Door>();
            // The glass renderer is made on a Glass child of the door and goes into the door's
            // private field.
            car.Door.Set("_glassSpriteRenderer", Wire.Object("Glass", door.transform).AddComponent<SpriteRenderer>());
            // Fill skips fields already holding a live object, so it runs after the explicit
            // assignments and creates only what they left unset.
            Fill(car);

            // The skin count comes from the vehicle's data entry; every public field of the sprite
            // references is given a sprite array.
            int skins = DataManager.Data.VehiclesData.GetVehicleData(type).NumberOfSkins;
            var sprites = Wire.Object("Sprites", root.transform).AddComponent<VehicleSpriteReferences>();
            foreach (var field in typeof(VehicleSpriteReferences).GetFields())
            {
                // Names run field then skin: with three skins, field F on vehicle V gets V_F0,
                // V_F1 and V_F2.
                field.SetValue(sprites, Enumerable.Range(0, skins).Select(i => Ui.Art($"{type}_{field.Name}{i}")).ToArray());
            }

            return car;
        }

        // The level: the ground (scrolled by the Scroller), the ramps with their triggers, the stack
        // holder with the plotter and its car prefabs, the end wall and the stadium.
        private static void World(Transform prefabs)
        {
            var world = Wire.Object("World").transform;
            var groundHolder = Wire.Object("GroundHolder", world);
            // The ground holder's body is kinematic, so forces do not move it; the Scroller below
            // is handed this holder.
            groundHolder.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var ground = Wire.Object("Ground", groundHolder.transform);
            ground.tag = "Ground";
            // The 4000 by 20 box with offset (1000, -10) spans x -1000 to 3000 and y -20 to 0, so
            // the ground's top is the holder's y 0.
            var groundBox = ground.AddComponent<BoxCollider2D>();
            (groundBox.size, groundBox.offset) = (new Vector2(4000f, 20f), new Vector2(1000f, -10f));

            // Layout places the truck, ramp holder and stack holder under the ground holder, so
            // they move with it.
            var (positioner, stack) = Layout(groundHolder.transform);
            (positioner.RampHolderOriginalPos, positioner.StackHolderOriginalPos) = (new Vector2(RampX, 0f), new Vector2(StackX, 0f));
            stack.StackOriginalXPos = StackX;
            var (rampHolder, stackHolder) = (positioner.RampHolder, positioner.StackHolder);
            var ramps = rampHolder.GetComponent<RampHandler>();
            // The first holder of each of the three ramps gets the same surface and triggers.
            foreach (var holder in new[] {ramps.Ramp1Holder, ramps.Ramp2Holder1, ramps.Ramp3Holder1})
            {
                // Each holder is tilted 12 degrees about z, and the surface and triggers below are
                // placed in this tilted frame.
                holder.localEulerAngles = new Vector3(0f, 0f, 12f);
                // The surface box, RampLength by 1 with offset (RampLength / 2, -0.5), spans x 0
                // to 24 and y -1 to 0, so its top face starts at the holder's origin.
                var surface = Wire.Object("Surface", holder).AddComponent<BoxCollider2D>();
                (surface.size, surface.offset) = (new Vector2(RampLength, 1f), new Vector2(RampLength / 2f, -0.5f));
                // Trigger takes position before size: the ramp trigger stands at the ramp's far
                // end (x 24), the firework trigger 2 earlier (x 22), each 1 wide and 4 tall.
                Trigger<RampTrigger>(holder, "RampTrigger", new Vector2(RampLength, 2f), new Vector2(1f, 4f));
                Trigger<RampFireworkTrigger>(holder, "RampFireworkTrigger", new Vector2(RampLength - 2f, 2f), new Vector2(1f, 4f));
            }

            // The ramp-on trigger, 4 by 4, sits just before the ramp holder's origin and starts
            // with its collider off.
            Trigger<RampOnTrigger>(rampHolder, "RampOnTrigger", new Vector2(-2f, 2f), new Vector2(4f, 4f)).GetComponent<BoxCollider2D>().enabled = false;

            // Passing Junker as the finish step gives every stack car and star car template the
            // physics setup below.
            Plotter(stackHolder, prefabs, Junker);

            var wall = Wire.Object("EndWall", groundHolder.transform);
            wall.transform.localPosition = new Vector3(WallX, 0f, 0f);
            // The box is 4 wide and WallHeight tall, raised by half its height, so it spans y 0 to
            // 24 at x 175, beyond StackX.
            var wallBox = wall.AddComponent<BoxCollider2D>();
            (wallBox.size, wallBox.offset) = (new Vector2(4f, WallHeight), new Vector2(0f, WallHeight / 2f));
            wall.AddComponent<EndOfLevelCollider>();

            // The level object groups the level file reader, the level plotter, the stack car
            // handler (given the stack holder) and the Scroller.
            var level = Wire.Object("Level", world);
            level.AddComponent<LevelIO>();
            level.AddComponent<LevelPlotter>();
            level.AddComponent<StackCarHandler>().StackHolder = stackHolder;
            level.AddComponent<Scroller>().GroundHolder = groundHolder.transform;

            var arena = Wire.Object("Arena", world).AddComponent<ArenaPlotter>();
            // Every public field of the arena plotter gets eight sprites named after the field
            // with index 0 to 7.
            foreach (var field in typeof(ArenaPlotter).GetFields())
            {
                field.SetValue(arena, Enumerable.Range(0, 8).Select(i => Ui.Art(field.Name + i)).ToArray());
            }

            // Three stadium tiles under the arena, each with its missing references filled.
            for (int i = 0; i < 3; i++)
            {
                Fill(Wire.Object("StadiumTile", arena.transform).AddComponent<StadiumTile>());
            }
        }

        // Where the level's parts stand before the level file moves them (the ramp by the editor's 0-30,
        // the stack by half its 0-60, so that the stack stays beyond the ramp and short of the wall), and
        // the ramp's length.
        private const float RampX = 60f, StackX = 125f, WallX = 175f, WallHeight = 24f, RampLength = 24f;

        /// <summary>
        /// Adds a child at the given local position (its z becomes 0) with a trigger box of the
        /// given size, then adds T to that child and returns it.
        /// </summary>
        private static T Trigger<T>(Transform parent, string name, Vector2 position, Vector2 size) where T : Component
        {
            var go = Wire.Object(name, parent);
            go.transform.localPosition = position;
            var box = go.AddComponent<BoxCollider2D>();
            (box.isTrigger, box.size) = (true, size);
            return go.AddComponent<T>();
        }

        // A stack car as the editor has it, with its kinematic body, collider, neighbour trigger,
        // hinged door and damage settings.
        private static Junker Junker(Junker car)
        {
            car.tag = "Metal";
            // The body is the Rigidbody2D that Car adds to each template; here it becomes
            // kinematic with mass 3.
            var body = car.GetComponent<Rigidbody2D>();
            (body.bodyType, body.mass) = (RigidbodyType2D.Kinematic, 3f);
            // The neighbour trigger below is 5 by 2.6 against this 4.4 by 2 box, so it reaches 0.3
            // past the body on every side.
            car.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4.4f, 2f);
            // StarCar derives from Junker, so it is tested for first: star cars get the star car
            // trigger, every other car the junker trigger.
            if (car is StarCar)
                Trigger<StarCarTriggerCollider>(car.transform, "Neighbours", Vector2.zero, new Vector2(5f, 2.6f));
            else
                Trigger<JunkerTriggerCollider>(car.transform, "Neighbours", Vector2.zero, new Vector2(5f, 2.6f));
            // The template lies under the inactive prefab holder, so the search includes inactive
            // children.
            var door = car.GetComponentInChildren<Door>(true);
            door.gameObject.AddComponent<Rigidbody2D>();
            door.gameObject.AddComponent<HingeJoint2D>().Set("m_ConnectedRigidBody", body);
            door.Set("_glassSpriteRenderer", Wire.Object("Glass", door.transform).AddComponent<SpriteRenderer>());
            (car.ImpactForceToBeDamaged, car.CumulativeImpactForceToBeDamaged) = (10f, 30f);
            (car.ImpactForceToLoseDoors, car.CumulativeImpactForceToLoseDoors) = (25f, 60f);
            (car.ImpactForceToExplode, car.CumulativeImpactForceToExplode) = (20f, 20f);
            (car.DamageScoreValues, car.DamageXPValues) = (new[] {250, 100, 500}, new[] {5, 2, 10});
            // The damage settings above pair each single-impact force with a cumulative one; the
            // score and XP arrays hold three values each.
            return car;
        }

        // The pooled particle effects, the fireworks and the game's sound effects.
        private static void Effects()
        {
            // Fill runs first so that RampFireWorksPopSFXHolder exists when the next line gives it
            // a sound source.
            var pfx = Wire.Object("PFXHandler").AddComponent<PFXHandler>();
            Fill(pfx);
            pfx.RampFireWorksPopSFXHolder.AddComponent<AudioSource>();
            // Four track fireworks, four firework sounds and four pop holders, each a numbered
            // child of the handler.
            pfx.TrackFireworks = Enumerable.Range(0, 4).Select(i => Wire.Object("TrackFireworks" + i, pfx.transform).AddComponent<ParticleSystem>()).ToArray();
            pfx.TrackFireworksSFX = Enumerable.Range(0, 4).Select(i => Wire.Object("TrackFireworksSFX" + i, pfx.transform).AddComponent<AudioSource>()).ToArray();
            pfx.TrackFireworksPopSFXHolders = Enumerable.Range(0, 4).Select(i =>
            {
                var holder = Wire.Object("TrackFireworksPop" + i, pfx.transform);
                holder.AddComponent<AudioSource>();
                return holder;
            }).ToArray();
            // PFX fields are not among the types Fill creates, so this loop supplies each one.
            foreach (var field in typeof(PFXHandler).GetFields().Where(f => f.FieldType == typeof(PFX)))
            {
                var effect = Wire.Object(field.Name, pfx.transform).AddComponent<PFX>();
                // The field name must be an exact PFX.Type name; this Enum.Parse overload matches
                // case-sensitively and throws on any other name.
                effect.PFXType = (PFX.Type)Enum.Parse(typeof(PFX.Type), field.Name);
                Wire.Object("Particles", effect.transform).AddComponent<ParticleSystem>();
                // In the tuple assignment below, the left-hand receivers are evaluated first and
                // in order, so GetComponent finds the collider AddComponent has just added; fire
                // effects get a trigger of radius 1.5.
                if (effect.PFXType == PFX.Type.Fire)
                    (effect.gameObject.AddComponent<CircleCollider2D>().isTrigger, effect.GetComponent<CircleCollider2D>().radius) = (true, 1.5f);
                field.SetValue(pfx, effect);
            }

            var sfx = Wire.Object("SFXHandler").AddComponent<SFXHandler>();
            sfx.MasterMixer = _masterMixer;
            // Each sound kind gets four sources with suffixes 0 to 3, such as Glass0 to Glass3.
            AudioSource[] Sources(string name) => Enumerable.Range(0, 4).Select(i => Wire.Object(name + i, sfx.transform).AddComponent<AudioSource>()).ToArray();
            (sfx.GlassSFX, sfx.ExplosionSFX, sfx.MetalImpactSFX, sfx.FireSFX) = (Sources("Glass"), Sources("Explosion"), Sources("MetalImpact"), Sources("Fire"));
            sfx.AnnouncerAudioSource = Wire.Object("Announcer", sfx.transform).AddComponent<AudioSource>();
            // Set returns the handler, so both private announcer fields are written in one chain.
            sfx.Set("_anouncerDataProvider", AnnouncerProvider()).Set("_anouncerDataHolder", Announcers());
        }

        // The HUD: start, pedal, nitro and TNT with their tutorial arrows, the speedo, the countdown
        // lights, the PiP windows with the ramp sliders, points, bonus texts, tutorial texts, quick
        // buys, the cover, the share and star car pop-ups.
        private static void Hud(Transform prefabs)
        {
            // The HUD component sits on its own canvas, and the buttons below call its handlers.
            var hud = Ui.Canvas("HUD").gameObject.AddComponent<HUD>();
            var t = hud.transform;
            hud.StartButton = Ui.Button(t, "Start", hud.OnStartButtonPress);
            hud.NitroButton = Ui.Button(t, "Nitro", hud.OnNitroButtonPressed);
            hud.TNTButton = Ui.Button(t, "TNT", hud.OnTNTButtonPressed);
            var pedal = Ui.Node("Pedal", t);
            pedal.AddComponent<Image>().sprite = Ui.Art("Pedal");
            hud.Pedal = pedal.AddComponent<Pedal>();
            // Fill runs after the buttons and pedal are set, so only the HUD's remaining
            // references are created.
            Fill(hud);
            hud.SpeedoHandler = Ui.Node("Speedo", t).AddComponent<SpeedoHandler>();
            hud.SpeedoHandler.gameObject.AddComponent<CanvasGroup>();
            // One speedo per vehicle in the data, built as a template under the prefab holder and
            // given that vehicle's type, a needle and a speed text.
            hud.SpeedoHandler.Speedos = DataManager.Data.VehiclesData.List.Select(v =>
            {
                var speedo = Ui.Image(prefabs, "Speedo_" + v.enumID, "Speedo").gameObject.AddComponent<Speedo>();
                speedo.VehicleType = v.enumID;
                speedo.NeedleHolder = (RectTransform)Ui.Image(speedo.transform, "Needle", "Needle").transform;
                speedo.SpeedDisplay = Ui.Text(speedo.transform, "Speed");
                return speedo;
            }).ToArray();
            // Both tutorial controllers live on the HUD object; each arrow is an image child of
            // the button it points at.
            hud.gameObject.AddComponent<NitroTutorialController>().Set("_nitroButton", hud.NitroButton)
                .Set("_useNitroArrow", Ui.Image(hud.NitroButton.transform, "UseNitroArrow", "UseNitroArrow").gameObject);
            hud.gameObject.AddComponent<TNTTutorialController>().Set("_TNTButton", hud.TNTButton)
                .Set("_useNitroArrow", Ui.Image(hud.TNTButton.transform, "UseTNTArrow", "UseTNTArrow").gameObject);

            var lights = Wire.Object("CountDownLights").AddComponent<CountDownLights>();
            Fill(lights);

            var pip = Ui.Canvas("PiP").gameObject.AddComponent<PiPHandler>();
            // The garage listener reads GameController.Instance at the time of the press, not when
            // the scene is built.
            pip.GarageButton = Ui.Button(pip.transform, "Garage", () => GameController.Instance.OnGarageSelected());
            pip.RampMonitor = Monitor(pip.transform, "RampMonitor", PiPWindow.WindowType.Ramp);
            pip.StackMonitor = Monitor(pip.transform, "StackMonitor", PiPWindow.WindowType.Stack);
            pip.RampTutorialText = Ui.Label(pip.transform, "RampTutorialText", "Set your RAMP").gameObject;
            pip.StackTutorialText = Ui.Label(pip.transform, "StackTutorialText", "Check out your STACK").gameObject;
            // All three render texture fields share the one texture loaded from Art/PiPTexture.
            pip.RampRT = pip.StackRT = pip.CarRT = Resources.Load<RenderTexture>("Art/PiPTexture");
            Fill(pip);
            var ramp = Ui.Canvas("RampUI").gameObject.AddComponent<RampUIHandler>();
            // Each slider's listener ignores the slider value and calls the matching handler
            // method.
            ramp.HydraulicSlider1 = Ui.Slider(ramp.transform, "HydraulicSlider1", _ => ramp.OnHydraulicSlider1Changed());
            ramp.HydraulicSlider2 = Ui.Slider(ramp.transform, "HydraulicSlider2", _ => ramp.OnHydraulicSlider2Changed());
            ramp.HydraulicSlider3 = Ui.Slider(ramp.transform, "HydraulicSlider3", _ => ramp.OnHydraulicSlider3Changed());
            pip.RampUiHandler = ramp;

            var points = Ui.Canvas("Points").gameObject.AddComponent<PointsPlotter>();
            points.PointsRef = Ui.Text(points.transform, "Points").gameObject.AddComponent<FloatingPoints>();
            var bonus = Ui.Canvas("BonusText").gameObject.AddComponent<BonusTextPlotter>();
            bonus.Holder = (RectTransform)Ui.Node("Holder", bonus.transform).transform;
            // Five bonus text instances, Bonus0 to Bonus4, start empty under the holder.
            bonus.TextInstances = Enumerable.Range(0, 5).Select(i => Ui.Label(bonus.Holder, "Bonus" + i, "").GetComponent<TextMeshProUGUI>()).ToArray();
            bonus.ValueToResetTo = 2;

            var tutorial = Ui.Canvas("TutorialTextBox").gameObject.AddComponent<TutorialTextBoxHandler>();
            tutorial.Holder = (RectTransform)Ui.Node("Holder", tutorial.transform).transform;
            tutorial.TutorialText = Ui.Label(tutorial.Holder, "TutorialText", "").GetComponent<TextMeshProUGUI>();
            // The three arrow surrounds sit on the canvas itself, outside the holder that Tutorial
            // refers to.
            tutorial.SurroundWithArrow = Ui.Image(tutorial.transform, "SurroundWithArrow", "RampArrow").gameObject;
            tutorial.SurroundWithArrowStarCar = Ui.Image(tutorial.transform, "SurroundWithArrowStarCar", "StarCarArrow").gameObject;
            tutorial.SurroundWithArrowPeddle = Ui.Image(tutorial.transform, "SurroundWithArrowPeddle", "PedalArrow").gameObject;
            tutorial.Tutorial = tutorial.Holder.gameObject;

            QuickBuy<NitroBuyShortCut>("NitroBuyShortCut", "Nitro");
            QuickBuy<TNTBuyShortCut>("TNTBuyShortCut", "TNT");

            var cover = Ui.Canvas("CoverAll").gameObject;
            Ui.Image(cover.transform, "Cover", "Cover");
            cover.AddComponent<CoverAll>();

            var share = Ui.Canvas("SocialShare").gameObject.AddComponent<SocialShare>();
            share.HiddenLocaliseText = Ui.Label(share.transform, "Hidden", "").GetComponent<TextMeshProUGUI>();
            share.ProgressBar = Ui.Image(Ui.Node("Progress", share.transform).transform, "ProgressBar", "ProgressBar");
            Fill(share);

            var unlocked = Ui.Canvas("VehicleUnlockedPopUp").gameObject.AddComponent<VehicleUnlockedPopUp>();
            Ui.Label(unlocked.transform, "Heading", "New Vehicle Unlocked");
            unlocked.UnlockedCarImage = Ui.Image(unlocked.transform, "Vehicle");
            // The pop-up's private sprite reference field gets the garage sprites.
            unlocked.Set("_spriteReferences", GarageSprites());
            Ui.Button(unlocked.transform, "OK", unlocked.OnClosePressed);
        }

        /// <summary>
        /// A PiP window: an image, a button, a canvas group, a Feed child showing a raw image, the
        /// window component and a static overlay image.
        /// </summary>
        private static PiPWindow Monitor(Transform parent, string name, PiPWindow.WindowType type)
        {
            var go = Ui.Node(name, parent);
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            go.AddComponent<CanvasGroup>();
            Ui.Node("Feed", go.transform).AddComponent<RawImage>();
            var window = go.AddComponent<PiPWindow>();
            window.Window = type;
            window.StaticOverlay = Ui.Image(go.transform, "Static", "Static");
            go.GetComponent<Button>().onClick.AddListener(window.OnPress);
            return window;
        }

        // A quick-buy panel: the coins held and a button for each pack size, its price on it.
        private static void QuickBuy<T>(string name, string boost) where T : MonoBehaviour
        {
            // The panel sits in a canvas of its own, named after the panel plus Canvas.
            var panel = Ui.Node(name, Ui.Canvas(name + "Canvas").transform);
            panel.AddComponent<CanvasGroup>();
            var shortCut = panel.AddComponent<T>();
            shortCut.Set("_cashText", Ui.Text(panel.transform, "Cash"));
            // For each pack size the public buy method is found by name: boost Nitro with a size
            // of 3 looks up OnNitrox3Bought.
            foreach (int size in PackSizes)
            {
                var buy = typeof(T).GetMethod($"On{boost}x{size}Bought");
                var go = Ui.Node($"{boost}x{size}", panel.transform);
                go.AddComponent<Image>();
                var button = go.AddComponent<Button>();
                // buy is declared inside the loop, so each button's listener keeps its own method.
                button.onClick.AddListener(() => buy.Invoke(shortCut, null));
                Ui.Text(go.transform, "Price");
                Ui.Label(go.transform, "Label", $"{boost} x{size}");
                // The button is written to the short-cut field named like its object, such as
                // Nitrox3.
                shortCut.Set($"{boost}x{size}", button);
            }
        }

        // The result: percentage, record, stars, score, a row for each bonus, cash, next / try again.
        private static void LevelComplete()
        {
            var canvas = Ui.Canvas("LevelComplete");
            var t = canvas.transform;
            var result = canvas.gameObject.AddComponent<LevelCompleteDisplayHandler>();
            Ui.Label(t, "Heading", "Level Complete");
            result.CompletePercentage = Ui.Text(t, "CompletePercentage");
            Ui.Label(t, "RecordLabel", "Record");
            result.RecordPercentage = Ui.Text(t, "RecordPercentage");
            (result.star1, result.star2, result.star3) = (Ui.Image(t, "Star1", "Star"), Ui.Image(t, "Star2", "Star"), Ui.Image(t, "Star3", "Star"));
            Ui.Label(t, "ScoreLabel", "Score");
            result.ScoreText = Ui.Text(t, "Score");
            Ui.Label(t, "BonusLabel", "Bonus");
            result.BonusScoreText = Ui.Text(t, "BonusScore");
            var scroll = Ui.Node("Bonuses", t);
            // The scroll rect, its holder and its hit area are children of the Bonuses node, and
            // the bonus rows go into the holder.
            result.ScrollRect = scroll.AddComponent<ScrollRect>();
            result.ScrollHolder = Ui.Node("Holder", scroll.transform).transform;
            result.ScrollerHitArea = (RectTransform)Ui.Node("HitArea", scroll.transform).transform;
            // One row per public LevelCompleteStatsText field, named after the field; each such
            // field needs an entry in BonusNames, or the lookup throws KeyNotFoundException.
            foreach (var field in typeof(LevelCompleteDisplayHandler).GetFields().Where(f => f.FieldType == typeof(LevelCompleteStatsText)))
            {
                var row = Ui.Node(field.Name, result.ScrollHolder);
                var label = Ui.Label(row.transform, "Name", BonusNames[field.Name]).GetComponent<TextMeshProUGUI>();
                var amount = Ui.Text(row.transform, "Amount").gameObject.AddComponent<LevelCompleteStatsText>();
                // The amount text keeps a reference to its row's name label.
                amount.StatText = label;
                field.SetValue(result, amount);
            }

            Ui.Label(t, "CoinsLabel", "Coins");
            result.CoinsAwaredText = Ui.Text(t, "Coins");
            var buttons = Ui.Node("Buttons", t);
            result.Set("_buttonsHolder", buttons);
            Ui.Button(buttons.transform, "Next", result.OnNextPressed);
            result.TryAgainButton = Ui.Button(buttons.transform, "Try Again", result.OnRestartPressed);
            result.TimeLocked = Ui.Node("TimeLocked", buttons.transform);
            Ui.Text(result.TimeLocked.transform, "Time");
            result.ShareButton = Ui.Button(buttons.transform, "Share", result.OnSharePressed).gameObject;
            result.ShareToolTip = Ui.Label(buttons.transform, "ShareToolTip", "Share your crash").gameObject;
            result.CelebrationFireWorks = Wire.Object("CelebrationFireWorks", t);
            Wire.Object("Fireworks", result.CelebrationFireWorks.transform).AddComponent<ParticleSystem>();
            // Fill runs late so that it adds only the still-unset references,
            // FireWorksPopSFXHolder among them, which the next line needs.
            Fill(result);
            result.FireWorksPopSFXHolder.AddComponent<AudioSource>();
        }

        // The bonus each result row shows, as the result screen looks its rows up.
        private static readonly Dictionary<string, string> BonusNames = new Dictionary<string, string>
        {
            {"Amount_100", "100% Bonus"}, {"Amount_OnFire", "On Fire Bonus"}, {"Amount_WickedRot", "Wicked Rotation Bonus"},
            {"Amount_AwesomeRot", "Awesome Rotation Bonus"}, {"Amount_MegaRot", "Mega Rotation Bonus"}, {"Amount_RocketMan", "Rocket Man Bonus"},
            {"Amount_EpicLength", "Epic Length Bonus"}, {"Amount_TyreonFire", "Tyre on Fire Destruction Bonus"}, {"Amount_Concrete", "Concrete Destruction Bonus"},
            {"Amount_Pity", "Pity Bonus"}, {"Amount_ShockandAwe", "Shock and Awe Bonus"}, {"Amount_ClinicalStrike", "Clinical Strike Bonus"},
            {"Amount_HappyLanding", "Happy Landing Bonus"}, {"Amount_FullHouse", "Full House Bonus"}, {"Amount_HardcoreCrowd", "Hardcore Crowd Bonus"},
            {"Amount_Style", "Style Bonus"}, {"Amount_OnlyDoors", "Only Blow the Doors Off Bonus"}, {"Amount_Purist", "Purist Bonus"},
            {"Amount_NewCar", "New Car Smell Bonus"}, {"Amount_Fireproof", "Fireproof Bonus"}
        };

        // The inspector references the prefab or scene gives a component and the code leaves to it:
        // each unset object, transform, sound, particle, renderer, camera, UI image, text or button
        // field becomes a child named after the field (art: a placeholder named after it).
        private static void Fill(Component component)
        {
            // The walk stops at MonoBehaviour, so only components derived from it can be passed;
            // DeclaredOnly visits each field once, at the class declaring it, private serialized
            // fields of base classes included.
            for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Skips what the inspector would not show (non-public fields without
                    // SerializeField, or fields with HideInInspector) and any field holding a live
                    // object; UnityEngine.Object's bool test counts a destroyed reference as
                    // unset, so it is filled again.
                    if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.GetCustomAttribute<HideInInspector>() != null ||
                        field.GetValue(component) is UnityEngine.Object set && set)
                    {
                        continue;
                    }

                    var ft = field.FieldType;
                    // Children of a UI component are made as UI nodes, and children of any other
                    // component as plain objects.
                    bool ui = component.transform is RectTransform;
                    GameObject Child() => ui ? Ui.Node(field.Name, component.transform) : Wire.Object(field.Name, component.transform);
                    // Sprites become placeholder art named after the field, GameObject and
                    // Transform fields get a new child of that name, the listed component types
                    // get a child carrying that component, and a PhysicsMaterial2D is made in
                    // code; fields of any other type are left as they are.
                    if (ft == typeof(Sprite))
                        field.SetValue(component, Ui.Art(field.Name));
                    else if (ft == typeof(GameObject))
                        field.SetValue(component, Child());
                    else if (ft == typeof(Transform) || ft == typeof(RectTransform))
                        field.SetValue(component, Child().transform);
                    else if (ft == typeof(Button))
                        field.SetValue(component, Ui.Button(component.transform, field.Name));
                    else if (ft == typeof(Image))
                        field.SetValue(component, Ui.Image(component.transform, field.Name, field.Name));
                    else if (ft == typeof(TextMeshProUGUI))
                        field.SetValue(component, Ui.Text(component.transform, field.Name));
                    else if (new[] {typeof(AudioSource), typeof(ParticleSystem), typeof(SpriteRenderer), typeof(Camera), typeof(RawImage)}.Contains(ft))
                        field.SetValue(component, Child().AddComponent(ft));
                    else if (ft == typeof(PhysicsMaterial2D))
                        field.SetValue(component, new PhysicsMaterial2D {name = field.Name});
                }
            }
        }
    }
}
