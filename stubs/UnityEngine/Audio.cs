// Stand-in for the Unity engine (not the engine itself): UnityEngine.Audio.
// A mixer answers FindMatchingGroups from the group names of its asset (MasterMixer.json); a
// snapshot's TransitionTo makes it the active one. Nothing is mixed or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        [SerializeField] List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        /// <summary>The groups whose name or path ends with subPath.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.name == subPath || g.name.EndsWith("/" + subPath)).ToArray();
        }
    }

    public class AudioMixerSnapshot : Object
    {
        /// <summary>The snapshot that the last TransitionTo made active.</summary>
        public static AudioMixerSnapshot active { get; private set; }

        public void TransitionTo(float timeToReach)
        {
            active = this;
        }
    }
}
