/// <summary>
/// Contract for sources that supply a flat array of keys.
/// </summary>
public interface IKeysProvider
{
    string[] GetKeys();
}
