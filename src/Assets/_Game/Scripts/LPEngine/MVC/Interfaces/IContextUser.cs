/*
 * Lets an object receive a BaseViewContext through a single setter call.
 */
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    public interface IContextUser
    {
        void SetContext(BaseViewContext context);
    }

}
