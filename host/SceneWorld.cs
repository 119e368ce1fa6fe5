// Start program: builds in code the world part of the game's scene, with blank art: the main camera
// with SmoothFollow and the kill zone, the backgrounds, foregrounds, parallax and themes, the
// platforms (base platform with its ruby) and the three characters. Sizes are in world units; the
// camera shows 5.6 x 10 of them (orthographic size 5, a 720 x 1280 screen).
using UnityEngine;
using static SceneTools;

static partial class Scene
{
    // Layers the scripts test by number.
    const int KillZoneLayer = 8, PlatformLayer = 9, RubyLayer = 10;

    /// <summary>Where the character stands at the start of a round (Player.ResetPlayer) and its size.</summary>
    const float StartX = -1.45f, StartY = -1.6f, CharacterSize = 0.6f;

    /// <summary>The base platform's sprite (4 x 1) scaled by Platforms' largeSize (0.5, 0.7): 2 x 0.7.</summary>
    const float PlatformWidth = 4f, PlatformHeight = 1f;

    static void BuildCamera()
    {
        GameObject go = Make("Main Camera");
        go.transform.position = new Vector3(0, 0, -10);
        go.AddComponent<Camera>().orthographicSize = 5;
        SmoothFollow follow = go.AddComponent<SmoothFollow>();
        // The camera closes about 3% of the distance to the character each frame.
        Set(follow, "dampTime", 0.5f);
        follow.particles = new[] { Make("SnowParticles", go.transform).AddComponent<ParticleSystem>() };

        // The kill zone rides with the camera: below the view (a falling character, falling
        // platforms) and behind its left edge (platforms left behind are recycled), far enough that
        // a whole platform is out of view and the HUD's slide-in (5 units down) does not reach it.
        KillZone(go.transform, "KillZoneBottom", "Bottom", 0, -5.5f, new Vector2(60, 3));
        KillZone(go.transform, "KillZoneBack", "Left", -3.05f, 0, new Vector2(2, 60));
    }

    static void KillZone(Transform camera, string name, string edge, float offsetX, float offsetY, Vector2 size)
    {
        GameObject go = Make(name, camera);
        go.layer = KillZoneLayer;
        Box(go, size.x, size.y, true);
        RePositionWithCam pin = go.AddComponent<RePositionWithCam>();
        SetEnum(pin, "position", edge);
        Set(pin, "offsetX", offsetX);
        Set(pin, "offsetY", offsetY);
    }

    /// <summary>The world under "Gameplay"; platforms and characters under "GameplayElement" (the HUD slides it in).</summary>
    static Player[] BuildWorld()
    {
        Transform gameplay = Make("Gameplay").transform;
        Themes themes = Make("Themes", gameplay).AddComponent<Themes>();
        themes.themes = new[] { Theme("Day"), Theme("Sunset"), Theme("Night") };

        Backgrounds backgrounds = Make("Backgrounds", gameplay).AddComponent<Backgrounds>();
        backgrounds.backgroundParent = backgrounds.gameObject;
        backgrounds.baseBackground = Renderer<Background>("Background", backgrounds.transform, 0, 0, 6, 10, themes.themes[0].background);

        Foregrounds foregrounds = Make("Foregrounds", gameplay).AddComponent<Foregrounds>();
        foregrounds.foregroundParent = foregrounds.gameObject;
        foregrounds.baseForeground = Renderer<Foreground>("Foreground", foregrounds.transform, 0, -4.3f, 6, 1.4f, themes.themes[0].foreground);

        // The far layer follows the character more than the near one, so it scrolls by slower.
        Parallaxer parallaxer = Make("Parallaxer", gameplay).AddComponent<Parallaxer>();
        Set(parallaxer, "parallaxObjects", new[] { Parallax(backgrounds.transform, 25f), Parallax(foregrounds.transform, 10f) });

        Transform element = Make("GameplayElement", gameplay).transform;
        Platforms platforms = Make("Platforms", element).AddComponent<Platforms>();
        platforms.platformParent = platforms.gameObject;
        platforms.basePlatfrom = BasePlatform(platforms.transform, themes.themes[0].platform);

        return new[]
        {
            Character("char1", element, platforms.basePlatfrom, true),
            Character("char2", element, platforms.basePlatfrom, false),
            Character("char3", element, platforms.basePlatfrom, false),
        };
    }

