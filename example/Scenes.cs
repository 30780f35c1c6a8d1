/*
 * Scene builders are registered with Headless by name, and each is wrapped so that Wire runs right
 * after the build. The menu, about, reset and help scenes are fixed. The game scenes come from the
 * levels of GameData's two maps: one registration for each distinct game scene, building a Level
 * from the animals whose gameScene matches. The shared parts (camera, panels, controllers) are set
 * up first, and what they depend on is assigned before Wire, so Wire does not replace it with
 * placeholder children.
 */
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

/// <summary>
/// The scenes, built as their scene files would lay them out: the camera first, then
/// GameController, QuestController, UIController and the rest, in the order their Awakes need.
/// </summary>
public partial class Host
{
    /// <summary>
    /// One panel in world units. The camera's orthographic size is half the height, 5.4, so one
    /// panel fills the view vertically.
    /// </summary>
    const float panelWidth = 19.2f, panelHeight = 10.8f;

    void RegisterScenes()
    {
        Register("menu", Menu);
        Register("about", About);
        Register("reset", Reset);
        Register("help", Help);
        // Animals of map1's levels, then map2's, in level order. An animal unlocked by several
        // levels appears once for each.
        var animals = GameData.Instance.map1.levels.Concat(GameData.Instance.map2.levels).Select(l => l.unlockedAnimal).ToList();
        // Distinct registers each game scene only once.
        foreach (var scene in animals.Select(a => a.gameScene).Distinct())
        {
            // The filter keeps level order, and Level puts animal a on panel a. With three panels,
            // a scene can hold at most three animals.
            Register(scene.sceneName, () => Level(animals.Where(a => a.gameScene == scene).ToList()));
        }
    }

    void Register(string sceneName, System.Action build)
    {
        Headless.RegisterScene(sceneName, () =>
        {
            build();
            // Wire runs after the build, so built holds exactly this scene's components.
            Wire();
        });
    }

    void Camera()
    {
        var go = Obj("Main Camera");
        // z -10 keeps the camera in front of objects at z 0.
        go.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(go).orthographicSize = panelHeight * 0.5f;
        Add<ProCamera2D>(go);
    }

    /// <summary>Camera panels at the given points, in index order.</summary>
    List<CameraPosition> Panels(params Vector2[] points)
    {
        var root = Make<CameraPositions>("Panels");
        // Panels are added with fill false, so Wire neither overrides nor fills their neighbour
        // links. Only the links the caller sets exist, and the rest stay null.
        return points.Select((p, i) => Add<CameraPosition>(Obj("Panel " + i, root.transform, p.x, p.y), false)).ToList();
    }

    void Controllers()
    {
        // The help marker is assigned before Wire, so it is not replaced by an empty child.
        Add<GameController>(Obj("GameController")).helpMarker = HelpMarker();
        var quests = Make<QuestController>("QuestController");
        var found = Make<AudioPlayRandom>("foundAudio", quests.transform);
        // GetComponent must find an AudioSource here, and this builder adds none, so one has to
        // come with AudioPlayRandom.
        found.GetComponent<AudioSource>().playOnAwake = false;
        found.audioClips = new List<AudioClip> { Resources.Load<AudioClip>("Found 1"), Resources.Load<AudioClip>("Found 2"), Resources.Load<AudioClip>("Found 3") };
        quests.foundAudio = found;
        quests.foundAudioAll = Sound("foundAudioAll", quests.transform, "All found");
        quests.audioQuestCompleted = Sound("audioQuestCompleted", quests.transform, "Quest completed");
        quests.audioQuestActivated = Sound("audioQuestActivated", quests.transform, "Quest activated");

        var ui = Make<UIController>("UIController");
        var controls = Obj("controls", ui.transform);
        ui.controls = controls;
        // The buttons sit near the panel's edges: ±8.5 against a half-width of 9.6, and ±4.5
        // against a half-height of 5.4.
        ui.leftButton = Btn("leftButton", controls.transform, ui.MoveCameraLeft, -8.5f, 0);
        ui.rightButton = Btn("rightButton", controls.transform, ui.MoveCameraRight, 8.5f, 0);
        ui.topButton = Btn("topButton", controls.transform, ui.MoveCameraTop, 0, 4.5f);
        ui.downButton = Btn("downButton", controls.transform, ui.MoveCameraDown, 0, -4.5f);
        ui.closeButton = Btn("closeButton", controls.transform, ui.OpenMenu, -8.5f, 4.5f);
        // completedButton opens the menu, as closeButton does.
        ui.completedButton = Btn("completedButton", controls.transform, ui.OpenMenu, 8.5f, 4.5f);
        ui.helpButton = Btn("helpButton", controls.transform, ui.OpenHelp, 8.5f, -4.5f);
        ui.cheatButton = Btn("cheatButton", controls.transform, ui.FindAllObjects, -8.5f, -4.5f);
        ui.counter = Make<CanvasGroup>("counter", controls.transform, 0, 4.5f);
        ui.counterLabel = Make<UnityEngine.UI.Text>("counterLabel", ui.counter.transform);
        ui.counterIcon = Make<UnityEngine.UI.Image>("counterIcon", ui.counter.transform);
        ui.doubleClickHelp = Obj("doubleClickHelp", ui.transform);
        Btn("CloseDoubleClickHelp", ui.doubleClickHelp.transform, ui.CloseDoubleClickHelp);
        // A linear curve from (0, 0) to (1, 1).
        ui.foundAnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    }

