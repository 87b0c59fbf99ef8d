/*
 * Empty abstract ScriptableObject base class; only concrete subclasses can be created as assets.
 */
using UnityEngine;

namespace BeastBreaker
{
    public abstract class ActiveEffectDefinition : ScriptableObject
    {

    }
}
