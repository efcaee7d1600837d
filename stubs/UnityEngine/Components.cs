// Stand-in of the Unity components the game uses: not the engine. They store what is set and hand
// it back; nothing is drawn, played or collided.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteMaskInteraction
    {
        None,
        VisibleInsideMask,
        VisibleOutsideMask
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;

        public Color color = Color.white;

        public SpriteMaskInteraction maskInteraction;
    }

    public class SpriteMask : Behaviour
    {
        public Sprite sprite;
    }

    public class Collider2D : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AnimationState
    {
        public float time;

        internal bool playing;
    }

    /// <summary>Plays states by name and advances the time of the playing one; there are no clips.</summary>
    public class Animation : Behaviour
    {
        private Dictionary<string, AnimationState> dic_State = new Dictionary<string, AnimationState>();

        public AnimationState this[string _name]
        {
            get
            {
                if (!dic_State.ContainsKey(_name))
                    dic_State.Add(_name, new AnimationState());
                return dic_State[_name];
            }
        }

        public bool Play(string _name)
        {
            foreach (AnimationState state in dic_State.Values)
                state.playing = false;
            this[_name].playing = true;
            this[_name].time = 0f;
            return true;
        }

        public void CrossFade(string _name)
        {
            Play(_name);
        }

        internal void Advance(float _deltaTime)
        {
            foreach (AnimationState state in dic_State.Values)
            {
                if (state.playing)
                    state.time += _deltaTime;
            }
        }
    }
}
