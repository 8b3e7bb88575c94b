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
			// ViewportWidth is updated only after layout, so the viewport of this layout comes from
			// the scroll info: a width of 400 less a 17 wide scrollbar sets items to 383.
			RefreshContentSize(ScrollInfo.ViewportWidth);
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
