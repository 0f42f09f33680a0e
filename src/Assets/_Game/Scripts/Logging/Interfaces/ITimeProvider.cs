/*
 * Returns a timestamp as a string; the format is left to implementers.
 */
using UnityEngine;

namespace Norvonor.Logging
{
    public interface ITimeProvider
    {
        public string GetTimeStamp();
    }




}
