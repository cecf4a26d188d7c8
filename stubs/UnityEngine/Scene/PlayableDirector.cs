// Stand-in for Unity, written for this project: PlayableDirector playing a timeline of its duration in game time;
// at the end it pauses (nothing of the timeline's tracks is played).
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    public partial class PlayableDirector : Behaviour, IEngineBehaviour
    {
        static readonly List<PlayableDirector> s_Playing = new List<PlayableDirector>();

        static PlayableDirector()
        {
            EngineLoop.OnEngineUpdate += Tick;
            EngineLoop.ResetStatics += () => s_Playing.Clear();
        }

        public bool playOnAwake { get; set; } = true;
        public PlayState state { get; private set; } = PlayState.Paused;
        public double time { get; set; }
        public double initialTime { get; set; }

        /// <summary>The timeline's length; the host sets it as the timeline asset would.</summary>
        public double duration { get; set; }

        public void Play()
        {
            if (state != PlayState.Playing && time >= duration) time = initialTime;
            state = PlayState.Playing;
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
        }

        public void Stop()
        {
            state = PlayState.Paused;
            time = initialTime;
            s_Playing.Remove(this);
        }

        void IEngineBehaviour.OnActivationChanged(bool active)
        {
            if (active && playOnAwake && state != PlayState.Playing)
            {
                time = initialTime;
                Play();
            }
            else if (!active) Stop();
        }

        static void Tick()
        {
            foreach (var d in s_Playing.ToArray())
            {
                if (d.m_Destroyed || d.state != PlayState.Playing) continue;
                d.time += Time.deltaTime;
                if (d.time >= d.duration)
                {
                    d.time = d.duration;
                    d.state = PlayState.Paused;
                    s_Playing.Remove(d);
                }
            }
        }
    }
}