    HelpMarker HelpMarker()
    {
        var marker = Make<HelpMarker>("Help marker");
        marker.graphics = Make<SpriteRenderer>("Help marker graphics", marker.transform);
        marker.movementDuration = 1.5f;
        return marker;
    }

    void Menu()
    {
        Camera();
        // Two side-by-side panels, linked both ways so the left and right buttons can move between
        // them.
        var panels = Panels(new Vector2(0, 0), new Vector2(panelWidth, 0));
        panels[0].positionRight = panels[1];
        panels[1].positionLeft = panels[0];
        Controllers();
        Add<VirtualCursor>(Add<RectTransform>(Obj("Virtual cursor")).gameObject);

        // There are three spots per map, so a map may have at most three levels. Map2's animals
        // are shifted one panel width right, putting its second level at (19.2, 2).
        var points = new[] { new Vector2(-5, -1), new Vector2(0, 2), new Vector2(5, -2) };
        foreach (var map in new[] { GameData.Instance.map1, GameData.Instance.map2 })
        {
            for (int i = 0; i < map.levels.Count; i++)
            {
                var type = map.levels[i].unlockedAnimal;
                var go = Obj(type.name, null, points[i].x + (map == GameData.Instance.map2 ? panelWidth : 0), points[i].y);
                var animal = Add<MenuAnimal>(go);
                animal.hiddenObjectType = type;
                animal._animator = Add<Animator>(go);
                animal._spriteRenderer = Add<SpriteRenderer>(go);
                animal.questionMark = Obj(type.name + " question mark", go.transform, 0, 1.5f);
                animal.audioUnlock = Sound(type.name + " unlock sound", go.transform, "Unlock");
            }
        }

        // The buttons stack down from y 4.5 in steps of 1. Their listeners are added below, once
        // MenuController exists.
        var buttons = new[] { "OpenAbout", "OpenReset", "CloseApp", "ResetProgress" }.Select((n, i) => Btn(n, null, null, -8, 4.5f - i)).ToList();
        var menu = Make<MenuController>("MenuController");
        menu.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        menu.persistentAudioSource = Sound("persistentAudioSource", menu.transform, null);
        buttons[0].onClick.AddListener(menu.OpenAbout);
        buttons[1].onClick.AddListener(menu.OpenReset);
        buttons[2].onClick.AddListener(menu.CloseApp);
        buttons[3].onClick.AddListener(menu.ResetProgress);
    }

    void About()
    {
        Camera();
        var about = Make<AboutScreenController>("AboutScreen");
        Btn("Close", about.transform, about.Close);
    }

    void Reset()
    {
        Camera();
        var reset = Make<ResetScreenController>("ResetScreen");
        Btn("ResetProgress", reset.transform, reset.ResetProgress);
        // Close sits one unit below ResetProgress, so look reports the two at different points.
        Btn("Close", reset.transform, reset.Close, 0, -1);
    }