    static Theme Theme(string name)
    {
        return new Theme
        {
            background = BlankSprite(name + "Background"),
            foreground = BlankSprite(name + "Foreground"),
            platform = BlankSprite(name + "Platform"),
        };
    }

    static Parallax Parallax(Transform layer, float factor)
    {
        var parallax = new Parallax();
        Set(parallax, "objectToParallax", layer);
        Set(parallax, "parallaxFactor", factor);
        return parallax;
    }

    /// <summary>A RendererObject with its sprite of width x height units at (x, y).</summary>
    static T Renderer<T>(string name, Transform parent, float x, float y, float width, float height, Sprite sprite) where T : RendererObject
    {
        GameObject go = Make(name, parent, false, x, y);
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite;
        renderer.size = new Vector2(width, height);
        T rendererObject = go.AddComponent<T>();
        Set(rendererObject, "spriteRenderer", renderer);
        Set(rendererObject, "active", true);
        return rendererObject;
    }

    /// <summary>
    /// The base platform, under the starting character's feet: solid box (Platform.collider, which
    /// also meets the kill zone), a layer-9 trigger a little taller (the character's landing), a
    /// ruby on top. Platform.SetScale scales the whole object, so all its boxes follow the size.
    /// </summary>
    static Platform BasePlatform(Transform parent, Sprite sprite)
    {
        float y = StartY - CharacterSize / 2 - 0.7f * PlatformHeight / 2;
        Platform platform = Renderer<Platform>("BasePlatform", parent, StartX - 0.85f, y, PlatformWidth, PlatformHeight, sprite);
        GameObject go = platform.gameObject;
        go.transform.localScale = new Vector3(0.5f, 0.7f, 0.5f);
        platform.platform = go.transform;
        // A moving platform steps range each frame along its wave: 0.01 sways it about 0.6 units.
        platform.range = 0.01f;
        platform.rb = go.AddComponent<Rigidbody2D>();
        platform.rb.isKinematic = true;
        platform.collider = Box(go, PlatformWidth, PlatformHeight, false);
        GameObject top = Make("PlatformTop", go.transform);
        top.layer = PlatformLayer;
        Box(top, PlatformWidth, PlatformHeight * 1.2f, true);
        platform.particles = new[] { Make("PlatformParticles", go.transform) };

        GameObject rubyObject = Make("Ruby", go.transform, false, Ruby.rubyInitialPosition.x, Ruby.rubyInitialPosition.y);
        rubyObject.layer = RubyLayer;
        rubyObject.AddComponent<SpriteRenderer>().size = new Vector2(0.8f, 0.5f);
        Box(rubyObject, 0.8f, 0.5f, true);
        Ruby ruby = rubyObject.AddComponent<Ruby>();
        ruby.rb = rubyObject.AddComponent<Rigidbody2D>();
        ruby.rb.isKinematic = true;
        platform.ruby = ruby;
        return platform;
    }

    /// <summary>
    /// A character: body (its mass sets how far a hold carries it: a 0.4 s hold reaches about 3 units
    /// ahead), box, animator, jet and ruby particles, and the two ray points just under its feet.
    /// It waits kinematic until a round resets it.
    /// </summary>
    static Player Character(string name, Transform parent, Platform basePlatform, bool active)
    {
        GameObject go = Make(name, parent, false, StartX, StartY);
        go.AddComponent<SpriteRenderer>().size = new Vector2(CharacterSize, CharacterSize);
        Player player = go.AddComponent<Player>();
        player.rb = go.AddComponent<Rigidbody2D>();
        player.rb.mass = 0.75f;
        player.rb.isKinematic = true;
        player.rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        player.collider = Box(go, CharacterSize, CharacterSize, false);
        player.animator = go.AddComponent<Animator>();
        player.playerParticle = Make("JetParticles", go.transform).AddComponent<ParticleSystem>();
        player.rubyParticle = Make("RubyParticles", go.transform).AddComponent<ParticleSystem>();
        float feet = -CharacterSize / 2 - 0.01f;
        player.leftRayPoint = Make("LeftRayPoint", go.transform, false, -0.2f, feet).transform;
        player.rightRayPoint = Make("RightRayPoint", go.transform, false, 0.2f, feet).transform;
        player.basePlatform = basePlatform;
        player.flySound = go.AddComponent<AudioSource>();
        go.SetActive(active);
        return player;
    }

    static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }
}
