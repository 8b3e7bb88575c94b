using System.Windows;
using System.Windows.Controls;

namespace GuiUtils
{
	/// <summary>
	/// Реализует прокрутку элементов
	/// </summary>
	public class UIList : ScrollViewer
	{
		public StackPanel StackPanel
		{
			// Returns null if Content has been replaced by something other than a StackPanel.
			get { return this.Content as StackPanel; }
		}
		new public UIElementCollection Items
		{
			get { return StackPanel.Children; }
		}
		public UIList()
		{
			Content = new StackPanel();
			StackPanel.Orientation = Orientation.Vertical;
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged(sizeInfo);
			// The width lost to the viewport (e.g. a scrollbar) is taken from the previous size:
			// previous 300 with viewport 283 gives 17, so a new width of 400 sets items to 383.
			double viewField = sizeInfo.PreviousSize.Width - this.ViewportWidth;
			RefreshContentSize(sizeInfo.NewSize.Width - viewField);
		}
		/// <summary>
		/// Refresh content width
		/// </summary>
		public void RefreshContentSize(double width)
		{
			// Every item must be a FrameworkElement or the foreach cast throws. Equal MinWidth and
			// MaxWidth pin each item to that width.
			foreach (FrameworkElement item in Items)
			{
				item.MinWidth = width;
				item.MaxWidth = width;
			}
		}
		public void RefreshContentSize()
		{
			RefreshContentSize(ViewportWidth);
		}
	}
}
