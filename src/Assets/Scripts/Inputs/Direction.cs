/*
 * Four directions numbered clockwise from Up, starting at zero.
 */
namespace Norvonor.LPEngine.Inputs
{
    public enum Direction
    {
        Up = 0,
        Right = 1,
        Down = 2,
        Left = 3,
    }
}