    void Help()
    {
        Camera();
        var help = Make<HelpScreenController>("HelpScreen");
        help.shiftPuzzle = Make<ShiftPuzzle>("Puzzle", help.transform);
        // Solving the puzzle calls help.Completed.
        help.shiftPuzzle.onSolved.AddListener(help.Completed);
        help.closeButton = Btn("closeButton", help.transform, help.BackToGame, -8.5f, 4.5f);
        help.completedButton = Btn("completedButton", help.transform, help.BackToGame, 8.5f, 4.5f);
        help.frames = new List<GameObject> { Obj("Frame 1", help.transform), Obj("Frame 2", help.transform) };
    }

    /// <summary>
    /// A game scene: three linked panels (0 in the middle, 1 to its right, 2 above it), and for each
    /// animal on its own panel its QuestAssigner, QuestLabel, QuestAnimation and six HiddenObjects.
    /// </summary>
    void Level(List<HiddenObjectType> animals)
    {
        Camera();
        // Panel 0 is at the origin, panel 1 to its right and panel 2 above it; the lines below
        // link each pair both ways.
        var panels = Panels(new Vector2(0, 0), new Vector2(panelWidth, 0), new Vector2(0, panelHeight));
        panels[0].positionRight = panels[1];
        panels[1].positionLeft = panels[0];
        panels[0].positionTop = panels[2];
        panels[2].positionDown = panels[0];
        Controllers();

        var flowers = Make<Kvitky>("Flowers", null, 0, -4);
        // The flowers sit at x -2, 0 and 2 under the Flowers object. The animators list must
        // already exist, since it is appended to.
        for (int i = 1; i <= 3; i++) flowers.animators.Add(Add<Animator>(Obj("Flower " + i, flowers.transform, i * 2 - 4, 0)));
        var dots = Make<DotsAnimation>("Dots", null, 0, 3);
        // Dots at x -2.25, -0.75, 0.75 and 2.25.
        for (int i = 1; i <= 4; i++) Obj("Dot " + i, dots.transform, i * 1.5f - 3.75f, 0);
        var leaves = Make<LeafAnimation>("Leaves", null, 0, 5);
        // Leaves at x -3, 0 and 3.
        for (int i = 1; i <= 3; i++) Obj("Leaf " + i, leaves.transform, i * 3 - 6, 0);
        var ambience = Make<AudioPlayRandom>("Ambience");
        ambience.GetComponent<AudioSource>().playOnAwake = false;
        ambience.useRandomTime = true;
        ambience.audioClips = new List<AudioClip> { Resources.Load<AudioClip>("Bird 1"), Resources.Load<AudioClip>("Bird 2"), Resources.Load<AudioClip>("Bird 3") };

        for (int a = 0; a < animals.Count; a++)
        {
            var type = animals[a];
            // Each animal's objects are placed relative to its panel's position.
            var p = panels[a].transform.position;

            var assignerObject = Obj(type.name, null, p.x - 4, p.y - 2);
            Add<Animator>(assignerObject);
            Add<Collider2D>(assignerObject);
            var assigner = Add<QuestAssigner>(assignerObject);
            assigner.type = type;
            assigner.cameraPosition = panels[a];
            assigner.questionMarkPosition = Obj(type.name + " question mark position", assignerObject.transform, 0, 1.5f).transform;
            // Every animal's completion triggers the same flowers and dots.
            assigner.onComplete.AddListener(flowers.Completed);
            assigner.onComplete.AddListener(dots.Activate);

            var labelObject = Obj(type.name + " label", null, p.x - 4, p.y + 1);
            Add<Collider2D>(labelObject);
            Add<QuestLabel>(labelObject).type = type;

            var animationObject = Obj(type.name + " animation", null, p.x + 5, p.y - 3);
            Add<Animator>(animationObject);
            Add<QuestAnimation>(animationObject).type = type;

            for (int i = 0; i < 6; i++)
            {
                // Six objects in a row from p.x-7.5 to p.x+7.5, 3 apart, alternating below and
                // above. Object 0 is at (p.x-7.5, p.y-3.5) and object 1 at (p.x-4.5, p.y+3.5).
                var objectGo = Obj(type.name + " object " + i, null, p.x - 7.5f + i * 3, p.y + (i % 2 == 0 ? -3.5f : 3.5f));
                Add<SpriteRenderer>(objectGo);
                var hidden = Add<HiddenObject>(objectGo);
                hidden.type = type;
                hidden.index = i;
            }
        }
    }
}
