/*
 * Exercises single game rules through the Play helpers. Each test starts a fresh session on new
 * preferences and places players, tiles or hazards at chosen coordinates. It then advances time
 * with wait commands and reads component fields, preference counters and the menu trigger. Tests
 * run one at a time because sessions share the engine's scene and line log.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// The expected values trace a multiply-then-clamp rule. 0.2 times 1.5 gives 0.3, and the next
    /// step's 0.45 is capped at the maximum 0.4. 0.3 times 0.5 gives 0.15, which is raised to the
    /// minimum 0.2. A zero weight is expected to start from the minimum, so 0.1 times 1.5 gives
    /// 0.15.
    /// </summary>
    [Fact]
    public void TileWeightsGrowToTheirMaxShrinkToTheirMinAndStartFromMinAtZero()
    {
        var growing = new Tile { currentProbability = 0.2f, changeProbabilityParameter = 1.5f, minProbability = 0.1f, maxProbability = 0.4f };
        growing.changeProbability();
        Assert.Equal(0.3f, growing.currentProbability, 5);
        growing.changeProbability();
        Assert.Equal(0.4f, growing.currentProbability);

        var shrinking = new Tile { currentProbability = 0.3f, changeProbabilityParameter = 0.5f, minProbability = 0.2f, maxProbability = 0.4f };
        shrinking.changeProbability();
        Assert.Equal(0.2f, shrinking.currentProbability);

        var zero = new Tile { currentProbability = 0f, changeProbabilityParameter = 1.5f, minProbability = 0.1f, maxProbability = 0.4f };
        zero.changeProbability();
        Assert.Equal(0.15f, zero.currentProbability, 5);
    }

    [Fact]
    public void LandingOnAColorizeTileFromAboveGivesItsBonusOnceAndFromTheSideNothing()
    {
        // Landing drops the player from y 61 onto a tile set at y 40, so within 0.1 seconds the
        // first touch comes from above.
        var (session, player, tile) = Play.Landing(Tile.TileType.ColorizeTile);
        string[] lines = session.Run("wait 0.1");
        Assert.True(tile.GetComponent<TileBehavior>().isVisited);
        Assert.InRange(player.bonusPoints, 50, 100);
        Assert.Contains($"anim {tile.name}: pressed", lines);
        Assert.Equal(1, Play.Prefs.getTotalPaintButton());
        int bonus = player.bonusPoints;
        // A jump that falls back onto the same, already visited tile must leave the player resting
        // at y 59 with the bonus and the paint counter unchanged.
        session.Run("jump", "wait 0.1", "release", "wait 2");
        Assert.Equal(59f, player.transform.position.y);
        Assert.Equal(bonus, player.bonusPoints);
        Assert.Equal(1, Play.Prefs.getTotalPaintButton());

        (session, player, tile) = Play.Landing(Tile.TileType.ColorizeTile, dropFrom: 40);
        // At x 1019 and the tile's own height, the player meets the tile from the side, which must
        // count as no visit and give no bonus.
        player.transform.position = new Vector3(1019, 40, 0);
        session.Run("wait 0.1");
        Assert.False(tile.GetComponent<TileBehavior>().isVisited);
        Assert.Equal(0, player.bonusPoints);
    }

    [Fact]
    public void BounceMovingAndSpineTiles()
    {
        var (session, player, tile) = Play.Landing(Tile.TileType.BounceTile);
        session.Run("wait 0.1");
        // Landing on a bounce tile must launch the player faster than an ordinary jump.
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.y > player.jumpSpeed);

        (session, player, tile) = Play.Landing(Tile.TileType.MovingTile2);
        session.Run("wait 0.2");
        // The player becomes the moving tile's child. Once the tile has left x 1000, their x
        // offset must still match to three decimals, showing the tile carries the player.
        Assert.True(player.transform.parent == tile.transform);
        float offset = player.transform.position.x - tile.transform.position.x;
        session.Run("wait 0.3");
        Assert.NotEqual(1000f, tile.transform.position.x);
        Assert.Equal(offset, player.transform.position.x - tile.transform.position.x, 3);

        (session, player, tile) = Play.Landing(Tile.TileType.SpineTile);
        session.Run("wait 0.1");
        Assert.True(player.dead);
        Assert.Equal(1, Play.Prefs.getDeathBySpine());
    }

    [Fact]
    public void DeathCountsOnceHoweverManyDeadlyContacts()
    {
        Session session = Play.Start();
        session.Run("play");
        Vector3 at = Play.Player.transform.position;
        GameObject shuriken = Play.Find<SpawnTileManager>().shurikenPrefab;
        // Two shurikens five units either side of the player both strike it, yet the shuriken
        // death, the play count and the game-over must each be recorded once.
        Play.Put(shuriken, at.x - 5, at.y);
        Play.Put(shuriken, at.x + 5, at.y);
        session.Run("wait 2");
        Assert.Equal(1, Play.Prefs.getDeathByShuriken());
        Assert.Equal(1, Play.Prefs.getPlaysNumber());
        Assert.Equal("GameOver", Play.Menu);
    }

    [Fact]
    public void APencilsFrontKills()
    {
        var (session, player, _) = Play.Landing(Tile.TileType.NormalTile);
        session.Run("wait 0.2");
        // The pencil sits at the player's resting height of 59, 40 units to the right, so its
        // front is what reaches the player.
        Play.Put(Play.Find<SpawnTileManager>().pencilPrefab, 1040, 59);
        session.Run("wait 0.5");
        Assert.True(player.dead);
        Assert.Equal(1, Play.Prefs.getDeathByPencil());
    }

    [Fact]
    public void PlatformsFollowTheirPlacingRulesAndDifficultyRisesWithHeight()
    {
        Session session = Play.Start(seed: 7);
        var spawner = Play.Find<SpawnTileManager>();
        var camera = Play.Find<CameraController>();
        // With seed 7 and the player moved to y 2400, one second of play must already show the 160
        // change interval, the camera at top speed and a nonzero spine weight.
        Play.Player.transform.position = new Vector3(0, 2400, 0);
        session.Run("wait 1");
        Assert.Equal(160f, spawner.probabilityChangeEvery);
        Assert.Equal(camera.maxCameraSpeed, camera.cameraSlowSpeed);
        Assert.True(spawner.tilePrefabs.First(t => t.type == Tile.TileType.SpineTile).currentProbability > 0f);

        var tiles = Engine.Live().Select(g => g.GetComponent<TileBehavior>()).Where(t => t != null).ToList();
        Assert.True(tiles.Count > 30);
        // Rows are grouped by exact y. A moving tile must be alone in its row, and a spine tile
        // must share its row with another kind. No moving, colorize or bounce tile may have a
        // same-tagged tile exactly 20 units away in x.
        foreach (var level in tiles.Where(t => t.name != "Ground").GroupBy(t => t.transform.position.y))
        {
            var kinds = level.Select(t => t.tag).ToList();
            if (kinds.Contains("MovingTile")) Assert.Single(kinds);
            if (kinds.Contains("SpineTile")) Assert.Contains(kinds, k => k != "SpineTile");
            foreach (TileBehavior single in level.Where(t => t.CompareTag("MovingTile") || t.CompareTag("ColorizeTile") || t.CompareTag("BounceTile")))
                Assert.DoesNotContain(level, t => t.CompareTag(single.tag) && Math.Abs(Math.Abs(t.transform.position.x - single.transform.position.x) - 20) < 0.01f);
        }
    }
}
