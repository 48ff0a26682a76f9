// A plain stand-in for the engine's Animator: parameters, clips that the host sets up, and the
// animation events that call the scripts' methods by name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    public class Animator : Behaviour
    {
        private class Clip
        {
            public string state;
            public string start;
            public float length;
            public (float time, string method)[] events;
        }

        private List<Clip> clips = new List<Clip>();
        private Dictionary<string, int> integers = new Dictionary<string, int>();
        private HashSet<string> triggers = new HashSet<string>();
        private Clip playing;
        private float clipTime;
        private bool begun;

        // A clip is started by a trigger ("attacks"), by an integer parameter at or below a value
        // ("health<=0"; it then stays in its last frame), or, with start null, by the object
        // starting. Each event calls the named method on the object's scripts at its time.
        public void AddClip(string state, string start, float length, params (float time, string method)[] events)
        {
            clips.Add(new Clip { state = state, start = start, length = length, events = events });
        }

        // No clip here starts on a bool parameter.
        public void SetBool(string name, bool value)
        {
        }

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = playing?.state };
        }

        private bool Starts(Clip clip)
        {
            if (clip.start == null)
            {
                return !begun;
            }
            if (Holds(clip))
            {
                var condition = clip.start.Split("<=");
                return playing != clip && integers.TryGetValue(condition[0], out int value) && value <= int.Parse(condition[1]);
            }
            return playing == null && triggers.Contains(clip.start);
        }

        private static bool Holds(Clip clip)
        {
            return clip.start != null && clip.start.Contains("<=");
        }

        internal void Advance(float dt)
        {
            var next = clips.FirstOrDefault(Starts);
            begun = true;
            if (next != null)
            {
                triggers.Remove(next.start);
                playing = next;
                clipTime = -1;
            }
            if (playing == null || clipTime >= playing.length)
            {
                return;
            }
            float from = clipTime;
            clipTime = from < 0 ? dt : clipTime + dt;
            foreach (var e in playing.events.Where(e => e.time > from && e.time <= clipTime))
            {
                foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Host.Call(script, e.method);
                }
            }
            if (clipTime >= playing.length && !Holds(playing))
            {
                playing = null;
            }
        }

        internal override Component Copy(GameObject owner)
        {
            var copy = (Animator)base.Copy(owner);
            copy.integers = new Dictionary<string, int>(integers);
            copy.triggers = new HashSet<string>(triggers);
            copy.playing = null;
            copy.begun = false;
            return copy;
        }
    }
}
