// Stand-in for DataBuilder (DataBuilder): what the data's root may implement to hear that the
// container has just deserialized it, so that it links its parts and loads their records.
namespace DataBuilder
{
    public interface IContainerData
    {
        /// <summary>
        /// Called once after each load, before anyone else sees the data.
        /// </summary>
        void OnContainerLoaded();
    }
}
