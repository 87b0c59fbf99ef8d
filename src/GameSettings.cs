using UnityEngine;

public class GameSettings : ScriptableObject
{
    /// <summary>
    /// Resolves through SettingsManager, which loads the asset from Resources the first time it is
    /// read.
    /// </summary>
    public static GameSettings I => SettingsManager.I.Game;

    [Header("Numbers")]
    public float stepSize = 100f;
    public float secondsPerSecond = 1.5f;
    public float secondsSpeedUp = 0.5f;

    [Header("Collision")]
    public BeastBreaker.CollisionModifier baseCollision;
    public LayerMask avatarCollisionMask;
    public LayerMask damageCollisionMask;

    [Header("Logic")]
    public bool removeBlockAtEndOfTurn;
}
