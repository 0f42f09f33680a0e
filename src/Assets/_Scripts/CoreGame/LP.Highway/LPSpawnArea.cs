/*
 * Divides a box collider's floor plan into a grid of cells of minimum spacing, then places given
 * objects in random distinct cells with a small random offset. Each object is then dropped onto
 * the ground layer with a raycast. Objects beyond the grid's capacity are deactivated. Every cell
 * is made free again at the end of each SpawnInto, so each call starts with an empty grid.
 */
using System.Collections.Generic;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
    public class SpawnArea : MonoBehaviour
    {
        [SerializeField]
        BoxCollider _spawnBounds;

        [SerializeField]
        float _minimumSpacing;

        [SerializeField]
        int _groundLayer;

        Vector3 _boundsSize;

        int _xSpacing;
        int _ySpacing;

        int _maxCapacity;

        int _groundLayerMask;

        public int MaxCapacity
        {
            get
            {
                return _maxCapacity;
            }
        }

        List<SpaceObject> _freeSpace;
        List<SpaceObject> _takenSpace;

        public Vector3 BoundsSize
        {
            get
            {
                return _boundsSize;
            }
        }
        private void Awake()
        {
            // Turns the layer index into a single-bit mask for the raycast, e.g. layer 8 gives
            // 256.
            _groundLayerMask = 1 << _groundLayer;
            _freeSpace = new List<SpaceObject>();
            _takenSpace = new List<SpaceObject>();
            _boundsSize = _spawnBounds.bounds.size;
            // Cells are counted by truncation along X and Z. With bounds 10 by 6 and spacing 2
            // that is 5 × 3, so 15 cells.
            _xSpacing = (int)(_boundsSize.x / _minimumSpacing);
            _ySpacing = (int)(_boundsSize.z / _minimumSpacing);
            _maxCapacity = _xSpacing * _ySpacing;

            // Cell indices are X along world X and Y along world Z.
            for (int x = 0; x < _xSpacing; x++)
            {
                for (int y = 0; y < _ySpacing; y++)
                {
                    SpaceObject newSpace = new SpaceObject(x, y);
                    _freeSpace.Add(newSpace);
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid through Awake so the capacity is valid when called outside play mode.
        /// </summary>
        public int DebugMaxCapacity()
        {
            Awake();
            return _maxCapacity;
        }

        /// <summary>
        /// Rebuilds the grid first, for callers such as an editor tester where Awake may not have
        /// run.
        /// </summary>
        public void DebugSpawnInto(GameObject[] spawns)
        {
            Awake();
            SpawnInto(spawns);
        }

        public void SpawnInto(GameObject[] spawns)
        {
            foreach (GameObject spawn in spawns)
            {
                // Once every cell is used, extra objects are hidden rather than stacked.
                if (_freeSpace.Count <= 0)
                {
                    spawn.SetActive(false);
                    continue;
                }

                int randomSpot = Random.Range(0, _freeSpace.Count);
                SpaceObject attachedSpace = _freeSpace[randomSpot];
                _takenSpace.Add(attachedSpace);
                // Taking the cell out of the free list keeps two objects from sharing a cell
                // within one call.
                _freeSpace.RemoveAt(randomSpot);
                // Cell corner plus the bounds minimum, plus a random offset of up to half the
                // spacing on X and Z. Cell (2,1) with spacing 2 starts 4 along X and 2 along Z
                // from the minimum corner.
                Vector3 finalLocation = new Vector3(attachedSpace.X * _minimumSpacing, 0, attachedSpace.Y * _minimumSpacing)
                    + _spawnBounds.bounds.min;
                float halfSpacing = _minimumSpacing * 0.5f;
                finalLocation += new Vector3(Random.Range(0, halfSpacing), 0, Random.Range(0, halfSpacing));
                spawn.transform.position = finalLocation;

                CheckForGround(spawn);
            }

            if(_freeSpace != null)
            {
                // Returns the used cells so the next call can reuse the whole grid.
                _freeSpace.AddRange(_takenSpace);
            }
            _takenSpace.Clear();
        }

        /// <summary>
        /// Casts from 100 units above the object straight down for up to 200 units and snaps the
        /// object to the first ground hit; with no hit its position stays as it was.
        /// </summary>
        private void CheckForGround(GameObject spawn)
        {
            Vector3 checkPosition = spawn.transform.position + (Vector3.up * 100f);
            Vector3 checkDirection = Vector3.down * 101f;
            float checkLength = 200f;
            int checkLayerMask = _groundLayerMask;

            if(Physics.Raycast(checkPosition, checkDirection, out RaycastHit hit, checkLength, checkLayerMask))
            {
                spawn.transform.position = hit.point;
            }
        }

        class SpaceObject
        {
            public int X;
            public int Y;

            public bool IsTaken;
            public SpaceObject(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

    }
}
