// The example host's scene: it plays the part of the Unity scene that would hold src/'s scripts, building the objects
// and setting their inspector fields as a level would. Two rooms of 20 x 12 units side by side on one ground.
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExampleScene
{
    /// <summary>
    /// These are physics layer indices; the magnet components get them as bit masks, 1 &lt;&lt;
    /// layer, so SCubeLayer 7 becomes mask 128 and GroundLayer 6 becomes 64.
    /// </summary>
    public const int GroundLayer = 6, SCubeLayer = 7, NCubeLayer = 8, PlayerLayer = 9;

    public readonly GameObject player;
    public readonly Rigidbody2D body;
    public readonly PlayerMag mag;
    public readonly PlayerMag_Rb magRb;
    public readonly PlayerFollowObjectsManager carry;
    public readonly PlayerLifeAndReset life;
    public readonly Animator playerAnimator;
    public readonly MagneticBlockVisual sCubeFar, nCube, sCube;
    public readonly ObjectHighlighter highlighter;
    /// <summary>
    /// ExampleHost reports highlight=true only while SCube's SpriteRenderer holds this same
    /// Material instance.
    /// </summary>
    public readonly Material highlightMaterial = new Material("Highlight");
    public readonly Battery freeBattery, socketBattery;
    public readonly BatteryHolder fullHolder, emptyHolder;
    public readonly GameObject doorVisual, platformVisual, fieldBeam, checkPointImage, unlockImage, switchImage;
    public readonly MagField field;
    public readonly CheckPoint checkPoint;
    public readonly ObItemMagUp magUp;
    public readonly Camera camera;
    public readonly GrayscaleEffectController grayscale;
    public readonly Material grayscaleMaterial = new Material("GrayscaleVision");
    public readonly VolumeLayerSwitch music;
    public readonly AudioClip deathSound = Clip("Death", 1), saveSound = Clip("Save", 1), unlockSound = Clip("Unlock", 1), switchSound = Clip("Switch", 1);

    // rbVariant: the player carries the force-pull PlayerMag_Rb instead of PlayerMag.
    public ExampleScene(bool rbVariant)
    {
        SceneManager.NewScene();
        // The ground is 60 wide and centred at x=20, so it spans x -10 to 50, under both rooms (0
        // to 20 and 20 to 40); with height 1 at y=-0.5, its top edge is y=0.
        Box(Make("Ground", 20f, -0.5f, GroundLayer), 60f, 1f, false);

        // At y=0.51 the player's 1 x 1 box has its bottom at 0.01, just above the ground's top at
        // 0; the cubes use the same height.
        player = Make("Player", 10f, 0.51f, PlayerLayer);
        player.tag = "Player";
        body = player.AddComponent<Rigidbody2D>();
        Box(player, 1f, 1f, false);
        player.AddComponent<SpriteRenderer>();
        playerAnimator = player.AddComponent<Animator>();
        player.AddComponent<PlayerMove>();
        // Only one of mag and magRb is set and the other stays null. ExampleHost picks its state
        // text by whether mag is null, and only PlayerMag gets the death sound and the grayscale
        // controller.
        if (rbVariant)
        {
            magRb = player.AddComponent<PlayerMag_Rb>();
            magRb.sCubeLayer = 1 << SCubeLayer;
            magRb.nCubeLayer = 1 << NCubeLayer;
            magRb.groundLayer = 1 << GroundLayer;
        }
        else
        {
            mag = player.AddComponent<PlayerMag>();
            mag.sCubeLayer = 1 << SCubeLayer;
            mag.nCubeLayer = 1 << NCubeLayer;
            mag.groundLayer = 1 << GroundLayer;
            mag.deathSound = deathSound;
        }
        carry = player.AddComponent<PlayerFollowObjectsManager>();
        // CarryPoint sits 0.9 above the player's centre, at (10, 1.41) at start, and keeps that
        // offset as the player moves.
        carry.targetPos = Child(player, "CarryPoint", 0f, 0.9f).transform;
        life = player.AddComponent<PlayerLifeAndReset>();

        // The player starts at x=10, so SCube Far is 7 units to its left, NCube 4 to its left and
        // SCube 4 to its right; each cube's layer matches its polarity.
        sCubeFar = Cube("SCube Far", 3f, SCubeLayer, Polarity.S);
        nCube = Cube("NCube", 6f, NCubeLayer, Polarity.N);
        sCube = Cube("SCube", 14f, SCubeLayer, Polarity.S);
        highlighter = sCube.gameObject.AddComponent<ObjectHighlighter>();
        highlighter.highlightMaterial = highlightMaterial;

        freeBattery = NewBattery("Battery 1", 16f, 0.5f, 1);
        fullHolder = Holder("Socket 1", 18f);
        // Battery 2 is made at (18, 2.5), the world position of Socket 1's DockPoint (18, 0.5 plus
        // 2), and is set as that socket's battery; Socket 2 at x=22 starts empty.
        socketBattery = NewBattery("Battery 2", 18f, 2.5f, 2);
        fullHolder.battery = socketBattery.gameObject;
        emptyHolder = Holder("Socket 2", 22f);

        Door door = Item<Door>("Door", 19.5f, 1f, 1f, 2f);
        door.holder = fullHolder;
        // Socket 1 starts with Battery 2, whose capacity of 2 is the figure demanded here; the
        // platform below demands 1, the capacity of Battery 1.
        door.demandBatteryCapacity = 2;
        doorVisual = Child(door.gameObject, "DoorImage", 0f, 0f);
        door.visualRoot = new[] { doorVisual };
        Platform platform = Item<Platform>("Platform", 23.5f, 3f, 1f, 0.2f);
        platform.holder = emptyHolder;
        platform.demandBatteryCapacity = 1;
        platformVisual = Child(platform.gameObject, "PlatformImage", 0f, 0f);
        platform.visualRoot = new[] { platformVisual };
        field = Item<MagField>("MagField", 25.5f, 3f, 2f, 6f);
        field.holder = emptyHolder;
        field.polarity = Polarity.N;
        fieldBeam = Child(field.gameObject, "Beam", 0f, 0f);
        // The beam starts hidden; ExampleHost reports beam= from its activeSelf.
        fieldBeam.SetActive(false);
        field.visualObject = fieldBeam;

        checkPoint = Item<CheckPoint>("CheckPoint", 28f, 0.5f, 1f, 1f);
        // The RespawnPoint is 0.01 above the checkpoint's centre, at world (28, 0.51), the same
        // height the player starts at.
        checkPoint.checkPoint = Child(checkPoint.gameObject, "RespawnPoint", 0f, 0.01f).transform;
        checkPoint.saveClip = saveSound;
        checkPoint.Image = checkPointImage = Child(checkPoint.gameObject, "Flag", 0f, 0.5f);
        // The unlock items and the MagUp item sit at x=31, 34 and 37, in the second room.
        ItemUnlock unlock = Item<ItemUnlock>("ItemUnlock", 31f, 0.5f, 1f, 1f);
        unlock.Image = unlockImage = Child(unlock.gameObject, "Image", 0f, 0f);
        unlock.AudioClip = unlockSound;
        ItemUnlockSwitch unlockSwitch = Item<ItemUnlockSwitch>("ItemUnlockSwitch", 34f, 0.5f, 1f, 1f);
        unlockSwitch.Image = switchImage = Child(unlockSwitch.gameObject, "Image", 0f, 0f);
        unlockSwitch.AudioClip = unlockSound;
        magUp = Item<ObItemMagUp>("ObItemMagUp", 37f, 0.5f, 1f, 1f);

        // Instance is set by this component's Awake, which runs in the first frame that
        // ExampleHost runs after this constructor, so Instance is unset while the scene is being
        // built.
        new GameObject("WorldStateManager").AddComponent<WorldStateManager>();

        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        // The camera starts at (10, 6), the centre of the first 20 x 12 room; an orthographic size
        // of 6 is half the room height of 12.
        cam.transform.position = new Vector3(10f, 6f, -10f);
        camera = cam.AddComponent<Camera>();
        camera.orthographicSize = 6f;
        CameraRoomFollow2D follow = cam.AddComponent<CameraRoomFollow2D>();
        follow.player = player.transform;
        follow.roomWidth = 20f;
        follow.roomHeight = 12f;
        grayscale = cam.AddComponent<GrayscaleEffectController>();
        grayscale.player = player.transform;
        grayscale.effectMaterial = grayscaleMaterial;
        if (mag != null) mag.grayscaleController = grayscale;

        music = new GameObject("Music").AddComponent<VolumeLayerSwitch>();
        music.introA = Clip("IntroA", 10);
        music.loopA = Clip("LoopA", 20);
        music.introB = Clip("IntroB", 10);
        music.loopB = Clip("LoopB", 20);
        music.switchSFX = switchSound;
        // There are five separate sources on one object: an intro and a loop for each of A and B,
        // plus one for effects. ExampleHost prints the two intro volumes.
        music.introSourceA = music.gameObject.AddComponent<AudioSource>();
        music.loopSourceA = music.gameObject.AddComponent<AudioSource>();
        music.introSourceB = music.gameObject.AddComponent<AudioSource>();
        music.loopSourceB = music.gameObject.AddComponent<AudioSource>();
        music.sfxSource = music.gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Length in samples is seconds times 44100, at 44100 Hz in stereo, so a 10-second intro is
    /// 441000 samples.
    /// </summary>
    private static AudioClip Clip(string name, int seconds) => AudioClip.Create(name, seconds * 44100, 2, 44100, false);

    /// <summary>
    /// Every object made here gets a SpriteRenderer with its own new Material, so no two objects
    /// share a material instance.
    /// </summary>
    private static GameObject Make(string name, float x, float y, int layer)
    {
        GameObject go = new GameObject(name) { layer = layer };
        go.transform.position = new Vector3(x, y, 0f);
        go.AddComponent<SpriteRenderer>().material = new Material("Sprites-Default");
        return go;
    }

    /// <summary>
    /// The child is made at the origin and then parented, which keeps its world position; setting
    /// localPosition afterwards places it at the parent's position plus (x, y).
    /// </summary>
    private static GameObject Child(GameObject parent, string name, float x, float y)
    {
        GameObject go = Make(name, 0f, 0f, 0);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    private static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    private static T Item<T>(string name, float x, float y, float width, float height) where T : Component, new()
    {
        GameObject go = Make(name, x, y, 0);
        Box(go, width, height, true);
        return go.AddComponent<T>();
    }

    private static MagneticBlockVisual Cube(string name, float x, int layer, Polarity polarity)
    {
        GameObject go = Make(name, x, 0.51f, layer);
        Box(go, 1f, 1f, false);
        go.AddComponent<Animator>();
        MagneticBlockVisual visual = go.AddComponent<MagneticBlockVisual>();
        visual.initialPolarity = polarity;
        return visual;
    }

    private static Battery NewBattery(string name, float x, float y, int capacity)
    {
        Battery battery = Item<Battery>(name, x, y, 0.6f, 0.6f);
        battery.capacity = capacity;
        return battery;
    }

    private static BatteryHolder Holder(string name, float x)
    {
        BatteryHolder holder = Item<BatteryHolder>(name, x, 0.5f, 1f, 1f);
        holder.targetPos = Child(holder.gameObject, "DockPoint", 0f, 2f).transform;
        return holder;
    }
}
