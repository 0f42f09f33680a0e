/*
 * Picks one element of an array or list with probability proportional to its integer Weight,
 * returning default(T) for an empty collection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Utilities {
    public static class WeightedRandom {
        public static T GetWeightedRandom<T>(this T[] collection) where T : IWeighted {
			if(collection.Length == 0) {
				return default(T);
			}

			int total = 0;
			foreach (T item in collection) {
				total += item.Weight;
			}

			// The int overload of Random.Range excludes total, so rand lies in [0, total); with
			// weights 1 and 3 the first item wins only when rand is 0, a 1-in-4 chance.
			int rand = Random.Range(0, total);
			int runningTotal = 0;
			foreach(T item in collection) {
				runningTotal += item.Weight;
				if(runningTotal > rand) {
					return item;
				}
			}
			// Reached when no running total exceeds rand, such as when every weight is zero.
			return collection[collection.Length-1];
		}

		public static T GetWeightedRandom<T>(this List<T> collection) where T : IWeighted {
			if(collection.Count <= 0) {
				return default(T);
			}

			int total = 0;
			foreach (T item in collection) {
				total += item.Weight;
			}

			int rand = Random.Range(0, total);
			int runningTotal = 0;
			foreach (T item in collection) {
				runningTotal += item.Weight;
				if (runningTotal > rand) {
					return item;
				}
			}
			return collection[collection.Count - 1];
		}
	}
}
