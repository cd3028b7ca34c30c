// Stand-in for the Unity engine: renderers keep what they would draw (sprite, sorting layer, material, its extent) and,
// as the engine does when it draws, tell their object's behaviours when they come into or leave every camera's view;
// nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        /// <summary>The renderers in some camera's view at the last frame's end.</summary>
        static readonly HashSet<Renderer> visible = new HashSet<Renderer>();
        static Renderer() { EngineLoop.OnLateUpdate += SendVisibility; }

        Material instance;

        /// <summary>The extent of what it draws about its transform (its mesh or sprite gives it in the engine).</summary>
        public Bounds localBounds { get; set; }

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

        /// <summary>After the frame's updates: OnBecameVisible or OnBecameInvisible to the behaviours of each active
        /// renderer's object whose view by the enabled cameras changed.</summary>
        static void SendVisibility()
        {
            var cameras = Camera.allCameras;
            var renderers = FindObjectsOfType<Renderer>();
            visible.IntersectWith(renderers);
            foreach (var r in renderers)
            {
                var bounds = new Bounds(r.transform.position + r.localBounds.center, r.localBounds.size);
                bool seen = cameras.Any(c => c.Sees(bounds));
                if (seen == visible.Contains(r)) continue;
                if (seen) visible.Add(r); else visible.Remove(r);
                foreach (var b in r.gameObject.GetComponents<Behaviour>()) LifeCycle.Call(b, seen ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
