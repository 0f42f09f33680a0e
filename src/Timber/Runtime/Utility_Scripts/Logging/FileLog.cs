/*
 * Declares an ILog implementation whose body is empty.
 */
using UnityEngine;

namespace Norvonor.Logging
{
    public class FileLog : ILog
    {
    }
}
