/*
 * Builds a four-panel status bar on a given WinForms StatusBar: stretching text, owner-drawn
 * progress, small text and date. The progress panel's width alone decides whether it shows, and
 * each repaint paints the THB progress bar into its bounds through a device context.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using THB;

namespace PELDEBEX.Client.Workstation.ScanStation
{

	// Status bar class
	public class THBStatusBar
	{
		/// <summary>
		/// Pixel width of the progress panel while ShowProgressBar is true.
		/// </summary>
		const int progressWidth = 200;

		private StatusBar sb;
		private StatusBarPanel panText;
		private StatusBarPanel panProgress;
		private StatusBarPanel panTextSmall;
		private StatusBarPanel panDate;
		private THBProgressBar pbProgress;

		Rectangle boundsProgress;
		
		public THBStatusBar(StatusBar sb)	
		{
			this.sb = sb;
			panText = new StatusBarPanel();
			panProgress = new StatusBarPanel();
			panTextSmall = new StatusBarPanel();
			panDate = new StatusBarPanel();

			panText.BorderStyle = StatusBarPanelBorderStyle.Sunken;
			panTextSmall.BorderStyle = StatusBarPanelBorderStyle.Sunken;
			panProgress.BorderStyle = StatusBarPanelBorderStyle.Sunken;
			panDate.BorderStyle = StatusBarPanelBorderStyle.Sunken;

			panText.Text = "";

			// Spring gives the main text panel whatever width the other panels leave.
			panText.AutoSize = StatusBarPanelAutoSize.Spring;
			panProgress.AutoSize = StatusBarPanelAutoSize.None;
			panTextSmall.AutoSize = StatusBarPanelAutoSize.Contents;
			panDate.AutoSize = StatusBarPanelAutoSize.Contents;
			panProgress.MinWidth = 0;
			// Date and time are read once, when the status bar is built.
			panDate.ToolTipText = DateTime.Now.ToShortTimeString();
			panDate.Text = DateTime.Today.ToLongDateString();

			sb.ShowPanels = true;
			sb.Panels.Add(panText);
			sb.Panels.Add(panProgress);
			sb.Panels.Add(panTextSmall);
			sb.Panels.Add(panDate);
			sb.DrawItem += new StatusBarDrawItemEventHandler(StatusBarDrawItem);

			pbProgress = new THBProgressBar();
			pbProgress.Min = 0;
			pbProgress.Max = 100;
			pbProgress.Position = 0;
			pbProgress.InterfaceITHBControl.Visible = false;
			// OwnerDraw makes the StatusBar raise DrawItem for this panel, answered by
			// StatusBarDrawItem.
			panProgress.Style = StatusBarPanelStyle.OwnerDraw;
			ShowProgressBar = false;
		}
	
		public THBProgressBar Progress
		{
			get
			{
				return pbProgress;
			}
			set
			{
				pbProgress = value;
			}
		}

		/// <summary>
		/// Hiding sets the width to 0, and showing sets progressWidth and resets the position to 0;
		/// the getter reads visibility back from that width.
		/// </summary>
		public bool ShowProgressBar
		{
			set
			{
				if(value==false)
					panProgress.Width = 0;
				else
				{
					pbProgress.Position = 0;
					panProgress.Width = progressWidth;
				}
				sb.Refresh();
			}
			get
			{
				return panProgress.Width > 0;
			}
		}

		public string Text
		{
			set
			{
				panText.Text = value;
			}
			get
			{
				return panText.Text;
			}
		}

		public string TextSmall
		{
			set
			{
				panTextSmall.Text = value;
			}
			get
			{
				return panTextSmall.Text;
			}
		}

		private void StatusBarDrawItem(object sender, StatusBarDrawItemEventArgs sbdevent)
		{
			if (sbdevent.Panel == panProgress)
			{
				Graphics g = sbdevent.Graphics;
				THBRect r = new THBRect();
				r.Top = sbdevent.Bounds.Top;
				r.Left = sbdevent.Bounds.Left;
				r.Bottom = sbdevent.Bounds.Bottom;
				r.Right = sbdevent.Bounds.Right;

				// The HDC must be released before the Graphics object is used again.
				IntPtr hdc = g.GetHdc();
				pbProgress.InterfaceITHBControl.Draw(hdc, r);
				g.ReleaseHdc(hdc);
				boundsProgress = sbdevent.Bounds;
			}
		}

	}
}
