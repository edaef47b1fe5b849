// The host's part: the scene "MainScene" and its prefabs and character assets, built in code in
// place of the engine's scene file. Art is blank placeholder sprites; the values are the
// inspector's.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build makes the prefabs first, then creates the scene's objects in the order they wake, then
/// fills their fields with prefabs, labels, panels and one another; each button it makes goes into
/// Buttons, which Session uses to run typed commands.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Session registers Build under this name and loads the scene by it.
    /// </summary>
    public const string Name = "MainScene";

    /// <summary>Each typed command's button and what the scene wires to it.</summary>
    public static readonly Dictionary<string, (GameObject button, Action click)> Buttons = new Dictionary<string, (GameObject, Action)>();

    /// <summary>The menu canvas's animator: its state tells which group of buttons is on screen.</summary>
    public static Animator MenuAnimator { get; private set; }

    public static void Build()
    {
        // Buttons is static and outlives a scene load, so it is emptied first; otherwise entries
        // from an earlier build could still point at that build's objects.
        Buttons.Clear();

        // Prefabs and assets: not in the scene until instantiated.
        GameObject explosion = Pieces("Explosion", 4);
        GameObject deadBody = Pieces("DeadBody", 3);
        GameObject comic = Prefab(Drawn("Comic", 30, 20, 15, 45));
        comic.AddComponent<Animator>();
        GameObject bonusText = Prefab(new GameObject("BonusText"));
        bonusText.AddComponent<Text>();
        var bonusMovement = bonusText.AddComponent<BonusPointsMovement>();
        bonusMovement.speedX = 20;
        bonusMovement.speedY = 20;
        bonusText.AddComponent<Animator>();

        // Tagged "player" in lower case: Session finds the player by this tag in Status and Look,
        // and Marks draws it as @.
        GameObject characterPrefab = Prefab(Drawn("Player", 18, 18, tag: "player"));
        var movement = characterPrefab.AddComponent<PlayerMovement>();
        movement.deadBodyPrefab = deadBody;
        movement.comicPrefab = comic;
        movement.bonusText = bonusText;
        movement.jumpSpeed = 200;
        movement.sideSpeed = 100;
        movement.slowSideSpeed = 80;
        movement.mass = 1;
        movement.gravityScale = 30;
        // Ids run 1 to 5 in array order with costs from 0 to 1200; only Ghost is given a jump
        // speed, so only it gets differentProperties true, with 40 jump, 60 side and 30 slow side
        // speed, while the others carry zeros.
        Character[] characters =
        {
            MakeCharacter(1, "Cube", 0),
            MakeCharacter(2, "Bean", 150),
            MakeCharacter(3, "Robot", 300),
            MakeCharacter(4, "Ghost", 600, 40, 60, 30),
            MakeCharacter(5, "Star", 1200),
        };

        // After the tag come the current probability, the change parameter, and the minimum and
        // maximum probability. The tag decides Look's mark, and "AlterningTile" is spelled as in
        // Session's Marks. The three moving types share the MovingTile tag and differ in
        // probabilities and in horizontal speed 20, 30 or 40. SpineTile starts at 0 with a range
        // of 0.03 to 0.15.
        Tile[] tiles =
        {
            MakeTile(Tile.TileType.NormalTile, "Tile", 0.55f, 0.92f, 0.25f, 0.55f, explosion),
            MakeTile(Tile.TileType.CloudTile, "CloudTile", 0.08f, 1.2f, 0.05f, 0.2f, explosion),
            MakeTile(Tile.TileType.UselessTile, "UselessTile", 0.06f, 1.2f, 0.04f, 0.15f, explosion),
            MakeTile(Tile.TileType.MovingTile1, "MovingTile", 0.04f, 1.1f, 0.02f, 0.08f, explosion, 20),
            MakeTile(Tile.TileType.MovingTile2, "MovingTile", 0.03f, 1.1f, 0.02f, 0.08f, explosion, 30),
            MakeTile(Tile.TileType.MovingTile3, "MovingTile", 0.02f, 1.15f, 0.01f, 0.08f, explosion, 40),
            MakeTile(Tile.TileType.AlternatingTile, "AlterningTile", 0.05f, 1.1f, 0.03f, 0.12f, explosion),
            MakeTile(Tile.TileType.ColorizeTile, "ColorizeTile", 0.06f, 1f, 0.06f, 0.06f, explosion),
            MakeTile(Tile.TileType.BounceTile, "BounceTile", 0.06f, 1.1f, 0.04f, 0.12f, explosion),
            MakeTile(Tile.TileType.SpineTile, "SpineTile", 0f, 1.3f, 0.03f, 0.15f, explosion),
        };

        // Pencils and shurikens get a box collider and a kinematic Rigidbody2D, which gravity does
        // not move, so their own movement scripts move them.
        GameObject pencil = Prefab(Drawn("Pencil", 40, 10, tag: "Pencil"));
        var pencilMovement = pencil.AddComponent<PencilMovement>();
        pencilMovement.explosion = explosion;
        pencilMovement.minSpeed = 40;
        pencilMovement.maxSpeed = 70;
        pencil.AddComponent<BoxCollider2D>();
        pencil.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

        GameObject shuriken = Prefab(Drawn("Shuriken", 14, 14, tag: "Shuriken"));
        var shurikenMovement = shuriken.AddComponent<ShurikenMovement>();
        shurikenMovement.minHorizontalSpeed = 40;
        shurikenMovement.maxHorizontalSpeed = 70;
        shuriken.AddComponent<BoxCollider2D>();
        shuriken.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

        GameObject blink = Prefab(Drawn("Blink", 16, 16));
        blink.AddComponent<BlinkDestroyer>();
        GameObject donut = Prefab(Drawn("Donut", 12, 12, tag: "Donut"));
        donut.AddComponent<FoodController>().blink = blink;
        // A trigger collider reports contact but does not block, so the player passes through the
        // donut instead of landing on it.
        donut.AddComponent<BoxCollider2D>().isTrigger = true;

        GameObject flower = Prefab(Drawn("Flower", 10, 10));
        flower.AddComponent<FlowerCreation>();
        GameObject bird = Prefab(Drawn("Bird", 8, 6));
        // Bird and bat carry the same FlyingAnimal component and differ only in name; both go to
        // the spawner's animals below.
        bird.AddComponent<FlyingAnimal>();
        GameObject bat = Prefab(Drawn("Bat", 8, 6));
        bat.AddComponent<FlyingAnimal>();
        GameObject cloud = Prefab(Drawn("Cloud", 40, 20));
        cloud.AddComponent<CloudDestroyer>();
        GameObject balloon = Prefab(Drawn("Balloon", 10, 14));
        balloon.AddComponent<BalloonBehaviour>();

        // The scene, in the order its objects wake.
        new GameObject("PreferenceManager").AddComponent<PreferenceManager>();

        // Each sound gets its own child object with an AudioSource (see Source), so an effect does
        // not take over the soundtrack's source.
        var audioObject = new GameObject("AudioManager");
        var audio = audioObject.AddComponent<AudioManager>();
        audio.clips = new[] { new AudioClip("track 1"), new AudioClip("track 2"), new AudioClip("track 3"), new AudioClip("track 4") };
        // The soundtrack source is given no clip, because Source skips null; the four tracks stay
        // in clips.
        audio.soundtrackSource = Source(audioObject, "Soundtrack", null);
        audio.donutPickUpEffectSource = Source(audioObject, "DonutPickUp", "donut pickup");
        audio.jumpEffectSource = Source(audioObject, "Jump", "jump");
        audio.explosionEffectSource = Source(audioObject, "Explosion", "explosion");
        audio.gameOverEffectSource = Source(audioObject, "GameOver", "game over");

        // Camera.main looks for the MainCamera tag, and Session reads the view through
        // Camera.main. At y 100 with half-height 230, the first view spans y -130 to 330, with the
        // ground at y 0 inside it. At z -10 the camera sits in front of the sprites at z 0.
        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(0, 100, -10);
        // The first colour is the camera's starting background, and the same array goes to
        // CameraController.
        Color[] colors = { new Color(0.55f, 0.8f, 0.95f), new Color(0.98f, 0.8f, 0.6f), new Color(0.75f, 0.95f, 0.7f), new Color(0.9f, 0.75f, 0.95f), new Color(1f, 0.95f, 0.6f) };
        var camera = cameraObject.AddComponent<Camera>();
        camera.orthographicSize = 230;
        camera.backgroundColor = colors[0];
        cameraObject.AddComponent<Animator>();
        var cameraController = cameraObject.AddComponent<CameraController>();
        cameraController.backgroundColors = colors;
        // SmoothDamp chases a target only cameraSlowSpeed * dt ahead, so the camera scrolls at
        // about a fifth of these speeds. The first platforms already raise it twice: 9 units/s
        // at first, at most 22.
        cameraController.cameraSlowSpeed = 30;
        cameraController.increaseSpeedEachTime = 10;
        cameraController.maxCameraSpeed = 120;
        cameraController.smoothDampTime = 0.1f;
        cameraObject.AddComponent<CameraShake>();

        var foreground = new GameObject("Foreground") { tag = "foreground" };
        new GameObject("Background") { tag = "background" };
        new GameObject("PointsCanvas") { tag = "PointsCanvas" };
        // The ground is a 400-by-20 sprite at the origin tagged Tile, so Look draws it as # across
        // cells -10 to 10 of row 0. It gets a collider and a TileBehavior but no Rigidbody2D,
        // unlike the tile prefabs.
        GameObject ground = Drawn("Ground", 400, 20, tag: "Tile");
        ground.AddComponent<BoxCollider2D>();
        ground.AddComponent<TileBehavior>().explosion = explosion;

        // The menu canvas and its buttons; panels start hidden.
        var menu = new GameObject("Menu");
        Transform ui = menu.transform;
        var canvas = menu.AddComponent<Canvas>();
        // Session keeps this value before a button press and compares it after; a different
        // animator means Build ran again.
        MenuAnimator = menu.AddComponent<Animator>();
        // HeightText and DonutPointsText carry tags of their own name, which Session's Status uses
        // to read their text.
        Label(ui, "HeightText", "0", "HeightText").gameObject.AddComponent<Animator>();
        Text donutText = Label(ui, "DonutPointsText", "0", "DonutPointsText");
        // The record label and NEW BEST start hidden; the record label's object also serves as
        // GameManager's bestText.
        Text recordText = Label(ui, "Record", "");
        recordText.gameObject.SetActive(false);
        GameObject newBest = Label(ui, "NewBest", "NEW BEST!").gameObject;
        newBest.SetActive(false);
        // The cost text sits inside a plain parent object, and that parent is what the character
        // manager gets.
        var costLabel = new GameObject("DonutsCostLabel");
        costLabel.transform.SetParent(ui);
        Label(costLabel.transform, "DonutsCost", "", "DonutsCost");
        Text ownedText = Label(ui, "Owned", "");
        Text numberText = Label(ui, "Position", "");
        Text testText = Label(ui, "TestText", "");

        // Panels start inactive, so buttons placed in them fail Session's activeInHierarchy test
        // until the panel is turned on.
        var settingsMenu = Panel(ui, "Settings");
        var creditsPanel = Panel(ui, "Credits");
        Label(creditsPanel.transform, "CreditsText", "A game by its authors");
        var statsPanel = Panel(ui, "Stats");
        Text statText = Label(statsPanel.transform, "StatsText", "");
        var videoPanel = Panel(ui, "VideoPanel");
        var sharePanel = Panel(ui, "SharePanel");
        var likePanel = Panel(ui, "LikePanel");
        var giftSoonPanel = Panel(ui, "GiftSoonPanel");
        Label(giftSoonPanel.transform, "GiftSoonText", "");
        var giftPanel = Panel(ui, "GiftPanel");
        var prizePanel = Panel(ui, "PrizePanel");
        Text prizeText = Label(prizePanel.transform, "PrizeText", "");

        // The managers are created after the labels and panels, but their fields are filled
        // further down, once the buttons exist.
        var sm = new GameObject("sliderCharacterManager").AddComponent<sliderCharacterManager>();
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        var epm = new GameObject("EndPanelsManager").AddComponent<EndPanelsManager>();
        new GameObject("AdsManager").AddComponent<AdsManager>();
        new GameObject("PlayGamesManager").AddComponent<PlayGamesManager>();

        // Button registers each command with its action; the objects of play, left, jump,
        // characters, sound and randomgift are kept because other fields or commands need them.
        GameObject play = Button("play", ui, () => sm.selectCurrentCharacter());
        GameObject left = Button("left", ui, () => sm.goLeft());
        Button("right", ui, () => sm.goRight());
        // stop reuses the left button's object and release reuses the jump button's, so each
        // counts as on screen exactly when left or jump does; they are the letting-go half of
        // those presses.
        Buttons["stop"] = (left, () => sm.stop());
        GameObject jump = Button("jump", ui, () => sm.jumpDown());
        Buttons["release"] = (jump, () => sm.jumpUp());
        Button("restart", ui, () => gm.restartGame());
        // Passing true gives the button a ButtonBlink with a normal sprite and a lit one.
        GameObject characterButton = Button("characters", ui, () => gm.showCharacterSelectionMenu(), true);
        Button("next", ui, () => sm.slideCharacterRight());
        Button("prev", ui, () => sm.slideCharacterLeft());
        Button("back", ui, () => gm.closeCharacterSelectionMenuAndShowMenu());
        Button("settings", ui, () => gm.manageMenuOptions2());
        // The sound button is made with no action and registered afterwards, because its action
        // calls the VolumeButton added to the object Button returns.
        GameObject volume = Button("sound", settingsMenu.transform, null);
        var volumeButton = volume.AddComponent<VolumeButton>();
        volumeButton.volumeOn = new Sprite("volume on", 20, 20);
        volumeButton.volumeOff = new Sprite("volume off", 20, 20);
        Buttons["sound"] = (volume, () => volumeButton.changeVolumeState());
        Button("credits", settingsMenu.transform, () => gm.showCreditsPanel());
        Button("closecredits", creditsPanel.transform, () => gm.closeCreditsPanel());
        Button("stats", settingsMenu.transform, () => gm.showStatsPanel());
        Button("closestats", statsPanel.transform, () => gm.closeStatsPanel());
        Button("leaderboard", ui, () => gm.showLeatherboard());
        Button("shop", ui, () => gm.showOnlineShop());
        Button("social", ui, () => gm.showSocialProfile());
        Button("video", videoPanel.transform, () => epm.showVideoForDonuts(), true);
        Button("share", sharePanel.transform, () => epm.shareForDonuts(), true);
        Button("like", likePanel.transform, () => epm.likeForDonuts(), true);
        Button("gift", giftPanel.transform, () => epm.showDonutPresent(), true);
        GameObject randomGift = Button("randomgift", ui, () => epm.showDonutRandomPresent(), true);
        // The random gift button starts hidden, so its command is refused until something
        // activates it.
        randomGift.SetActive(false);
        Button("closeprize", prizePanel.transform, () => epm.closeDonutPrizePanel());

        // This wiring comes after the buttons because the character manager needs the play button
        // and GameManager needs the characters button.
        sm.characterPrefab = characterPrefab;
        sm.characters = characters;
        sm.ownedText = ownedText;
        sm.currentCharacterText = numberText;
        sm.gm = gm;
        sm.cameraController = cameraController;
        sm.donutsCostLabel = costLabel;
        sm.playButton = play;

        gm.menu = canvas;
        gm.useButtons = true;
        gm.cameraController = cameraController;
        gm.recordText = recordText;
        gm.donutText = donutText;
        gm.cam = camera;
        gm.sm = sm;
        gm.testText = testText;
        gm.statText = statText;
        gm.donutPrizePanel = prizePanel;
        gm.foreground = foreground;
        gm.bestText = recordText.gameObject;
        gm.newBestText = newBest;
        // The settings panel fills both settingsMenu and optionsMenu.
        gm.settingsMenu = settingsMenu;
        gm.optionsMenu = settingsMenu;
        gm.creditsPanel = creditsPanel;
        gm.characterButton = characterButton;
        gm.ground = ground;
        gm.statsPanel = statsPanel;

        epm.likeForDonutsPanel = likePanel;
        epm.videoForDonutsPanel = videoPanel;
        epm.shareForDonutsPanel = sharePanel;
        epm.donutsGiftSoonPanel = giftSoonPanel;
        epm.donutsPresentsPanel = giftPanel;
        epm.donutPrizePanel = prizePanel;
        epm.donutExplosion = explosion;
        epm.newBestText = newBest;
        epm.randomGift = randomGift;
        epm.donutText = donutText;
        epm.donutPrizeText = prizeText;
        // Fixed prize amounts for each way of earning donuts, plus the two bounds given for the
        // random gift.
        epm.prizeForSharing = 50;
        epm.prizeForLike = 100;
        epm.prizeForGift = 40;
        epm.minRandomGift = 10;
        epm.maxRandomGift = 30;
        epm.prizeForVideo = 500;

        // The spawner is tagged GameController. It gets the tile list with its probabilities, the
        // hazard and donut prefabs, and both flying animals.
        var spawner = new GameObject("SpawnTileManager") { tag = "GameController" }.AddComponent<SpawnTileManager>();
        spawner.animals = new[] { bird, bat };
        spawner.pencilPrefab = pencil;
        spawner.shurikenPrefab = shuriken;
        spawner.donutPrefab = donut;
        spawner.cameraController = cameraController;
        spawner.tilePrefabs = tiles;
        spawner.flowerPrefab = flower;
        spawner.probabilityChangeEvery = 400;

        var background = new GameObject("SpawnBackgroundObjects").AddComponent<SpawnBackgroundObjects>();
        background.cloudPrefab = cloud;
        background.baloonPrefab = balloon;
        new GameObject("CloudManager").AddComponent<CloudManager>().cloudSprites = Sprites("cloud", 2, 40, 20);
        new GameObject("FlowerManager").AddComponent<FlowerManager>().flowerSprites = Sprites("flower", 3, 10, 10);
        new GameObject("MessageManager").AddComponent<MessageManager>().startMessages = Sprites("message", 3, 30, 20);
    }

    /// <summary>
    /// Every prefab in Build passes through here, and the returned object, not the argument, is
    /// what gets wired.
    /// </summary>
    private static GameObject Prefab(GameObject go) => Engine.Prefab(go);

    /// <summary>
    /// The sprite is named after the object and sized width by height. Look reads that size to
    /// decide how many cells the object covers.
    /// </summary>
    private static GameObject Drawn(string name, float width, float height, float x = 0, float y = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name, width, height);
        return go;
    }

    /// <summary>
    /// Names are numbered from 1: count 3 with "flower" gives "flower 1" to "flower 3".
    /// </summary>
    private static Sprite[] Sprites(string name, int count, float width, float height)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new Sprite(name + " " + (i + 1), width, height);
        return sprites;
    }

    /// <summary>An explosion or dead body: pieces that fly apart and fall.</summary>
    private static GameObject Pieces(string name, int count)
    {
        var root = new GameObject(name);
        for (int i = 0; i < count; i++)
        {
            // Pieces are lined up along x around the root at i - count / 2: four pieces sit at -2,
            // -1, 0 and 1, and three at -1.5, -0.5 and 0.5.
            GameObject piece = Drawn("Piece", 4, 4, i - count / 2f);
            piece.transform.SetParent(root.transform);
            piece.AddComponent<destroyPiece>();
            var body = piece.AddComponent<Rigidbody2D>();
            // Each piece has its own dynamic body with mass 100 and gravity scale 10, and its own
            // destroyPiece.
            body.mass = 100;
            body.gravityScale = 10;
        }
        // The root becomes a prefab only after its pieces are attached, so they belong to it.
        return Prefab(root);
    }

    /// <summary>
    /// differentProperties follows from jumpSpeed alone: a positive jump speed sets it, and with
    /// the default 0 all three speeds stay 0. Each character gets an 18-by-18 sprite, the prefab's
    /// size, mass 1 and boughtWithObjects true.
    /// </summary>
    private static Character MakeCharacter(int id, string name, int cost, int jumpSpeed = 0, int sideSpeed = 0, int slowSideSpeed = 0)
    {
        return new Character
        {
            name = name,
            id = id,
            sprite = new Sprite(name, 18, 18),
            cost = cost,
            boughtWithObjects = true,
            differentProperties = jumpSpeed > 0,
            jumpSpeed = jumpSpeed,
            sideSpeed = sideSpeed,
            slowSideSpeed = slowSideSpeed,
            mass = 1,
        };
    }

    /// <summary>
    /// The prefab is named after the type but tagged with tag, so several types can share one tag.
    /// Its collider matches the 20-by-20 sprite and its Rigidbody2D is kinematic. A
    /// MoveTileController is added only for a positive movingSpeed, which becomes its horizontal
    /// speed.
    /// </summary>
    private static Tile MakeTile(Tile.TileType type, string tag, float probability, float change, float min, float max, GameObject explosion, float movingSpeed = 0)
    {
        GameObject tile = Prefab(Drawn(type.ToString(), 20, 20, tag: tag));
        tile.AddComponent<TileBehavior>().explosion = explosion;
        tile.AddComponent<BoxCollider2D>().size = new Vector2(20, 20);
        tile.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        tile.AddComponent<Animator>();
        if (movingSpeed > 0)
        {
            var mover = tile.AddComponent<MoveTileController>();
            mover.horizontalSpeed = movingSpeed;
        }
        return new Tile { tile = tile, type = type, currentProbability = probability, changeProbabilityParameter = change, minProbability = min, maxProbability = max };
    }

    private static AudioSource Source(GameObject owner, string name, string clip)
    {
        // Each source lives on a child of the owner named after the sound; a null clip leaves the
        // source without a clip.
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform);
        var source = go.AddComponent<AudioSource>();
        if (clip != null) source.clip = new AudioClip(clip);
        return source;
    }

    private static Text Label(Transform parent, string name, string text, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent);
        var label = go.AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static GameObject Panel(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The object is named command plus " button" and shows a sprite named after the command. A
    /// given click is stored under the command and replaces any earlier entry with that key; a null
    /// click leaves the command unregistered.
    /// </summary>
    private static GameObject Button(string command, Transform parent, Action click, bool blinks = false)
    {
        var go = new GameObject(command + " button");
        go.transform.SetParent(parent);
        go.AddComponent<Image>().sprite = new Sprite(command, 20, 20);
        if (blinks)
        {
            var blink = go.AddComponent<ButtonBlink>();
            blink.normalButton = new Sprite(command, 20, 20);
            blink.blinkButton = new Sprite(command + " lit", 20, 20);
        }
        if (click != null) Buttons[command] = (go, click);
        return go;
    }
}
