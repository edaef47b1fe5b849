/*
 * Runs the game end to end. Play.Start builds the scene from a prefs file, and Session.Run takes
 * typed commands such as play, jump, wait or a button name and returns the lines produced
 * meanwhile. Starting again with the same prefs file stands for a relaunch, so whatever the first
 * start saved must reach the second. DieByFalling is the usual way to the game-over screen.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>One short test a job of JOBS.md, through the scene and the typed commands.</summary>
public class JobTests
{
    [Fact]
    public void LaunchShowsTheMenuWithTheSavedCharacterMusicAndPlatforms()
    {
        string prefs = Play.NewPrefsFile();
        Play.Start(prefs: prefs);
        Assert.Equal("MenuOn", Play.Menu);
        Assert.True(Play.Find<AudioManager>().soundtrackSource.isPlaying);
        Assert.True(PlayGamesPlatform.Instance != null);
        Assert.Equal(1, Play.Player.ch.id);
        Assert.Equal(new Vector3(0, 20, 0), Play.Player.transform.position);
        Assert.True(Object.FindObjectOfType<TileBehavior>() != null);
        Assert.Contains(Engine(), l => l == "play games: signed in");
        Assert.False(MainScene.Buttons["characters"].button.GetComponent<ButtonBlink>().blinkActive);

        Play.Prefs.setDonut(300);
        Play.Prefs.setLastSelectedCharacter(2);
        Play.Prefs.setHasBought(2);
        Play.Start(prefs: prefs);
        Assert.Equal(2, Play.Player.ch.id);
        Assert.True(MainScene.Buttons["characters"].button.GetComponent<ButtonBlink>().blinkActive);
    }

    /// <summary>
    /// Gives every line logged so far, not just one Run's, because the sign-in line is written
    /// during Start.
    /// </summary>
    private static System.Collections.Generic.List<string> Engine() => StandIn.Engine.Lines;

    [Fact]
    public void PlayARunJumpsOntoAPlatformAndTheCameraFollows()
    {
        Session session = Play.Start();
        // Commands run in order and each wait advances game time. The player must end standing on
        // a tile at y 59, not mid-jump.
        string[] lines = session.Run("play", "jump", "wait 0.2", "right", "wait 0.2", "stop", "release", "wait 0.5");
        Assert.Equal("ControlsOn", Play.Menu);
        Assert.Contains("anim Comic: FadeIn", lines);
        Assert.Contains("anim Comic: FadeOut", lines);
        Assert.Contains("sound: jump", lines);
        PlayerMovement player = Play.Player;
        Assert.Equal(59f, player.transform.position.y);
        Assert.True(player.isOnTile && !player.jumped);
        Assert.Equal(player.currentRecord.ToString(), Play.TextOf("HeightText"));
        Assert.True(player.currentRecord >= 2);
        float cameraY = Camera.main.transform.position.y;
        session.Run("wait 2");
        Assert.True(Camera.main.transform.position.y > cameraY);
    }

    [Fact]
    public void TilesReactToALanding()
    {
        // Each case takes its session, player and tile from its own Landing call. The useless tile
        // holds the player at y 59 and pays 2 to 5 bonus points before it explodes.
        var (session, player, tile) = Play.Landing(Tile.TileType.UselessTile);
        string[] lines = session.Run("wait 0.15");
        Assert.Equal(59f, player.transform.position.y);
        Assert.InRange(player.bonusPoints, 2, 5);
        // The lines of both runs are joined, so the explosion sound counts whichever wait logs it;
        // tile == null shows the tile was destroyed.
        lines = lines.Concat(session.Run("wait 0.3")).ToArray();
        Assert.Contains("sound: explosion", lines);
        Assert.True(tile == null);

        (session, player, tile) = Play.Landing(Tile.TileType.CloudTile);
        session.Run("wait 1");
        Assert.Equal(40f, tile.transform.position.y);
        session.Run("wait 0.5");
        Assert.True(tile.transform.position.y < 40f);
        Assert.Equal(RigidbodyType2D.Dynamic, tile.GetComponent<Rigidbody2D>().bodyType);

        // A shake that starts while another runs still leaves the held camera where it rested.
        (session, player, tile) = Play.Landing(Tile.TileType.NormalTile);
        session.Run("wait 0.5");
        // The controller is switched off so that only the two shakes move the camera.
        Play.Find<CameraController>().active = false;
        CameraShake shake = Play.Find<CameraShake>();
        Vector3 rest = shake.camTransform.localPosition;
        shake.startShake();
        session.Run("wait 0.05");
        // The big shake starts 0.05 s into the normal one, so the two overlap; a second later the
        // camera must be exactly back at rest.
        shake.startBigShake();
        session.Run("wait 1");
        Assert.Equal(rest, shake.camTransform.localPosition);
    }

    [Fact]
    public void APencilCanBeRiddenAndAShurikenKills()
    {
        var (session, player, _) = Play.Landing(Tile.TileType.NormalTile);
        session.Run("wait 0.5");
        // The pencil sits 20 units below the player. Riding it makes the pencil the player's
        // parent and pays 15 to 30 bonus points; half a second later it has blown up and released
        // the player.
        GameObject pencil = Play.Put(Play.Find<SpawnTileManager>().pencilPrefab, 1000, 80);
        player.transform.position = new Vector3(1000, 100, 0);
        session.Run("wait 0.2");
        Assert.True(player.transform.parent == pencil.transform);
        Assert.InRange(player.bonusPoints, 15, 30);
        session.Run("wait 0.5");
        Assert.True(pencil == null);
        Assert.True(player.transform.parent == null);
        Assert.Equal(1, Play.Prefs.getTotalPencilExplosion());
        Assert.False(player.dead);

        // A shuriken placed right on the player kills within 0.1 s and counts as a shuriken death.
        Play.Put(Play.Find<SpawnTileManager>().shurikenPrefab, player.transform.position.x, player.transform.position.y);
        session.Run("wait 0.1");
        Assert.True(player.dead);
        Assert.Equal(1, Play.Prefs.getDeathByShuriken());
    }

    [Fact]
    public void TouchingADonutCountsIt()
    {
        Session session = Play.Start();
        session.Run("play");
        Vector3 at = Play.Player.transform.position;
        // A donut 10 units to the right is picked up within 0.1 s.
        GameObject donut = Play.Put(Play.Find<SpawnTileManager>().donutPrefab, at.x + 10, at.y);
        string[] lines = session.Run("wait 0.1");
        Assert.Equal("1", Play.TextOf("DonutPointsText"));
        Assert.Contains("sound: donut pickup", lines);
        Assert.True(donut == null);
        Assert.True(Play.Named("Blink") != null);
    }

    [Fact]
    public void GameOverSavesTheRunAndOffersRewards()
    {
        Session session = Play.Start();
        string[] lines = session.DieByFalling();
        Assert.Contains("vibrate", lines);
        Assert.Contains("sound: game over", lines);
        Assert.Equal("GameOver", Play.Menu);
        // The text reads Best 0 while the saved record is 4: on a new best, the record text still
        // shows the best from before the run, and NewBest is found.
        Assert.Equal("Best 0", Play.Find<GameManager>().recordText.text);
        Assert.True(Play.Named("NewBest") != null);
        Assert.Equal(4, Play.Prefs.getRecord());
        Assert.Equal(1, Play.Prefs.getPlaysNumber());
        Assert.True(Play.Shown("share"));
        Assert.True(Play.Shown("gift"));
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: your best 4", session.Run("leaderboard"));
    }

    [Fact]
    public void RewardsPayTheirPrizes()
    {
        Session session = Play.Start();
        session.DieByFalling();
        Assert.True(Play.Shown("video"));
        // The video prize is one of four fixed amounts. After closeprize the video button is gone,
        // so Run answers that it is not on screen.
        string[] lines = session.Run("video");
        Assert.Contains("ad: the rewarded video plays", lines);
        int paid = Play.Prefs.getDonut();
        Assert.Contains(paid, new[] { 250, 500, 750, 1000 });
        Assert.Equal(paid.ToString(), Play.TextOf("DonutPointsText"));
        session.Run("closeprize");
        Assert.Contains("that button is not on screen", session.Run("video")[0]);

        // Share pays 50 and gift pays 40, so donuts go from paid to paid + 50 to paid + 90.
        lines = session.Run("share");
        Assert.Contains(lines, l => l.StartsWith("share sheet") && l.Contains("My record in Rage Jump is 4."));
        Assert.Equal(paid + 50, Play.Prefs.getDonut());
        session.Run("closeprize", "gift");
        Assert.Equal(paid + 90, Play.Prefs.getDonut());
        Assert.Equal("40", Play.TextOf("PrizeText"));
    }

    [Fact]
    public void PlayingAgainReloadsTheSceneAndKeepsRecordDonutsAndMusic()
    {
        Session session = Play.Start();
        session.DieByFalling();
        AudioManager audio = Play.Find<AudioManager>();
        GameManager before = Play.Find<GameManager>();
        // Play from game over starts the NoUI animation. 1.3 s later the old GameManager is
        // destroyed, while the same AudioManager object carries the music on.
        Assert.Contains("anim Menu: NoUI", session.Run("play"));
        session.Run("wait 1.3");
        Assert.True(before == null);
        Assert.Equal("MenuOn", Play.Menu);
        Assert.Same(audio, Play.Find<AudioManager>());
        Assert.True(audio.soundtrackSource.isPlaying);
        Assert.Equal(4, Play.Prefs.getRecord());
        Assert.False(Play.Player.dead);
    }

    [Fact]
    public void CharactersCanBeBrowsedAndBought()
    {
        // The first start only writes the prefs file, so that 200 donuts can be saved into it
        // before the second start reads them.
        string prefs = Play.NewPrefsFile();
        Play.Start(prefs: prefs);
        Play.Prefs.setDonut(200);
        Session session = Play.Start(prefs: prefs);
        // Pressing prev on the first character stays at 1/5, and the portrait carousel sets the
        // camera size to 180.
        session.Run("characters", "prev");
        Assert.Equal("1/5", Play.TextOf("Owned"));
        Assert.Equal("1/5", Play.TextOf("Position"));
        Assert.Equal(180f, Camera.main.orthographicSize);
        // Two nexts reach a character costing 300, more than the 200 held. The play button is
        // tinted, and play, back, characters buys nothing and resets the position.
        session.Run("next", "next");
        Assert.Equal("300", Play.TextOf("DonutsCost"));
        Assert.NotEqual(Color.white, MainScene.Buttons["play"].button.GetComponent<UnityEngine.UI.Image>().color);
        session.Run("play", "back", "characters");
        Assert.Equal("1/5", Play.TextOf("Position"));
        Assert.Equal(200, Play.Prefs.getDonut());

        // Character 2 costs 150, so buying it leaves 200 - 150 = 50.
        session.Run("next", "play", "wait 0.1");
        Assert.Equal(50, Play.Prefs.getDonut());
        Assert.Equal(2, Play.Prefs.getLastSelectedCharacter());
        Assert.Equal(2, Play.Player.ch.id);
        session.Run("characters", "play");
        Assert.Equal("MenuOn", Play.Menu);
    }

    [Fact]
    public void SettingsTurnSoundOffAndShowStats()
    {
        Session session = Play.Start();
        session.DieByFalling();
        AudioManager audio = Play.Find<AudioManager>();
        // Sound off stops the soundtrack, saves the setting and swaps the button sprite; a second
        // sound command restarts it.
        string[] lines = session.Run("settings", "sound");
        Assert.Contains(lines, l => l.StartsWith("sound stopped: track"));
        Assert.False(Play.Prefs.getSoundOn());
        Assert.Equal("volume off", MainScene.Buttons["sound"].button.GetComponent<UnityEngine.UI.Image>().sprite.name);
        session.Run("sound");
        Assert.True(audio.soundtrackSource.isPlaying && Play.Prefs.getSoundOn());
        session.Run("credits");
        Assert.True(Play.Shown("closecredits"));
        session.Run("closecredits", "stats");
        // After one fall, stats shows twelve lines, the first four reading 1, 0, 1 and 4.
        Assert.Equal(12, Play.Named("StatsText").GetComponent<UnityEngine.UI.Text>().text.Split('\n').Length);
        Assert.StartsWith("1\n0\n1\n4\n", Play.TextOf("StatsText"));
        // Pressing settings again leaves the sound button hidden, so settings toggles the panel.
        session.Run("closestats", "settings");
        Assert.False(Play.Shown("sound"));
    }

    [Fact]
    public void LeaderboardSignsInWhenPlayGamesWasNeverSetUp()
    {
        // Started offline, Play Games has no instance. After online, the first leaderboard command
        // signs in and the next shows the board.
        Session session = Play.Start(online: false);
        Assert.True(PlayGamesPlatform.Instance == null);
        session.Run("online");
        Assert.Contains("play games: signed in", session.Run("leaderboard"));
        Assert.Contains(session.Run("leaderboard"), l => l.StartsWith("leaderboard YOUR_LEADERBOARD_ID"));
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        Session session = Play.Start();
        Assert.Contains("open https://www.redbubble.com/people/ExampleStudio/shop", session.Run("shop"));
        Assert.Contains("open https://www.instagram.com/example.artist/", session.Run("social"));
    }

    [Fact]
    public void TurningTheDeviceResizesTheCamera()
    {
        // Portrait menu 230, landscape menu 170, landscape carousel 160, portrait carousel 180:
        // the camera size depends on both the orientation and the screen.
        Session session = Play.Start();
        Assert.Equal(230f, Camera.main.orthographicSize);
        session.Run("landscape");
        Assert.Equal(170f, Camera.main.orthographicSize);
        session.Run("characters");
        Assert.Equal(160f, Camera.main.orthographicSize);
        session.Run("portrait");
        Assert.Equal(180f, Camera.main.orthographicSize);
    }

    [Fact]
    public void RecordDonutsCharactersSoundAndStatsSurviveARelaunch()
    {
        string prefs = Play.NewPrefsFile();
        Session session = Play.Start(prefs: prefs);
        session.DieByFalling();
        session.Run("video", "closeprize", "settings", "sound");
        int donuts = Play.Prefs.getDonut();
        session.Run("settings", "characters", "next", "play", "quit");

        Play.Start(prefs: prefs);
        // The relaunch keeps record 4, the donuts less the 150 paid, character 2 bought and
        // selected, sound off, and one play counted.
        Assert.Equal(4, Play.Prefs.getRecord());
        Assert.Equal(donuts - 150, Play.Prefs.getDonut());
        Assert.Equal(2, Play.Player.ch.id);
        Assert.True(Play.Prefs.hasBeenBought(2));
        Assert.False(Play.Find<AudioManager>().soundtrackSource.isPlaying);
        Assert.Equal(1, Play.Prefs.getPlaysNumber());
    }
}
