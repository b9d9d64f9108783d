// Stand-in for UnityEngine.Material (Unity engine, not on this machine): an art placeholder that keeps its
// colour properties by name (an unset one reads as clear black, 0,0,0,0); Resources names it after its path.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out var value) ? value : default;
        }
    }
}
