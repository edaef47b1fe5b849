using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program's own scene on empty preferences with a fixed seed, lines kept but not printed.</summary>
internal static class Play
{
    public static string NewPrefsFile()
    {
        string path = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName());
        File.Delete(path);
        return path;
    }

    public static Session Start(int seed = 1, string prefs = null, bool online = true) => new Session(prefs ?? NewPrefsFile(), seed, false, online);

    /// <summary>Runs the commands and returns the lines they printed.</summary>
    public static string[] Run(this Session session, params string[] commands)
    {
        int from = Engine.Lines.Count;
        foreach (string command in commands) session.Do(command);
        return Engine.Lines.Skip(from).ToArray();
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    public static PreferenceManager Prefs => Find<PreferenceManager>();

    public static PlayerMovement Player => GameObject.FindGameObjectWithTag("player")?.GetComponent<PlayerMovement>();

    public static GameObject Named(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

    public static string TextOf(string name) => Named(name).GetComponent<UnityEngine.UI.Text>().text;

    public static bool Shown(string command) => MainScene.Buttons[command].button.activeInHierarchy;

    public static string Menu => MainScene.MenuAnimator.lastTrigger;

    public static GameObject TilePrefab(Tile.TileType type) => Find<SpawnTileManager>().tilePrefabs.First(t => t.type == type).tile;

    public static GameObject Put(GameObject prefab, float x, float y) => Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);

    /// <summary>Starts a run and drops the player onto a tile of that type far from the others.</summary>
    public static (Session, PlayerMovement, GameObject) Landing(Tile.TileType type, float x = 1000, float dropFrom = 61)
    {
        Session session = Start();
        session.Run("play");
        GameObject tile = Put(TilePrefab(type), x, 40);
        PlayerMovement player = Player;
        player.transform.position = new Vector3(x, dropFrom, 0);
        return (session, player, tile);
    }

    /// <summary>Jumps once (a best of 4), then lets the camera scroll past the player until the game-over screen is up.</summary>
    public static string[] DieByFalling(this Session session) => session.Run("play", "jump", "wait 0.1", "release", "wait 30");
}
