/*
 * Makes a thumbnail for a resource entry and returns it as a string.
 */
namespace GalvoRo.resourceManager.interfaces
{
    public interface IThumbnailCreator
    {
        string CreateThumbnail(IResourceEntry e);
    }
}
