/*
 * Builds the two navigation labels of a page: the menu path and the "n / m" page counter. The path
 * is built from the page names in PageStack. The counter comes from walking the PageLeft and
 * PageRight links. Both updates go to the display observer in one batch.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model.Outputs;
using OxygenProxy.Logger;
using GalvoRo;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
	public abstract class AbstractNavigablePage : AbstractDisplayPage, INavigablePage
  {
    /// <summary>
    /// Stack.ToArray returns the top entry first.
    /// </summary>
    public Stack<IDisplayPage> PageStack { get; set; }

    public virtual INavigablePage PageRight { get; set; }

    public virtual INavigablePage PageLeft { get; set; }

    public override void Refresh()
    {
      StringBuilder sb = new StringBuilder();

      // With a null or empty stack the path stays empty, and even this page's own name is not
      // shown.
      if (this.PageStack != null && this.PageStack.Count > 0) 
      {
        IDisplayPage[] pages = this.PageStack.ToArray();

        // The loop skips the bottom entry and walks toward the top. For example, with the stack
        // Root, Settings, Audio from bottom to top on page Gain, pages is [Audio, Settings, Root].
        // The loop visits Settings and then Audio, giving "Settings / Audio / Gain".
        for (int i = pages.Length - 2/*Dont want current page, it will be added manually*/; i >= 0; i--) 
        {
          IDisplayPage divingInto = pages[i];

          // Null or unnamed entries are skipped without adding a separator.
          if (divingInto == null || string.IsNullOrEmpty(divingInto.PageName))
            continue;

          if (sb.Length > 0)
            sb.Append(" / ");

          sb.Append(divingInto.PageName);
        }
        
        if (sb.Length > 0)
          sb.Append(" / ");

        sb.Append(this.PageName);
      }

      // The page number is 1 plus the number of pages reachable through PageLeft.
      var backwardsPages = this.PageLeft;

      int pageNumber = 1;

      while (backwardsPages != null) 
      {
        // Only a page that links to itself is caught here; the walk stops and logs a warning.
        if (backwardsPages == backwardsPages.PageLeft) 
        {
					EngineLogger.AddLog(ENUM_LogType.WARNING, "Display Manager: set previous page with same page");
					break;
				}

        pageNumber++;
        backwardsPages = backwardsPages.PageLeft;
      }
      
      var forwardPages = this.PageRight;

      // The total continues from pageNumber and adds each page reachable through PageRight. For
      // example, two pages to the left and one to the right give "3 / 4".
      int maxNumber = pageNumber;

      while (forwardPages != null) 
      {
        if (forwardPages == forwardPages.PageRight) 
        {
					EngineLogger.AddLog(ENUM_LogType.WARNING, "Display Manager: set next page with same page");
					break;
				}

        maxNumber++;
        forwardPages = forwardPages.PageRight;
      }

      var pageCounter = new StringBuilder();
      pageCounter.Append(pageNumber).Append(" / ").Append(maxNumber);

      JArray arr = new JArray();

      JObject updatePageButton = DisplayHelper.GetPropertyUpdate(
        "lblMenuPath", 
        "textPrimary", 
        sb.ToString()
      );

      JObject updatePageSwitcher = DisplayHelper.GetPropertyUpdate(
        "lblPageNumber",
        "textPrimary", 
        pageCounter.ToString()
      );

      arr.Add(updatePageButton);
      arr.Add(updatePageSwitcher);

      if (this.DisplayObserver != null)
        this.DisplayObserver.PageUpdateRequest(arr);
    }
  }
}
