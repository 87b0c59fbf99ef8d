/*
 * ScriptableObject of editor-tool options: text-asset script templates, a bone-snapping toggle,
 * and a prefab and material for beast overlays.
 */
using UnityEngine;

public class ToolsSettings : ScriptableObject
{
    [Header("Script Templates")]
    public TextAsset playerAbilityTemplate;
    public TextAsset statusEffectTemplate;
    public TextAsset spawnEffectTemplate;
    public TextAsset beastEffectTemplate;
    public TextAsset regionObjectTemplate;
    public TextAsset companionTemplate;

    [Header("Snap Tool")]
    public bool snapToOtherBones;

    [Header("Beast Overlays")]
    public GameObject healthDisplayPrefab;
    public Material beastAttackMaterial;
}
