/// <summary>
/// Exposes a string key that identifies the implementing object.
/// </summary>
public interface IKeyed
{
    string Key { get; }
}
