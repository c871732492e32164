// Stand-in for Unity's UnityEngine.ScriptableObject (engine not rebuilt): a data asset; CreateInstance runs Awake
// and OnEnable like Unity.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = CreateRaw(type);
            so?.RunCreated();
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        internal static ScriptableObject CreateRaw(Type type)
        {
            // Gives null without logging; Unity logs an error here.
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal void RunCreated()
        {
            EngineHook.CallLifecycle(this, EngineHook.MessageKind.Awake);
            EngineHook.CallLifecycle(this, EngineHook.MessageKind.OnEnable);
        }
    }
}
