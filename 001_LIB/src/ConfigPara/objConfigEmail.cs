namespace LIB.ConfigPara
{
    /// <summary>
    /// E-mail settings (config row CONFIG_EMAIL); this library reads none of them.
    /// </summary>
    public class objConfigEmail
    {
    }
}
