/*
 * Scrolls a road built from pooled chunk prefabs from a spawn point to a despawn point at a fixed
 * speed. Each chunk tracks its distance from the spawn point in TravelPosition. Every frame that
 * value advances and sets the chunk's position. A new chunk is added behind the newest one once
 * that chunk has cleared the spawn point by its own length. Chunks past the despawn distance are
 * queued, then removed and returned to their pool after the move loop.
 */
using System.Collections.Generic;
using Norvonor.LPEngine.ObjectPooling;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
    public class HighwayRoadSystem : MonoBehaviour
    {
        [SerializeField]
        HighwayChunk[] _chunks;

        [SerializeField]
        Transform _spawnPoint;

        [SerializeField]
        Transform _despawnPoint;

        [SerializeField]
        float _travelSpeed = 10f;

        /// <summary>
        /// One pool per chunk prefab, in the same order as _chunks.
        /// </summary>
        ObjectPool<HighwayChunk>[] _pools;

        Vector3 _travelDirection;
        /// <summary>
        /// Spawn-to-despawn distance; chunks with TravelPosition above it are recycled.
        /// </summary>
        float _travelDistance;

        List<ObjectPoolItem<HighwayChunk>> _activeChunks;
        List<ObjectPoolItem<HighwayChunk>> _clearQueue;

        /// <summary>
        /// The chunk nearest the spawn point, used to decide when to add the next one and where to
        /// attach it.
        /// </summary>
        HighwayChunk _lastChunk;

        /// <summary>
        /// Init reads the spawn and despawn transforms and every chunk prefab, so these must be
        /// assigned before Start.
        /// </summary>
        void Start()
        {
            Init();
        }

        void Init()
        {
            _activeChunks = new List<ObjectPoolItem<HighwayChunk>>();
            _clearQueue = new List<ObjectPoolItem<HighwayChunk>>();
            _travelDistance = Vector3.Distance(_spawnPoint.position, _despawnPoint.position);
            _travelDirection = _despawnPoint.position - _spawnPoint.position;
            _pools = new ObjectPool<HighwayChunk>[_chunks.Length];
            for (int i = 0; i < _chunks.Length; i++)
            {
                // Each prefab is initialised before its pool is built from it.
                _chunks[i].Init();
                _pools[i] = new ObjectPool<HighwayChunk>(_chunks[i], transform, 1);
            }

            InitialMapFill();
        }

        /// <summary>
        /// Fills the whole road at start-up, working back from the despawn end. Example with
        /// distance 30 and chunks of length 10: TravelPositions 30, 20 and 10 are assigned, the
        /// total reaches 30 and the loop stops after three chunks.
        /// </summary>
        void InitialMapFill()
        {
            float remainingDistance = 0f;
            HighwayChunk lastAddedChunk = null;
            // Caps the loop at about a thousand chunks so zero-length chunks cannot make it spin
            // forever.
            int maximumIterations = 1000;
            while (remainingDistance < _travelDistance)
            {
                ObjectPoolItem<HighwayChunk> chunk = _pools.GetRandomSelection().GetInstance();
                chunk.Value.TravelPosition = _travelDistance - remainingDistance;
                remainingDistance += chunk.Value.ChunkLength;

                if (lastAddedChunk != null)
                {
                    // Positions are chained to the previous chunk's Attach point here, but
                    // MoveChunk resets every position from TravelPosition on the first Update.
                    chunk.Value.transform.position = lastAddedChunk.Attach.position;
                }

                lastAddedChunk = chunk.Value;
                _activeChunks.Add(chunk);
                maximumIterations--;
                if (maximumIterations < 0)
                {
                    Debug.Log("WHILE BREAK");
                    break;
                }
            }
            // The last chunk added lies nearest the spawn point and becomes the tail for Update.
            _lastChunk = lastAddedChunk;
        }

        void Update()
        {
            foreach (ObjectPoolItem<HighwayChunk> chunk in _activeChunks)
            {
                MoveChunk(chunk);
            }

            // Adds the next chunk once the tail has moved its full length from the spawn point.
            // The overshoot carries over, so with the tail at 10.3 and length 10 the new chunk
            // starts at 0.3 and the gaps stay even.
            if(_lastChunk.TravelPosition >= _lastChunk.ChunkLength)
            {
                ObjectPoolItem<HighwayChunk> chunk = _pools.GetRandomSelection().GetInstance();
                chunk.Value.transform.position = _lastChunk.Attach.position;
                _activeChunks.Add(chunk);
                chunk.Value.TravelPosition = _lastChunk.TravelPosition - _lastChunk.ChunkLength;
                _lastChunk = chunk.Value;
            }

            // Removal is kept out of the loop above because changing _activeChunks inside its
            // foreach would throw.
            if(_clearQueue.Count > 0)
            {
                foreach(ObjectPoolItem<HighwayChunk> chunk in _clearQueue)
                {
                    _activeChunks.Remove(chunk);
                    // Tracking is reset before the chunk goes back to its pool, so a reused
                    // instance starts clean.
                    chunk.Value.ResetTracking();
                    chunk.ReturnToPool();
                }
                _clearQueue.Clear();
            }
        }

        /// <summary>
        /// Position is rebuilt each frame as spawn point + unit direction × TravelPosition, so it
        /// does not drift from frame-by-frame offsets.
        /// </summary>
        void MoveChunk(ObjectPoolItem<HighwayChunk> chunk)
        {
            chunk.Value.TravelPosition += (Time.deltaTime * _travelSpeed);
            chunk.Value.transform.position = _spawnPoint.position + _travelDirection.normalized * chunk.Value.TravelPosition;

            // Only queued here, because the caller is still iterating _activeChunks.
            if (chunk.Value.TravelPosition > _travelDistance)
            {
                _clearQueue.Add(chunk);
            }
        }
    }
}
