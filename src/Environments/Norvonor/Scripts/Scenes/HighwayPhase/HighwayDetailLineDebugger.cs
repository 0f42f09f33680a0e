/*
 * Editor helper that removes its own children and then asks the detail line to lay out a static
 * preview of a biome beneath this transform.
 */
using System.Collections.Generic;
using Norvonor.LPEngine.ObjectPooling;
using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
    public class HighwayDetailLineDebugger : MonoBehaviour
    {
		[SerializeField]
		private HighwayDetailLine _line;

		[SerializeField]
		private HighwayDetailBiome _biome;

		public void DebugLine()
		{
			if(transform.childCount > 0)
			{
				ClearLine();
			}

			_line.Debug_DetailLine(transform, _biome);
		}

		private void ClearLine()
		{
            if(transform.childCount > 0)
			{
				// Children are gathered before any are destroyed, so the transform's child list
				// does not change while it is being enumerated.
				var children = new List<GameObject>();

				foreach(Transform child in transform)
				{
					if (child.gameObject != gameObject)
					{
						children.Add(child.gameObject);
					}
				}

				foreach(var go in children)
				{
					DestroyImmediate(go);
				}
			}
        }
    }
}
