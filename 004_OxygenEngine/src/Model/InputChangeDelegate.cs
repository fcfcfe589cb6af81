/*
 * A callback type with no parameters and no result, used to signal an input change.
 */
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Model
{
    public delegate void InputChangeDelegate();
}
