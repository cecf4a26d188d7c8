// Stand-in for Unity, written for this project: RuntimeAnimatorController, the layers, states and parameters an
// Animator runs. There are no controller assets here, so the host or a test builds one in code (AddLayer,
// AddParameter, AddState); states have a length and behaviours but no clips, and change only through
// Play/CrossFade.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class RuntimeAnimatorController : Object
    {
        internal sealed class Layer
        {
            internal string name;
            internal float weight;
            internal readonly List<State> states = new List<State>();
        }

        internal sealed class State
        {
            internal int fullPath, shortName, tag;
            internal float length;
            internal StateMachineBehaviour[] behaviours;
        }

        internal readonly List<Layer> m_Layers = new List<Layer> { new Layer { name = "Base Layer", weight = 1f } };
        internal readonly List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();

        /// <summary>Host side: adds a layer after the base layer and returns its index.</summary>
        public int AddLayer(string name, float defaultWeight = 0f)
        {
            m_Layers.Add(new Layer { name = name, weight = defaultWeight });
            return m_Layers.Count - 1;
        }

        /// <summary>Host side: a parameter, starting at 0 / false.</summary>
        public void AddParameter(string name, AnimatorControllerParameterType type)
        {
            m_Parameters.Add(new AnimatorControllerParameter { name = name, type = type });
        }

        /// <summary>
        /// Host side: a state lasting length seconds on a layer, its full path "Layer.Name"; a layer's first
        /// state is its default state.
        /// </summary>
        public void AddState(int layer, string name, float length, string tag = "", params StateMachineBehaviour[] behaviours)
        {
            m_Layers[layer].states.Add(new State
            {
                fullPath = Animator.StringToHash(m_Layers[layer].name + "." + name),
                shortName = Animator.StringToHash(name),
                tag = Animator.StringToHash(tag),
                length = length,
                behaviours = behaviours
            });
        }
    }
}
