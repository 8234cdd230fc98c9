/*
 * Builds a game scene by hand from the engine's components and then plays it from typed commands.
 * Build loads the config assets and registers them in the Container. BuildScene then creates each
 * object, links the objects through fields and reflection, and lays the starting island. Start
 * must run before any command: it runs the first frame and then initialises player progress.
 * Execute passes each line to Run, which dispatches on the command name plus its argument count.
 * After a successful command, other than `screen` or `wait`, Execute runs one more frame, and a
 * failed command prints its message instead.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.UI;
using Cubes.Craft;
using Cubes.prototype;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.Marker;
using DRARITEC.Cubes.Purchases;
using DRARITEC.Cubes.UI;
using DRARITEC.Cubes.UI.Dreams;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using Newtonsoft.Json;
using Statistics;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// Does the engine's part: builds the scene, runs its frames and turns the player's typed
    /// gestures into touches.
    /// </summary>
    public partial class Game
    {
        /// <summary>
        /// The flag is static, so statistics start once per process even when Build runs again;
        /// Build resets Frames but not this flag.
        /// </summary>
        private static bool _statisticsStarted;

        /// <summary>
        /// The Container holds the instances that Build registers: global config, tutorial steps,
        /// player progress, recipes and products.
        /// </summary>
        public Container Container;
        public PlayerProgress PlayerProgress;
        public GlobalConfig GlobalConfig;
        public Camera Camera;
        public CellsContainer Cells;
        public GameController GameController;
        public CameraGroup CameraGroup;
        public InputController Input;
        public GroundBorderManager GroundBorder;
        public UIController UI;
        public PanelsController Panel;
        public DreamsController Dreams;
        public CameraControlJoystick Joystick;
        public DragController DragController;
        public InappController Inapp;
        public TutorialController Tutorial;

        /// <summary>
        /// The scene, with the tutorial of that steps file, or the shipped one.
        /// </summary>
        public static Game Build(string stepsPath = null)
        {
            // Frame state is reset before any of this game's components are created.
            Frames.Reset();
            var game = new Game { Container = new Container(), PlayerProgress = new PlayerProgress() };
            game.GlobalConfig = Resources.Load<GlobalConfig>(nameof(GlobalConfig));
            // With no path, the shipped TutorialSteps asset is used; otherwise the whole file is
            // read and deserialized, so a missing file or bad JSON throws here.
            var steps = stepsPath == null ? Resources.Load<TutorialStepsContainer>("TutorialSteps")
                : JsonConvert.DeserializeObject<TutorialStepsContainer>(File.ReadAllText(stepsPath));
            // Registration comes before BuildScene, so every config instance is in the Container
            // before any component exists.
            game.Container.RegisterInstance(game.GlobalConfig).RegisterInstance(steps).RegisterInstance(game.PlayerProgress)
                .RegisterInstance(Resources.Load<RecipiesContainer>("Recipies")).RegisterInstance(Resources.Load<ConfigProducts>(nameof(ConfigProducts)));
            game.BuildScene();
            return game;
        }

        private void BuildScene()
        {
            Camera = new GameObject("Camera").AddComponent<Camera>();
            // The camera starts ten units up, above column (2, 2).
            Camera.transform.position = new Vector3(2, 10, 2);
            Cells = new GameObject("Cells").AddComponent<CellsContainer>();
            GameController = new GameObject("GameController").AddComponent<GameController>();
            CameraGroup = new GameObject("CameraGroup").AddComponent<CameraGroup>();
            // CameraGroup is handed the camera directly.
            CameraGroup.Camera = Camera;
            Input = new GameObject("Input").AddComponent<InputController>();

            // The extension marker carries a Button, its controller and a locator, and the locator
            // is pointed at the marker's own transform.
            var extentionMarker = new GameObject("ExtentionMarker", typeof(Button), typeof(ExtentionMarkerController), typeof(LocatorExtentionMarker));
            extentionMarker.transform.position = new Vector3(5, 0, 2);
            Locator(extentionMarker, "_markerTransform", extentionMarker.transform);
            GroundBorder = new GameObject("GroundBorder").AddComponent<GroundBorderManager>();
            GroundBorder.ExtentionMarker = extentionMarker.GetComponent<ExtentionMarkerController>();

            UI = new GameObject("UI").AddComponent<UIController>();
            UI.WindowPrefabs.Add(WindowPrefab(nameof(TutorialWindow), typeof(TutorialWindow)));
            // The recipe window is registered under the name "ReceiptWindow"; its unknown-object
            // icon is a child placed 500 units above it and is set into the locator's private
            // field.
            var receiptWindow = WindowPrefab("ReceiptWindow", typeof(Button), typeof(RecipeWindow), typeof(LocatorUiWindow));
            var unknownIcon = GameObject.Prefab("UnknownIcon", typeof(RectTransform));
            unknownIcon.transform.SetParent(receiptWindow.transform);
            unknownIcon.transform.localPosition = new Vector3(0, 500);
            Locator(receiptWindow.gameObject, "_unknowObjectIcon", unknownIcon.transform);
            UI.WindowPrefabs.Add(receiptWindow);
            UI.WindowPrefabs.Add(WindowPrefab(nameof(BubleWindow), typeof(Button), typeof(BubleWindow)));
            // The subscription window is a plain Window under the name that PurchaseHelper gives.
            UI.WindowPrefabs.Add(WindowPrefab(PurchaseHelper.SubscriptionWindow, typeof(Button), typeof(Window)));

            Panel = new GameObject("Panel", typeof(RectTransform)).AddComponent<PanelsController>();
            Dreams = new GameObject("Dreams").AddComponent<DreamsController>();
            // These UI objects are live objects placed in screen units; each gets a 200 by 200
            // RectTransform from UIObject.
            var dreamMap = UIObject("DreamMap", new Vector3(120, 1800), typeof(Button), typeof(DreamMap), typeof(LocatorDream));
            Locator(dreamMap, "_locator", dreamMap.transform);
            Joystick = UIObject("Joystick", new Vector3(900, 400), typeof(Button), typeof(CameraControlJoystick)).GetComponent<CameraControlJoystick>();
            var recycleBin = UIObject("RecycleBin", new Vector3(540, 1750), typeof(Button), typeof(RecycleBin));
            // The recycle bin starts hidden.
            recycleBin.SetActive(false);

            // The marker is a prefab: DragController instantiates a copy of it for each drag.
            var marker = GameObject.Prefab("Marker", typeof(Button), typeof(MarkerController), typeof(LocatorMarker));
            var ufo = GameObject.Prefab("Ufo", typeof(Button));
            ufo.transform.SetParent(marker.transform);
            // The Ufo is a button child set one unit above the marker and is handed to the
            // MarkerController.
            ufo.transform.localPosition = new Vector3(0, 1, 0);
            marker.GetComponent<MarkerController>().Ufo = ufo.transform;
            Locator(marker, "_locator", marker.transform);
            DragController = new GameObject("DragController").AddComponent<DragController>();
            DragController.MarkerPrefab = marker.GetComponent<MarkerController>();
            DragController.RecycleBin = recycleBin.GetComponent<RecycleBin>();

            Inapp = new GameObject("Inapp").AddComponent<InappController>();
            new GameObject("SceneController").AddComponent<SceneController>();
            new GameObject("StatisticCubeInfo").AddComponent<StatisticCubeInfo>();
            Tutorial = new GameObject("Tutorial").AddComponent<TutorialController>();
            // The island is laid last, because LayIsland needs GameController, GroundBorder and
            // GlobalConfig to be set.
            LayIsland();
        }

        /// <summary>
        /// Grass over the whole ground, a sand hill in one corner with a tree on it, and a cube.
        /// </summary>
        private void LayIsland()
        {
            // Grass fills a square at y 0 whose side is the current expanse, so an expanse of 5
            // lays 25 tiles.
            for (int x = 0; x < GroundBorder.CurrentExpanseValue; x++)
            for (int z = 0; z < GroundBorder.CurrentExpanseValue; z++)
                Place("TER001_GRASS", x, 0, z);
            // The sand is a 2 by 2 block on layer 1 over columns 3 and 4, with the tree on the
            // sand at (4, 2, 4).
            foreach (var (x, z) in new[] { (3, 3), (4, 3), (3, 4), (4, 4) })
                Place("TER002_SAND", x, 1, z);
            Place("OBJ_TREE", 4, 2, 4);
            // The cube stands on the grass above column (0, 4).
            Place("CUB_EARTH", 0, 1, 4);
        }

        private void Place(string prefabName, int x, int y, int z)
        {
            // The prefab name is looked up in GlobalConfig, and an unknown name passes null data
            // on to PlaceDragObject.
            GameController.PlaceDragObject(GlobalConfig.GetDragElementDataByPrefabName(prefabName), new IntVector3(x, y, z));
        }

        private static Window WindowPrefab(string name, params Type[] components)
        {
            // The RectTransform is always first in the list, followed by the window's own
            // components.
            var window = GameObject.Prefab(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            window.transform.position = new Vector3(540, 960);
            // GetComponent<Window> also finds subclasses, such as RecipeWindow, and returns null
            // when no Window is present.
            return window.GetComponent<Window>();
        }

        private static GameObject UIObject(string name, Vector3 position, params Type[] components)
        {
            var gameObject = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            gameObject.transform.position = position;
            ((RectTransform)gameObject.transform).sizeDelta = new Vector2(200, 200);
            return gameObject;
        }

        private static void Locator(GameObject gameObject, string field, Transform target)
        {
            // A missing locator makes GetComponent return null, so the next line throws.
            var locator = gameObject.GetComponent<TutorialLocatorBase>();
            locator.LocatorId = gameObject.name;
            // The private instance field is set by reflection; a misspelt field name makes
            // GetField return null, and SetValue then throws.
            locator.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(locator, target);
        }

        /// <summary>
        /// The first frame, then the player's progress.
        /// </summary>
        public void Start()
        {
            if (!_statisticsStarted)
                new StatisticsInitializer().Init();
            _statisticsStarted = true;
            // The first frame runs before PlayerProgress.Init.
            Frames.Run();
            PlayerProgress.Init();
        }

        /// <summary>
        /// Runs one command and a frame after it; wrong or refused input prints one line and
        /// changes nothing.
        /// </summary>
        public void Execute(string line)
        {
            // Empty entries are dropped, so runs of spaces count as one separator and a blank line
            // does nothing.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            string error;
            try
            {
                error = Run(words[0], words.Skip(1).ToArray());
            }
            catch (FormatException)
            {
                error = "Not a number in: " + line;
            }
            // An error runs no frame. `screen` only reads the scene, and `wait` runs its own
            // frames.
            if (error != null)
                Console.WriteLine(error);
            else if (words[0] != "screen" && words[0] != "wait")
                Frames.Run();
        }

        private string Run(string command, string[] args)
        {
            // The invariant culture makes "1.5" parse the same on every machine.
            float Number(int i) => float.Parse(args[i], CultureInfo.InvariantCulture);
            // The cast truncates toward zero, so "2.9" gives column 2 and "-0.5" gives 0; y is
            // always 0.
            IntVector3 Column(int first) => new IntVector3((int)Number(first), 0, (int)Number(first + 1));
            IntVector3 Index() => new IntVector3((int)Number(0), (int)Number(1), (int)Number(2));
            // The key pairs the name with the argument count, so "tap 3 0 2" gives "tap/3", "tap
            // Play" gives "tap/1", and a wrong count falls to the default case.
            switch (command + "/" + args.Length)
            {
                case "wait/1":
                    // The wait is counted in tenths, so "wait 1" runs 10 frames and "wait 0.3"
                    // runs 3; zero or a negative number runs none.
                    for (var frames = Math.Round(Number(0) / 0.1); frames > 0; frames--)
                        Frames.Run();
                    return null;
                case "drag/3":
                    // The icon must belong to the category shown, so a tab command may be needed
                    // first.
                    var icon = Panel.Icons.FirstOrDefault(i => i.Data.PrefabName == args[0] && i.CategoryData.Type == Panel.CurrentCategory.Value);
                    if (icon == null)
                        return "No icon " + args[0] + " in the category shown";
                    return DragController.StartDrag(icon, Column(1)) ? null : "The drag is refused";
                case "hold/3":
                    // A column outside the grid gives null through the null-conditional, which
                    // gives the same message as an empty cell.
                    var held = Cells[Index()]?.CellObject;
                    if (held == null)
                        return "Nothing stands there";
                    return DragController.StartDrag(held) ? null : "The drag is refused";
                case "move/2":
                    return DragController.MoveMarker(Column(0)) ? null : "No marker, or no such column";
                case "tap/1":
                    // FindObjectsOfType finds only active buttons, and invoking onClick directly
                    // ignores whether the button is interactable.
                    var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == args[0]);
                    if (button == null)
                        return "No button " + args[0];
                    button.onClick.Invoke();
                    return null;
                case "tap/3":
                    return Input.TapCell(Index()) ? null : "No such cell";
                case "tab/1":
                    // Enum.TryParse also accepts numbers, so "99" parses; IsDefined then rejects
                    // any value with no named member.
                    if (!Enum.TryParse(args[0], out ElementTypes type) || !Enum.IsDefined(type))
                        return "No category " + args[0];
                    return Panel.SelectCategory(type) ? null : "The category is locked";
                case "pinch/1":
                case "twist/1":
                case "pan/2":
                    // The gesture starts, holds for one frame and then ends, and Execute runs a
                    // further frame afterward.
                    var moved = command == "pinch" ? Input.Pinch(Number(0)) : command == "twist" ? Input.Twist(Number(0)) : Input.Pan(Number(0), Number(1));
                    if (!moved)
                        return "The camera does not move now";
                    Frames.Run();
                    Input.EndGesture();
                    return null;
                case "stick/2":
                    // The stick is held for one frame and then released, like the camera gestures.
                    if (!Joystick.Drag(new Vector2(Number(0), Number(1))))
                        return "The joystick is blocked";
                    Frames.Run();
                    Joystick.Release();
                    return null;
                case "buy/1":
                    // The product id must exist in ConfigProducts before BuyProduct is called.
                    if (!Container.Resolve<ConfigProducts>().Products.Any(p => p.Id == args[0]))
                        return "No product " + args[0];
                    Inapp.BuyProduct(args[0]);
                    return null;
                case "screen/0":
                    Console.WriteLine(Describe());
                    return null;
                default:
                    return "Unknown command: " + string.Join(" ", new[] { command }.Concat(args));
            }
        }
    }
}
