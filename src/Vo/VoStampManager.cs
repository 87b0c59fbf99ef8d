using System.Collections;
using TMPro;
using UnityEngine;
using Vo;

/// <summary>
/// Shows floating text stamps (damage numbers, "Blocked!") in the world: each rises, fades out
/// and is destroyed.
/// </summary>
public class VoStampManager : SingletonManager<VoStampManager>
{
    private static readonly StampInfo defaultInfo = new StampInfo();

    /// <summary>
    /// Shows text at worldPos in the given style (the default style when info is null); extra
    /// is carried for callers that tag a stamp and changes nothing here.
    /// </summary>
    public void Stamp(string text, Color color, Vector3 worldPos, StampInfo info, object extra = null)
    {
        var stamp = new GameObject("Stamp " + text);
        stamp.transform.SetParent(this.transform, false);
        stamp.transform.position = worldPos;
        var label = stamp.AddComponent<TextMeshPro>();
        label.text = text;
        label.color = color;
        label.fontSize = (info ?? defaultInfo).fontSize;
        this.StartCoroutine(this.Animate(label, info ?? defaultInfo));
    }

    private IEnumerator Animate(TextMeshPro label, StampInfo info)
    {
        Vector3 start = label.transform.position;
        Color color = label.color;
        for (float t = 0f; t < info.duration; t += Time.deltaTime)
        {
            float p = t / info.duration;
            label.transform.position = start + Vector3.up * (info.riseDistance * VoHelp.SmoothOut(p));
            label.color = color.HardAlpha(color.a * (1f - p * p));
            yield return null;
        }
        Destroy(label.gameObject);
    }
}
