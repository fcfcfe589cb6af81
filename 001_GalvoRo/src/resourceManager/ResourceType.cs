/*
 * Kind of media resource, numbered from OTHER = 0 to DOCUMENT = 5.
 */
namespace GalvoRo.resourceManager
{
    public enum ResourceType
    {
        OTHER,
        VIDEO,
        AUDIO,
        IMAGE,
        IMAGE_SEQUENCE,
        DOCUMENT
    }
}
