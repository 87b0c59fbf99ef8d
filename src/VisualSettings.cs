using UnityEngine;

public class VisualSettings : ScriptableObject
{
    /// <summary>
    /// Goes through SettingsManager, so the asset is loaded from Resources on first access.
    /// </summary>
    public static VisualSettings I => SettingsManager.I.Visuals;

    [Header("Colors")]
    public Color varPositiveColor;
    public Color varNegativeColor;
    public Color hoverColor;

    [Header("Materials")]
    public Material triggerTileMaterial;

    [Header("Text Stamps")]
    public StampInfo genericStamp;
}
