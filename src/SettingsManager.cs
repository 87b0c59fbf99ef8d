/*
 * Singleton that lazily loads settings assets through Resources. Each getter loads its asset on
 * first access and caches it in a private field. AllSettings gives callers the game, visual and
 * tools asset names as a fresh array.
 */
using UnityEngine;

public class SettingsManager : SingletonManager<SettingsManager>
{
    /// <summary>
    /// Example: gamePath formats to Settings/Game, which Resources.Load resolves relative to a
    /// Resources folder.
    /// </summary>
    public const string path = "Settings/{0}";
    private const string gamePath = "Game";
    private const string visualPath = "Visuals";
    private const string toolsPath = "Tools";
    public static string[] AllSettings => new[] { gamePath, visualPath, toolsPath };

    public GameSettings Game {
        // If the asset is missing, Load returns null and the load is retried on every access.
        get { if (_Game == null) _Game = Resources.Load<GameSettings>(string.Format(path, gamePath)); return _Game; }
    }
    private GameSettings _Game;

    public VisualSettings Visuals {
        get { if (_Visuals == null) _Visuals = Resources.Load<VisualSettings>(string.Format(path, visualPath)); return _Visuals; }
    }
    private VisualSettings _Visuals;
}
