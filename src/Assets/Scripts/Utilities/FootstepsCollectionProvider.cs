/*
 * Singleton that indexes footstep collections by ColorKeyValue when it becomes the singleton. It
 * exposes that table plus a fallback collection.
 */
using System.Collections.Generic;
using Norvonor.LPEngine.Sounds.Footsteps;
using UnityEngine;

public class FootstepsCollectionProvider : SingletonMonoBehavior<FootstepsCollectionProvider>
{
    [SerializeField]
    private FootstepsCollection _fallbackCollection;

    [SerializeField]
    private FootstepsCollection[] _footstepsCollections;

    private Dictionary<int, FootstepsCollection> _stepDict;

    public Dictionary<int, FootstepsCollection> StepDict => _stepDict;
    public FootstepsCollection FallbackCollection => _fallbackCollection;

    protected override void OnSetSingleton()
    {
        _stepDict = new Dictionary<int, FootstepsCollection>();
        foreach (FootstepsCollection collection in _footstepsCollections)
        {
            // With no fallback assigned, the first listed collection becomes the fallback.
            if (_fallbackCollection == null)
            {
                _fallbackCollection = collection;
            }
            // Dictionary.Add throws on a repeated ColorKeyValue, which stops the build at that
            // entry.
            _stepDict.Add(collection.ColorKeyValue, collection);
        }
    }
}
