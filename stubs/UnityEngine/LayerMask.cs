// Stand-in for UnityEngine.LayerMask: a bit mask of layers, and the layer names, which are read
// from the project's layer settings that ship with the game (Assets/ProjectSettings/Layers.json
// beside the program: {"layers": {"index": "name", ...}}).
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static string[] names;

        [SerializeField] private int m_Mask;

        public int value
        {
            get { return this.m_Mask; }
            set { this.m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        private static string[] Names
        {
            get
            {
                if (names != null) return names;
                names = new string[32];
                string file = Path.Combine(AppContext.BaseDirectory, "Assets", "ProjectSettings", "Layers.json");
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                foreach (JsonProperty layer in doc.RootElement.GetProperty("layers").EnumerateObject())
                {
                    names[int.Parse(layer.Name)] = layer.Value.GetString();
                }
                return names;
            }
        }

        /// <summary>The layer's name, or "" for an unnamed layer.</summary>
        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? Names[layer] ?? "" : "";
        }

        /// <summary>The layer's index, or -1 if no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(Names, layerName);
        }

        /// <summary>The mask of the named layers; names of no layer are skipped.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
