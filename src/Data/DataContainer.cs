namespace Data
{
    /// <summary>
    /// The game data's container under the data's own namespace: Data.DataContainer.Data is the
    /// same loaded Root as DataContainer&lt;Root&gt;.Data.
    /// </summary>
    public static class DataContainer
    {
        public static Root Data
        {
            get { return global::DataContainer<Root>.Data; }
        }
    }
}
