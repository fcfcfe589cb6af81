/*
 * Turns an input string into a hash string.
 */
namespace GalvoRo.resourceManager.interfaces
{
    public interface IHashGenerator
    {
        string CalculateHash(string sInput);
    }
}
