// Stand-in for the Unity engine: the Animator keeps its parameters and the state it was told to play; nothing is animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public partial class AnimationClip : Object
    {
    }

    public partial class Animator : Behaviour
    {
        // Parameters in the order they were first set, each with its type and value.
        List<(string name, AnimatorControllerParameterType type)> declared = new List<(string, AnimatorControllerParameterType)>();
        Dictionary<string, float> values = new Dictionary<string, float>();
        string state;
        float stateTime;

        public float speed { get; set; } = 1f;

        internal override void ResetForClone()
        {
            base.ResetForClone();
            values = new Dictionary<string, float>(values);
            declared = new List<(string, AnimatorControllerParameterType)>(declared);
        }

        public AnimatorControllerParameter[] parameters => declared
            .Select(p => new AnimatorControllerParameter { name = p.name, type = p.type }).ToArray();

        void Set(string name, AnimatorControllerParameterType type, float value)
        {
            if (!declared.Any(p => p.name == name)) declared.Add((name, type));
            values[name] = value;
        }
        float Get(string name) { return values.TryGetValue(name, out var v) ? v : 0f; }

        public void SetFloat(string name, float value) { Set(name, AnimatorControllerParameterType.Float, value); }
        public void SetInteger(string name, int value) { Set(name, AnimatorControllerParameterType.Int, value); }
        public void SetBool(string name, bool value) { Set(name, AnimatorControllerParameterType.Bool, value ? 1f : 0f); }
        /// <summary>A trigger stays set until it is reset, as one no transition consumes does.</summary>
        public void SetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, 1f); }
        public int GetInteger(string name) { return (int)Get(name); }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName != state || !float.IsNegativeInfinity(normalizedTime))
                stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            state = stateName;
        }

        /// <summary>Back to the starting state: every parameter at its default (zero), no state played.</summary>
        public void Rebind()
        {
            foreach (var p in declared) values[p.name] = 0f;
            state = null;
            stateTime = 0f;
        }

        void Update()
        {
            if (state != null) stateTime += Time.deltaTime * speed;
        }
    }
}
