using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.Sounds
{ 
    /// <summary>
    /// Runs _onClipEndedAction when the clip ends, or each time it loops when looping.
    /// </summary>
    public class MusicObjectWithEndAction : MusicObject
    {
        [SerializeField] private BaseAction _onClipEndedAction;
        
        private bool _isPlaying;
        
        private int _lastFireFrame = -1;
        
        [SerializeField] private bool _doLoop;

        private float _clipTime;

        public override void Play()
        {
            base.Play();

            if (!_isPlaying)
            {
                _source.loop = _doLoop;
                _isPlaying = true;
                // Recording the start frame keeps the near-zero time right after Play from firing
                // through the 120-frame guard.
                _lastFireFrame = Time.frameCount;
                
                if (_source != null && _source.isPlaying)
                {
                    // The clip length is captured only if the source is actually playing after
                    // base.Play.
                    _clipTime = _source.clip.length;
                }
            }
        }

        public override void Pause()
        {
            base.Pause();
            _isPlaying = false;
        }

        public override void Stop()
        {
            base.Stop();
            _isPlaying = false;
        }

        public override void OnDeregisterComplete()
        {
            base.OnDeregisterComplete();
            _isPlaying = false;
        }

        public override void Clear(float fadeDuration = 0)
        {
            base.Clear(fadeDuration);
            _isPlaying = false;
        }

        private void Update()
        {
            if (!_isPlaying)
            {
                return;
            }
            
            //  This clip is about to end
            //  if source time is to close to clip time, trigger action
            //  source time will be 0 if it has finished loop or finished 
            if (_source.time >= _clipTime - 0.01f || _source.time <= 0.05f)
            {
                var curFrame = Time.frameCount;
                
                //  and no action has been triggered in the last 120 frames
                if (curFrame - _lastFireFrame > 120)
                {
                    _lastFireFrame = curFrame;
                    //  a clip that does not loop ends once
                    _isPlaying = _source.loop;
                    
                    if (_onClipEndedAction != null)
                    {
                        _onClipEndedAction.DoAction();
                    }
                }
            }
        }
    }
}
