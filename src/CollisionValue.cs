/*
 * Combines prioritized add and remove modifiers into a single collision LayerMask. Adding or
 * removing a modifier rebuilds the mask from scratch. For each layer, the modifier with the
 * strictly highest priority decides whether that layer is enabled. Layers that no modifier
 * mentions stay out of the mask.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker
{
    [Serializable]
    public class CollisionModifier
    {
        public enum Type
        {
            Add,
            Remove
        }

        public Type type;
        public int priority;
        public List<GameLayer> layers;
    }

    public class CollisionValue
    {
        public LayerMask layerMask { get; private set; }

        public void AddModifier(CollisionModifier mod)
        {
            modifiers.Add(mod);
            RecalculateLayerMask();
        }

        public void RemoveModifier(CollisionModifier mod)
        {
            // Removal matches by reference, since CollisionModifier has no Equals override.
            // Removing a modifier that is not in the list still rebuilds the mask.
            modifiers.Remove(mod);
            RecalculateLayerMask();
        }

        private void RecalculateLayerMask() 
        {
            var layerDict = new Dictionary<GameLayer, LayerState>();

            foreach(var mod in modifiers)
            {
                var enabling = mod.type == CollisionModifier.Type.Add;
                foreach (var layer in mod.layers)
                {
                    if (!layerDict.ContainsKey(layer))
                        layerDict[layer] = new LayerState();

                    // The comparison is strict, so with equal priorities the earlier modifier in
                    // the list keeps control. Example: an Add at priority 1 and a Remove at
                    // priority 5 for the same layer leave it disabled in either order.
                    if(mod.priority > layerDict[layer].priority)
                    {
                        layerDict[layer].enabled = enabling;
                        layerDict[layer].priority= mod.priority;
                    }
                }
            }


            var layerNames = new List<string>();
            foreach(var pair in layerDict)
            {
                if (pair.Value.enabled)
                    layerNames.Add(LayerMask.LayerToName((int)pair.Key));
            }

            // LayerMask.GetMask takes layer names, so layers are converted to names first. An
            // empty name list gives a mask of zero.
            layerMask = (LayerMask)LayerMask.GetMask(layerNames.ToArray());
        }

        private List<CollisionModifier> modifiers = new List<CollisionModifier>();


        private class LayerState
        {
            public bool enabled; 
            /// <summary>
            /// Starting at int.MinValue lets a modifier with any higher priority claim an untouched
            /// layer. A modifier at exactly int.MinValue never wins, so the layer stays disabled.
            /// </summary>
            public int priority = int.MinValue;
        }
    }
}
