/*
 * Swaps UI elements inside one Grid with a half-second horizontal slide. The new form slides in
 * from one side while the previous top child slides out the other way and is removed from the grid
 * once its slide completes. Next moves the old form left and brings the new one in from the right;
 * Back does the reverse. When the requested form is still in the grid, the request waits on m_are
 * on a pool thread for up to one second and then runs again on the dispatcher thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace GuiUtils
{
    /// <summary>
    /// Provides moving between two forms.
    /// </summary>
    public class FormSwitcher : UserControl
    {
        public enum MoveingTypes { Next, Back }
        /// <summary>
        /// Starts signalled. Only a completed Next slide-in sets it again, and each Set releases
        /// one waiting retry.
        /// </summary>
        System.Threading.AutoResetEvent m_are = new System.Threading.AutoResetEvent(true);
        /// <summary>
        /// This grid is the control's content. Later children draw on top, so the form being shown
        /// is always the last child.
        /// </summary>
        Grid m_grid = new Grid();
        /// <summary>
        /// Initializes a new instance of the FormSwitcher 
        /// </summary>
        public FormSwitcher()
        {
            Content = m_grid;
        }
        /// <summary>
        /// Shows new form
        /// </summary>
        /// <param name="form"></param>
        public void ShowForm(UIElement form)
        {
            // Defaults to the Next direction, in which the new form enters from the right.
            ShowForm(form, MoveingTypes.Next);
        }
        /// <summary>
        /// Shows new form with moveType
        /// </summary>
        /// <param name="form"></param>
        /// <param name="moveType"></param>
        public void ShowForm(UIElement form, MoveingTypes moveType)
        {
            // The form on top is already shown; only a form not on top is (re)added.
            if (m_grid.Children.Count > 0 && m_grid.Children[m_grid.Children.Count - 1] == form)
                return;
            if (moveType == MoveingTypes.Next)
            {
                showFormFromNext(form);
            }
            else
            {
                showFormFromBack(form);
            }
        }
        /// <summary>
        /// Show new form from next
        /// </summary>
        /// <param name="form"></param>
        void showFormFromNext(UIElement form)
        {
            // This happens while a form is still sliding out, because it leaves the grid only when
            // its slide completes. WaitOne also returns after the one-second timeout, so the retry
            // runs even without a signal and may queue itself again.
            if (m_grid.Children.IndexOf(form) != -1)
            {
                System.Threading.ThreadPool.QueueUserWorkItem((d) =>
                {
                    m_are.WaitOne(1000, false);
                    // Grid children can be changed only on the UI thread, so the retry is
                    // marshalled back through the Dispatcher.
                    Dispatcher.Invoke(new System.Threading.ThreadStart(() =>
                        {
                            showFormFromNext(form);
                        }));
                });
                return;
            }
            m_grid.Children.Add(form);
            if (m_grid.Children.Count > 1)
            {
                // This is the child that was on top before the add. With more than two children,
                // only this one is animated and removed.
                UIElement old = m_grid.Children[m_grid.Children.Count - 2];
                // Slides from 0 to minus the current width, that is, off to the left. If the
                // control has not been laid out yet, RenderSize.Width is 0 and nothing visibly
                // moves.
                var oldAnimation = new DoubleAnimation(0, 0 - RenderSize.Width, new Duration(TimeSpan.FromSeconds(0.5)));
                oldAnimation.Completed += (d, e) =>
                {
                    // The removal waits for the animation to finish, so both forms stay in the
                    // grid for half a second.
                    m_grid.Children.Remove(old);
                };
                var oldQuinticEase = new QuinticEase();
                oldQuinticEase.EasingMode = EasingMode.EaseOut;
                oldAnimation.EasingFunction = oldQuinticEase;
                var oldTransformation = new TranslateTransform();
                // A fresh TranslateTransform replaces any transform left over from an earlier
                // slide.
                old.RenderTransform = oldTransformation;
                old.RenderTransformOrigin = new Point(0, 0);
                oldTransformation.BeginAnimation(TranslateTransform.XProperty, oldAnimation);
            }

            // Starts one control-width to the right and eases in to 0.
            var newAnimation = new DoubleAnimation(RenderSize.Width, 0, new Duration(TimeSpan.FromSeconds(0.5)));
            var newQuinticEase = new QuinticEase();
            newQuinticEase.EasingMode = EasingMode.EaseOut;
            newAnimation.EasingFunction = newQuinticEase;
            var newTransformation = new TranslateTransform();
            form.RenderTransform = newTransformation;
            form.RenderTransformOrigin = new Point(0, 0);
            newAnimation.Completed += (d, e) =>
                {
                    // Marks the Next transition as finished and wakes one queued request.
                    m_are.Set();
                };
            newTransformation.BeginAnimation(TranslateTransform.XProperty, newAnimation);
        }
        /// <summary>
        /// Show new form from back
        /// </summary>
        /// <param name="form"></param>
        void showFormFromBack(UIElement form)
        {
            if (m_grid.Children.IndexOf(form) != -1)
            {
                System.Threading.ThreadPool.QueueUserWorkItem((d) =>
                {
                    m_are.WaitOne(1000, false);
                    Dispatcher.Invoke(new System.Threading.ThreadStart(() =>
                    {
                        showFormFromBack(form);
                    }));
                });
                return;
            }
            m_grid.Children.Add(form);
            if (m_grid.Children.Count > 1)
            {
                UIElement old = m_grid.Children[m_grid.Children.Count - 2];
                // Slides the old form right, off the control.
                var oldAnimation = new DoubleAnimation(0, RenderSize.Width, new Duration(TimeSpan.FromSeconds(0.5)));
                oldAnimation.Completed += (d, e) =>
                {
                    m_grid.Children.Remove(old);
                };
                var oldQuinticEase = new QuinticEase();
                oldQuinticEase.EasingMode = EasingMode.EaseOut;
                oldAnimation.EasingFunction = oldQuinticEase;
                var oldTransformation = new TranslateTransform();
                old.RenderTransform = oldTransformation;
                old.RenderTransformOrigin = new Point(0, 0);
                oldTransformation.BeginAnimation(TranslateTransform.XProperty, oldAnimation);
            }

            // Enters from the left. This animation has no Completed handler, so it does not signal
            // m_are.
            var newAnimation = new DoubleAnimation(0 - RenderSize.Width, 0, new Duration(TimeSpan.FromSeconds(0.5)));
            var newQuinticEase = new QuinticEase();
            newQuinticEase.EasingMode = EasingMode.EaseOut;
            newAnimation.EasingFunction = newQuinticEase;
            var newTransformation = new TranslateTransform();
            form.RenderTransform = newTransformation;
            form.RenderTransformOrigin = new Point(0, 0);
            newTransformation.BeginAnimation(TranslateTransform.XProperty, newAnimation);
        }
    }
}
