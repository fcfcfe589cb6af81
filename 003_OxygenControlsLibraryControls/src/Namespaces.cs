/*
 * Namespaces and static classes that the usings of Button, ChatBubble, Panel, Scroll and
 * SliderFader name but whose members none of them uses: the in-house libraries they come from
 * are not part of this project. They are declared here, internal to this assembly, so that those
 * usings resolve; they hold nothing.
 */
namespace OxygenControlsLibrary.Attributes
{
}

namespace OxygenControlsLibrary.Core
{
    internal static class UniGrid
    {
    }
}

namespace TaltavioLibrary.Win32
{
    internal static class Functions
    {
    }

    internal static class Structures
    {
    }
}

namespace Axel.Tools
{
}

namespace Axel.Widgets
{
}
