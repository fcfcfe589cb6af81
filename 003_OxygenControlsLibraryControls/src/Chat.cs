/*
 * Keeps a top-down, auto-scrolling list of ChatBubble controls, one per message, tracked by guid
 * in insertion order. AddMessage accepts only non-empty, unseen messages newer than the last
 * accepted timestamp, scrolls to the new bubble and evicts the oldest once MessageCacheLimit is
 * exceeded. RemoveMessage disposes a bubble and forgets its guid.
 */
namespace OxygenControlsLibrary.Controls;

using System;
using System.Collections.Generic;
using System.Windows.Forms;

public class Chat : FlowLayoutPanel, IAlternativeColor
{
	/// <summary>
	/// Zero or negative means no limit; with 10, adding the 11th message removes the first.
	/// </summary>
	public int MessageCacheLimit { get; set; }

	public System.Drawing.Color AlternativeColor { get; set; }

	private List<string> messageGuids = null;
	private DateTime lastMessage = DateTime.MinValue;

	public Chat()
	{
		this.messageGuids = new List<string>();
		this.MessageCacheLimit = 10;
		this.AutoScroll = true;
		this.FlowDirection = FlowDirection.TopDown;
		this.BackColor = System.Drawing.Color.Black;
	}

	public bool ContainsMessage(string guid)
	{
		if (this.messageGuids is null)
			return false;
		return this.messageGuids.Contains(guid);
	}

	public DateTime GetLastMessageDateTime()
	{
		return this.lastMessage;
	}

	public void AddMessage(string guid, string sender, string message, DateTime utc)
	{
		if (string.IsNullOrEmpty(message))
			return;
		if (this.messageGuids is null)
			return;
		if (this.ContainsMessage(guid))
			return;
		// Timestamps must strictly increase: an equal or older one is dropped even when its guid
		// is new.
		if (utc <= this.lastMessage)
			return;
		var bubble = new ChatBubble(guid);
		// The bubble is added before Write because its layout reads the parent's size and is
		// skipped while the bubble has no parent.
		this.Controls.Add(bubble);
		bubble.ForeColor = this.ForeColor;
		bubble.BackColor = this.AlternativeColor;
		bubble.Write(sender, message, utc);
		this.AutoScrollPosition = new System.Drawing.Point(bubble.Left, bubble.Top);
		bubble = null;
		this.messageGuids.Add(guid);
		if (utc > this.lastMessage)
			this.lastMessage = utc;
		if (this.MessageCacheLimit > 0 && this.messageGuids.Count > this.MessageCacheLimit)
			this.RemoveMessage(this.messageGuids[0]);
		Helpers.ShowScrollBar(this.Handle, 0, false);
	}

	public void RemoveMessage(string guid)
	{
		if (!(this.Controls.Count > 0))
			return;
		if (this.messageGuids is null)
			return;
		for (int c = 0; c < this.Controls.Count; c++)
		{
			var control = this.Controls[c];
			if (control is null)
				continue;
			// Only the first bubble with a matching guid is removed and disposed; an unknown guid
			// changes nothing.
			if (control is not ChatBubble bubble || string.Compare(bubble.Guid, guid) != 0)
				continue;
			this.Controls.Remove(control);
			control.Dispose();
			control = null;
			break;
		}
		if (this.messageGuids.Contains(guid))
			this.messageGuids.Remove(guid);
		Helpers.ShowScrollBar(this.Handle, 0, false);
	}

	protected override void OnResize(EventArgs eventargs)
	{
		base.OnResize(eventargs);
		foreach (Control control in this.Controls)
			control.Size = new System.Drawing.Size(this.Width - 26, control.Height);
	}

	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);

		if (!this.Visible)
			return;
		foreach (Control control in this.Controls)
			control.Size = new System.Drawing.Size(this.Width - 26, control.Height);
	}
}
