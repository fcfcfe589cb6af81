/*
 * Page that shows log text in a scrollable text view. Refresh hides the three date labels, sets
 * the title and the text from logContent, and adds a font size only when one is set. It then
 * pauses before sending the batch to the observer. Turning either knob scrolls the view by a line
 * count from SurfaceHelper. Press, release and long press do nothing, and leaving the page does no
 * cleanup.
 */
using Newtonsoft.Json.Linq;
using OxygenUpdater;
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenProxy.Logger;
using GalvoRo;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
  public class ViewLogsPage : AbstractDisplayPage, IMenuKnobActionDisplayPage
  {
    /// <summary>
    /// Both fields are protected, so a subclass can fill them. The defaults are empty text and a
    /// font size of 0.
    /// </summary>
    protected string logContent = string.Empty;
    protected int fontSize = 0;

    public ViewLogsPage()
    {
      this.TemplateName = "menu-logs";
      this.ImagePath = MainMenuImage.logs.GetDescription();
    }

    public override void Refresh()
    {
      JArray jarrUpdate = new JArray();

      // Date visibility

      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblLogsDate", "visible", 0));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblLogsDateRight", "visible", 0));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblLogsDateLeft", "visible", 0));

      // Labels

      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblLogs", "textPrimary", "Diagnostic logs"));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("axeltextview", "plainText", this.logContent));

      // A size of 0 or less sends no fontSize update, so the view keeps its current size.
      if (this.fontSize > 0) {
				jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("axeltextview", "fontSize", this.fontSize));
			}

			// The calling thread is blocked for the sleep before the update is sent.
			SystemHelper.Sleep(500);
      this.DisplayObserver.PageUpdateRequest(jarrUpdate);
    }

    #region IMenuKnobActionDisplayPage Members

    public void KnobLeft(int index)
    {
			// The result of CalcStep is cast to int, which drops any fractional part. The knob
			// index is not used, so every knob scrolls the same view.
			int numLines = (int)SurfaceHelper.Instance.CalcStep(decimal.One, decimal.Zero, 1000);
			this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("axeltextview", "scrollUp", numLines));
    }

    public void KnobRight(int index)
    {
			int numLines = (int)SurfaceHelper.Instance.CalcStep(decimal.One, decimal.Zero, 1000);
			this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("axeltextview", "scrollDown", numLines));
    }

    public void KnobLongPress(int index)
    {
    }

    public virtual void KnobPress(int index)
    {
    }

    public void KnobRelease(int index) { }

    #endregion

    /// <summary>
    /// The empty override disposes nothing when the page is left.
    /// </summary>
    public override void LeavePage()
    {
    }
  }
}
