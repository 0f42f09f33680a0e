using Norvonor.LPEngine.Extensions;
using UnityEngine;

namespace Norvonor.Logging
{
    public class FileLog : ILog
    {
    }
}
