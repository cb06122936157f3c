namespace Lorledor
{
    /// <summary>
    /// The log writer. FormSetting only creates one while it reads the scale and writes nothing
    /// through it.
    /// </summary>
    public class LogHelper
    {
    }
}
