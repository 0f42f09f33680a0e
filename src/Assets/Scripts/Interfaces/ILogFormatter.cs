/// <summary>
/// Contract for turning a log message into its formatted form.
/// </summary>
public interface ILogFormatter
{
    string FormatMessage(string inMessage);
}
