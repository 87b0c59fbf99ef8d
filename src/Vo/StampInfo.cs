using System;

/// <summary>
/// The style of floating text stamps: how far they rise, how long they live and their font
/// size.
/// </summary>
[Serializable]
public class StampInfo
{
    public float riseDistance = 60f;
    public float duration = 1f;
    public float fontSize = 36f;
}
