// The host's part, played here in Unity's place: builds the two scenes in code as the scene files would
// hold them, and turns command lines into frames, held keys, button clicks and printed values.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Includes private and static members so Value can read script fields that are not public,
    /// such as NewWander.playerInSight in the tests.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    // Registers the scenes in build order and loads scene 0.
    public static void Start()
    {
        // Clearing first lets Start run again, as each test does, without registering the scenes
        // twice; the list index is the build index that Engine.Load and Application.LoadLevel
        // take, so 0 is Menu and 1 is Level.
        Engine.Scenes.Clear();
        Engine.Scenes.Add(Menu);
        Engine.Scenes.Add(Level);
        // Time scale, the quit flag and held keys are static and would otherwise carry over from
        // an earlier run, such as a time scale of 0 left by a pause.
        Time.timeScale = 1;
        Application.quitting = false;
        Input.Hold(new KeyCode[0]);
        Engine.Load(0);
    }

    static void Menu()
    {
        MainMenu menu = new GameObject("Menu").AddComponent<MainMenu>();
        menu.ControlPanel = new GameObject("ControlPanel");
        menu.StoryPanel = new GameObject("StoryPanel");
    }

    static void Level()
    {
        NavMesh.min = new Vector3(-60, 0, -60);
        NavMesh.max = new Vector3(60, 0, 60);

        // The player starts 30 units from the enemy at the origin, outside the enemy's trigger
        // sphere, since 30 is more than its radius 20 plus the controller's 0.5.
        GameObject player = Place("Player", 0, 0, -30);
        player.tag = "Player";
        CharacterController controller = player.AddComponent<CharacterController>();
        controller.height = 2;
        controller.radius = 0.5f;
        player.AddComponent<CharacterMotor>();
        player.AddComponent<MouseLook>();
        SprintAndCrouchComponent sprint = player.AddComponent<SprintAndCrouchComponent>();

        new GameObject("Main Camera").AddComponent<MouseLook>();

        GameObject canvas = new GameObject("Canvas") { tag = "UICanvas" };
        canvas.AddComponent<ControlsUI>().panel = new GameObject("ControlsPanel");
        canvas.AddComponent<Pause>().panel = new GameObject("PausePanel");
        GameOverScript gameOver = canvas.AddComponent<GameOverScript>();
        gameOver.DeathPanel = new GameObject("DeathPanel");
        gameOver.VictoryPanel = new GameObject("VictoryPanel");

        // Adding a RectTransform replaces the object's own Transform, so StaminaBar.transform is
        // this bar and the tests read its position through that path.
        RectTransform bar = new GameObject("StaminaBar").AddComponent<RectTransform>();
        bar.position = new Vector3(200, 20, 0);
        bar.rect.width = 100;
        sprint.StaminaTransform = bar;
        sprint.StealthDim = new GameObject("StealthDim");
        sprint.Torch = new GameObject("Torch");

        GameObject enemy = Place("Enemy", 0, 0, 0);
        enemy.AddComponent<NavMeshAgent>();
        Sphere(enemy, 20, true);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<AudioSource>();
        enemy.AddComponent<NewWander>().killSound = new AudioClip("kill");

        GameObject cover = Place("Cover", 0, 0, 4);
        Sphere(cover, 2, true);
        cover.AddComponent<StealthElement>();

        // A solid collider, unlike the trigger spheres, blocks Physics.Raycast; it sits between
        // the enemy and the point (6, 0, 6) on the same diagonal.
        Sphere(Place("Rock", 3, 0, 3), 1, false);

        GameObject exit = Place("Exit", 0, 0, -60);
        Sphere(exit, 2, true);
        exit.AddComponent<AudioSource>();
        exit.AddComponent<ExitPortal>().victoryClip = new AudioClip("victory");
    }

    static GameObject Place(string name, float x, float y, float z)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, z);
        return gameObject;
    }

    static void Sphere(GameObject gameObject, float radius, bool isTrigger)
    {
        SphereCollider collider = gameObject.AddComponent<SphereCollider>();
        collider.radius = radius;
        collider.isTrigger = isTrigger;
    }

    // Runs one command line; false once the run is over.
    public static bool Run(string line)
    {
        // A blank line gives no words, so FirstOrDefault is null, no case matches and only the
        // quit flag is returned.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
            case "hold":
                // Keys come from the third word on, so a wait holds nothing, and Enum.Parse throws
                // on a name that is not a KeyCode. Holding the same set again each frame makes
                // GetKeyDown true only on the first frame of a hold.
                KeyCode[] keys = words.Skip(2).Select(Enum.Parse<KeyCode>).ToArray();
                for (int frame = 0; frame < int.Parse(words[1]) && !Application.quitting; frame++)
                {
                    Input.Hold(keys);
                    Engine.Frame();
                }
                break;
            case "click":
                // Takes the first component anywhere in the scene whose type name matches and
                // calls a public parameterless method on it by name, as a button would; a missing
                // script or method throws.
                object script = Engine.Objects.SelectMany(o => o.components).First(c => c.GetType().Name == words[1]);
                script.GetType().GetMethod(words[2]).Invoke(script, null);
                break;
            case "goto":
                GameObject.FindGameObjectWithTag("Player").transform.position =
                    new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
                break;
            case "print":
                string path = string.Join(" ", words.Skip(1));
                Console.WriteLine(path + " = " + Value(path));
                break;
            case "quit":
                return false;
        }
        return !Application.quitting;
    }

    // Follows a path from an object's name (or Time) through component type names, fields and properties.
    public static object Value(string path)
    {
        string[] names = path.Split('.');
        // The first name is an object's name, matched among all objects whether active or not, or
        // Time, whose members are static and so are read with a null target.
        object value = names[0] == "Time" ? null : Engine.Objects.First(o => o.name == names[0]);
        Type type = names[0] == "Time" ? typeof(Time) : value.GetType();
        foreach (string name in names.Skip(1))
        {
            // A component whose type name matches wins over a member of that name; for
            // Player.CharacterMotor.movement.maxForwardSpeed the steps give the component, then
            // its movement field, then that object's field. A name that is neither field nor
            // property throws.
            Component component = (value as GameObject)?.components.FirstOrDefault(c => c.GetType().Name == name);
            FieldInfo field = type.GetField(name, Members);
            value = component ?? (field != null ? field.GetValue(value) : type.GetProperty(name, Members).GetValue(value));
            type = value?.GetType();
        }
        return value;
    }

    static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null && Run(line)) { }
    }
}
