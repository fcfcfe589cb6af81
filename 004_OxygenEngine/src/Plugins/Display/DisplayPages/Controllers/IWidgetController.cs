/*
 * Contract for a page widget: Initialize, Increase, Decrease, an argument-free SetValue and
 * Dispose, plus name, description and enabled flag.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.Controllers
{

    public interface IWidgetController
    {
        void Initialize();

        void Increase();

        void Decrease();

        void SetValue();

        void Dispose();

        string WidgetName { get; set; }

        string Description { get; set; }

        bool Enabled { get; set; }
    }
}
