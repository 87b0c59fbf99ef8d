/*
 * UI entry for one damage zone value. SetValue stores the value and fills the title, icon and
 * hover description from its definition; ClearValue drops the stored value but leaves the
 * displayed text as it was.
 */
using BeastBreaker.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vo;

namespace BeastBreaker.DamageZones
{
  public class DamageZoneDetailView : VoBehaviour
  {
    [RequireReference] public TMP_Text title;
    [RequireReference] public Image icon;
    [RequireReference] public HoverText description;

    public HoverPopup hoverPopup { get; private set; }
    public DamageZoneValue value { get; private set; }

    void Awake()
    {
      // Looked up once in Awake, so this stays null if the object has no HoverPopup component.
      hoverPopup = GetComponent<HoverPopup>();
    }

    public void SetValue(DamageZoneValue value)
    {
      this.value = value;
      title.text = value.def.displayName;
      icon.sprite = value.def.icon;
      description.SetText(value.GetDescriptionString());
    }

    public void ClearValue()
    {
      value = null;
    }
  }
}
