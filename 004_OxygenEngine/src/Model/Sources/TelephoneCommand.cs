/*
 * Two telephone command codes: hook is 0 and telset is implicitly 1.
 */
namespace OxygenEngine.Model.Sources
{
    public enum TelephoneCommand
    {
        hook = 0,
        telset
    }
}
