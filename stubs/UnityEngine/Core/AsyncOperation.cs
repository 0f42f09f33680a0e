// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): an engine operation (a scene load or unload)
// that finishes on a later frame of the player loop.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's progress and allowSceneActivation are not here; only isDone and completed exist.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal readonly int RequestedFrame = Time.frameCount;
        internal readonly bool Immediate;
        private Action<AsyncOperation> _completed;

        internal AsyncOperation(bool immediate)
        {
            Immediate = immediate;
        }

        public bool isDone { get; private set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove => _completed -= value;
        }

        internal void Complete()
        {
            isDone = true;
            _completed?.Invoke(this);
        }
    }
}
