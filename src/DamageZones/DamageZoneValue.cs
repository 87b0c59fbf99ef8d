/*
 * Serializable pairing of a damage zone definition with its current magnitude, able to render the
 * definition's description with the magnitude filled in.
 */
using BeastBreaker.Resources;
using Vo;

namespace BeastBreaker.DamageZones
{
  [System.Serializable]
  public class DamageZoneValue
  {
    public DamageZoneDefinition def;
    public Resource magnitude = new Resource(0, -1, false);
    public int startingMagnitude;

    public string GetDescriptionString()
    {
      var colorStr = VoHelp.ColorToHex(VisualSettings.I.varNegativeColor);
      // Every "[magnitude]" token becomes the current amount wrapped in a colour tag; for example,
      // an amount of 3 renders as a coloured 3.
      return def.description.Replace("[magnitude]", $"<color=#{colorStr}>{magnitude.amount}</color>");
    }
  }
}
