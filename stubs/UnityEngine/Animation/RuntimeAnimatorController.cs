// Stand-in for Unity's UnityEngine.RuntimeAnimatorController, AnimatorOverrideController and
// AnimationClip (engine not rebuilt). The controller is a plain data asset loaded with
// Resources.Load<RuntimeAnimatorController>(path) from JSON: layers, parameters with defaults,
// states (path inside the layer such as "Air.Falling", tag, length in seconds, timed exit to a next
// state), transitions (from a state or "Any", on conditions over parameters, with a duration in
// seconds), sub-state machines, and StateMachineBehaviours named by class with their field values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        [Serializable]
        public class ParameterData
        {
            public string name;
            /// <summary>"Float", "Int", "Bool" or "Trigger".</summary>
            public string type = "Bool";
            /// <summary>Default value (bools: 0 or 1).</summary>
            public float defaultValue;
        }

        [Serializable]
        public class FieldData
        {
            public string name;
            public string value;
        }

        [Serializable]
        public class BehaviourData
        {
            /// <summary>Class name of a StateMachineBehaviour (short or full name).</summary>
            public string type;
            public List<FieldData> fields = new List<FieldData>();
        }

        [Serializable]
        public class StateData
        {
            /// <summary>Path inside the layer, e.g. "Grounded" or "Air.Falling".</summary>
            public string name;
            public string tag = "";
            public int layer;
            /// <summary>Seconds for normalizedTime to reach 1.</summary>
            public float length = 1f;
            public float speed = 1f;
            /// <summary>State entered when normalizedTime reaches 1; "" stays.</summary>
            public string exit = "";
            public float exitDuration = 0.1f;
            /// <summary>Name of the clip the state plays (what an override replaces).</summary>
            public string motion = "";
            public List<BehaviourData> behaviours = new List<BehaviourData>();
        }

        [Serializable]
        public class ConditionData
        {
            public string parameter;
            /// <summary>"If", "IfNot", "Greater", "Less", "Equals" or "NotEqual" (Unity's condition modes).</summary>
            public string mode = "If";
            public float threshold;
        }

        [Serializable]
        public class TransitionData
        {
            /// <summary>State name, or "Any".</summary>
            public string from = "Any";
            public string to;
            /// <summary>All must hold; trigger conditions are consumed when the transition is taken.</summary>
            public List<ConditionData> conditions = new List<ConditionData>();
            public float duration = 0.1f;
        }

        [Serializable]
        public class MachineData
        {
            /// <summary>Sub-state machine path inside the layer, e.g. "Air".</summary>
            public string name;
            public int layer;
            public List<BehaviourData> behaviours = new List<BehaviourData>();
        }

        /// <summary>Layer names; empty means one layer "Base Layer".</summary>
        public List<string> layers = new List<string>();
        public List<ParameterData> parameters = new List<ParameterData>();
        /// <summary>The first state of each layer is its default state.</summary>
        public List<StateData> states = new List<StateData>();
        public List<TransitionData> transitions = new List<TransitionData>();
        public List<MachineData> machines = new List<MachineData>();

        /// <summary>The data controller behind any override wrappers.</summary>
        internal virtual RuntimeAnimatorController Source
        {
            get { return this; }
        }

        internal virtual AnimationClip GetOverride(string clipName)
        {
            return null;
        }

        internal string LayerName(int layer)
        {
            if (layers != null && layer >= 0 && layer < layers.Count)
                return layers[layer];
            return layer == 0 ? "Base Layer" : "Layer " + layer;
        }

        internal int LayerCount
        {
            get
            {
                int n = layers != null && layers.Count > 0 ? layers.Count : 1;
                if (states != null)
                    foreach (StateData s in states)
                        n = Math.Max(n, s.layer + 1);
                return n;
            }
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private RuntimeAnimatorController m_Controller;
        private Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            m_Controller = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        /// <summary>The clip that replaces the original clip of that name (null when none).</summary>
        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip c;
                return name != null && m_Overrides.TryGetValue(name, out c) ? c : null;
            }
            set
            {
                if (name != null)
                    m_Overrides[name] = value;
            }
        }

        public AnimationClip this[AnimationClip clip]
        {
            get { return clip == null ? null : this[clip.name]; }
            set
            {
                if (clip != null)
                    this[clip.name] = value;
            }
        }

        internal override RuntimeAnimatorController Source
        {
            get { return m_Controller == null ? null : m_Controller.Source; }
        }

        internal override AnimationClip GetOverride(string clipName)
        {
            AnimationClip c = this[clipName];
            if (c != null)
                return c;
            return m_Controller == null ? null : m_Controller.GetOverride(clipName);
        }
    }

    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length;

        /// <summary>Seconds; 0 for a blank placeholder clip.</summary>
        public float length
        {
            get { return m_Length; }
        }
    }
}
