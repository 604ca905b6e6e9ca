namespace LIB.Library
{
    /// <summary>
    /// The tax code the VAN API's template list is asked for.
    /// </summary>
    public class taxCodeParam<T>
    {
        public T tax_code { get; set; }

        public taxCodeParam(T value)
        {
            tax_code = value;
        }
    }
}
