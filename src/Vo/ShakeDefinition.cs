using UnityEngine;

/// <summary>
/// How a camera shake feels: how long it lasts, how far it throws the camera at its start (it
/// dies down to nothing) and how many swings it makes a second.
/// </summary>
[CreateAssetMenu(fileName = "Shake", menuName = "Vo/Shake Definition")]
public class ShakeDefinition : ScriptableObject
{
    public float duration = 0.3f;
    public float magnitude = 8f;
    public float frequency = 25f;
}
