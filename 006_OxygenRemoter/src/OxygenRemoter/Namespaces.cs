/*
 * Namespaces that the usings of Program, Monitor.2, FrmConnection and RemoterSurfaceObserver
 * name but from which none of them uses a type: the libraries they come from are not part of
 * this project. They are declared here so that those usings resolve; they hold nothing.
 */
namespace OxygenControlsLibrary.Common
{
}

namespace OxygenControlsLibrary.Editors
{
}

namespace OxygenControlsLibrary.Helpers
{
}

namespace TaltavioFormsCore.Graphics
{
}

namespace OxygenRemoterCore.Controls.Buttons
{
}

namespace OxygenRemoterCore.Presentation
{
}

namespace OxygenProxy.Remote
{
}

namespace OxygenEngine.Services.Remote
{
}

namespace OxygenEngine.Plugins.Surface.Interfaces.TriplePlugin
{
}
