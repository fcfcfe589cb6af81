/*
 * Converts an object to a string and a string back into a T.
 */
using System.Xml.Serialization;

namespace GalvoRo.resourceManager.interfaces
{
    public interface ISerializer
    {
        string Serialize(object objectToSerialize);

        T Deserialize<T>(string sContent);
    }
}
