namespace LIB.Library
{
    /// <summary>
    /// The tax code the VAN API's template list is asked for.
    /// </summary>
    public class params2<T>
    {
        public T tax_code { get; set; }

        public params2(T value)
        {
            tax_code = value;
        }
    }
}
