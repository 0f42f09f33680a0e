/*
 * Bool condition that holds when the stored value equals Value.
 */
namespace Norvonor.LPEngine.SceneState
{
    public class BoolSceneStateObjectParameter : SceneStateObjectParameter<bool>
    {
        public override bool IsResolved(bool withValue) => Value == withValue;
    }
}
