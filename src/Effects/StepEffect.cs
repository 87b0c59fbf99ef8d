/*
 * Footstep mark that fades its sprite from 30% alpha to nothing over 0.75 seconds and then
 * destroys its object.
 */
using System.Collections;
using UnityEngine;
using Vo;

namespace BeastBreaker.Effects
{
  public class StepEffect : MonoBehaviour
  {
    public SpriteRenderer stepSprite = null;
    
    void Start()
    {
      StartCoroutine(DieCo());
    }

    IEnumerator DieCo()
    {
      var startScale = stepSprite.transform.localScale;
      var fadeTime = 0.75f;
      var t = 0f;
      while (t < fadeTime)
      {
        t += Time.deltaTime;
        var p = Mathf.Clamp01(t / fadeTime);
        // Alpha is the eased remaining fraction scaled by 0.3, so it starts at 0.3 when p = 0 and
        // reaches 0 when p = 1.
        stepSprite.color = stepSprite.color.HardAlpha((1 - p).SmoothIn() * 0.3f);
        yield return null;
      }
      
      Destroy(gameObject);
    }
  }
}
