// Stand-in for the Unity engine (not the engine itself): UnityEngine.Serialization, imported by
// HiddenObjectType; nothing of it is called.
namespace UnityEngine.Serialization { }
