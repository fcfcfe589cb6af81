/*
 * Surface contract that adds a source-name callback to the surface and gain-change contracts.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins.Sources
{
  public interface ISourceNameSurface : ISurface, IGainChangerSurface
  {
    void SetSourceName (Source source);
  }
}
