namespace LIB.Admin
{
    /// <summary>
    /// Values the host program shares through the settings; this library reads none.
    /// </summary>
    public class GlobalVariable
    {
    }
}
