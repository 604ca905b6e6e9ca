namespace LIB.Library
{
    /// <summary>
    /// Request body {"param": ...} of the VAN API.
    /// </summary>
    public class paramBody<T>
    {
        public T param { get; set; }

        public paramBody(T value)
        {
            param = value;
        }
    }
}
