// Stand-in for the Unity engine: renderers keep what they would draw (sprite, sorting layer, material); nothing is drawn.
using System;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        Material instance;

        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial { get; set; }

        /// <summary>The renderer's own copy of its shared material, made on first use as the engine does.</summary>
        public Material material
        {
            get
            {
                if (instance != null) return instance;
                if (sharedMaterial != null) instance = Object.Instantiate(sharedMaterial);
                else { instance = (Material)Activator.CreateInstance(typeof(Material), true); instance.name = "Default-Material (Instance)"; }
                sharedMaterial = instance;
                return instance;
            }
            set { instance = value; sharedMaterial = value; }
        }

        internal override void ResetForClone() { base.ResetForClone(); instance = null; }
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
