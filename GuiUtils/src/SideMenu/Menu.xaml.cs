using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace GuiUtils.SideMenu
{
    /// <summary>
    /// Side menu, you can add your item in the children list only
    /// The main idea is to use ToggleMode = true so that the item are exclusive and the selected item can be found thanks
    /// to this class
    /// </summary>
    public partial class Menu : StackPanel
    {
        #region public properties
        /// <summary>
        /// Expose the currently selected Item
        /// </summary>
        public Item SelectedItem { get; set; }
        #endregion

        #region constructor
        public Menu()
        {
            InitializeComponent();
        }
        #endregion
        #region public methods
        /// <summary>
        /// Consider the index as an item in the menu and select it.
        /// <code>
        ///     Menu m = new Menu();
        ///     m.Children.Add(new Item(...));
        ///     m.Children.Add(new Item(...));
        ///     
        ///     m.SetSelectedItem(0);              //Select the first item in the children collection
        /// </code>
        /// </summary>
        /// <param name="index">index of item in the children collection</param>
        public void SetSelectedItem(int index)
        {
            // Throws if the index is out of range; a child that is not an Item gives null, which
            // fails in the overload below.
            SetSelectedItem(Children[index] as Item);
        }

        /// <summary>
        /// Selects the item passed as parameter and unselects the previously selected one
        /// <code>
        ///     Menu m = new Menu();
        ///     Item item = new Item(...);
        ///     m.Children.Add(item);
        ///     
        ///     m.SetSelectedItem(item);
        /// </code>
        /// </summary>
        /// <param name="item">item to be selected</param>
        public void SetSelectedItem(Item item)
        {
            // Reselecting the current item does nothing, so its Click is not raised again.
            if (item != SelectedItem)
            {
                // The old item is cleared first so only one item shows as selected.
                if (SelectedItem != null)
                    SelectedItem.IsSelected = false;

                // This raises the item's Click before SelectedItem is updated, so handlers still
                // see the previous selection here.
                item.IsSelected = true;
                SelectedItem = item;
            }


        }
        #endregion

        #region privates methods
        /// <summary>
        /// The item's own MouseDown handler has already set IsSelected before this bubbled handler
        /// runs, so this only syncs SelectedItem and clears the old item.
        /// </summary>
        private void m_stackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Every child must be an Item; any other child makes this cast throw.
            foreach (Item i in Children)
            {
                if (i.IsSelected)
                {
                    if (i != SelectedItem)
                    {
                        if (SelectedItem != null)
                            SelectedItem.IsSelected = false;

                        SelectedItem = i;
                    }
                }
            }
        }
        #endregion
    }
}
