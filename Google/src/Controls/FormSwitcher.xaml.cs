/*
 * Slides one UI element into a grid while sliding the element previously on top out, and removes
 * the old element once its animation completes. The grid's children are the shared state: the last
 * child is the form being shown, and the one before it is the form sliding away. ShowForm picks
 * the direction. Next brings the new form in from the right and pushes the old one left; Back does
 * the reverse. A form still in the grid, for example one whose exit slide has not finished, is
 * retried every 100 ms until it has been removed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Google_.Controls
{
    public partial class FormSwitcher : UserControl
    {
        /// <summary>
        /// Direction of the slide chosen by the caller of ShowForm.
        /// </summary>
        public enum MoveingTypes 
        {
            Next,
            Back
        }

        public FormSwitcher()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Uses the Next direction, so the new form enters from the right.
        /// </summary>
        public void ShowForm(UIElement form)
        {
            ShowForm(form, MoveingTypes.Next);
        }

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

        private void showFormFromNext(UIElement form)
        {
            // An element can have only one visual parent, so a form still sliding out cannot be
            // added again yet. A pool thread waits 100 ms and then marshals the retry back to the
            // UI thread, because the grid may only be touched there.
            if (m_grid.Children.IndexOf(form) != -1)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(delegate
                {
                    System.Threading.Thread.Sleep(100);
                    this.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() => showFormFromNext(form)));
                });
                return;
            }
            m_grid.Children.Add(form);
            if(m_grid.Children.Count > 1)
            {
                // After the Add, the former top child is second to last.
                UIElement old = m_grid.Children[m_grid.Children.Count - 2];

                // Moves the old form from x = 0 to minus the control's width. At a width of 800 it
                // ends at -800, fully off the left edge, after 0.5 s.
                var animOld = new DoubleAnimation(0, -this.RenderSize.Width, new Duration(TimeSpan.FromSeconds(0.5)));
                animOld.Completed += delegate
                {
                    // Removing the old form only after its slide ends is what lets a pending retry
                    // for that same element go ahead.
                    m_grid.Children.Remove(old);
                };
                var easeOld = new QuinticEase();
                easeOld.EasingMode = EasingMode.EaseOut;
                animOld.EasingFunction = easeOld;

                // A new transform replaces any transform left on the element by an earlier slide.
                var translateOld = new TranslateTransform();
                old.RenderTransform = translateOld;
                old.RenderTransformOrigin = new Point(0, 0);
                translateOld.BeginAnimation(TranslateTransform.XProperty, animOld);
            }

            // The new form starts one full width to the right (x = 800 for width 800) and eases to
            // 0. QuinticEase with EaseOut moves fast at first and slows near the end.
            var anim = new DoubleAnimation(this.RenderSize.Width, 0, new Duration(TimeSpan.FromSeconds(0.5)));
            var ease = new QuinticEase();
            ease.EasingMode = EasingMode.EaseOut;
            anim.EasingFunction = ease;

            var translate = new TranslateTransform();
            form.RenderTransform = translate;
            form.RenderTransformOrigin = new Point(0, 0);
            translate.BeginAnimation(TranslateTransform.XProperty, anim);
        }

        /// <summary>
        /// Mirror of showFormFromNext, with the new form entering from the left and the old one
        /// leaving to the right.
        /// </summary>
        private void showFormFromBack(UIElement form)
        {
            if (m_grid.Children.IndexOf(form) != -1)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(delegate
                {
                    System.Threading.Thread.Sleep(100);
                    this.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() => showFormFromBack(form)));
                });
                return;
            }
            m_grid.Children.Add(form);
            if (m_grid.Children.Count > 1)
            {
                UIElement old = m_grid.Children[m_grid.Children.Count - 2];

                // The old form leaves to the right, ending at plus the control's width.
                var animOld = new DoubleAnimation(0, this.RenderSize.Width, new Duration(TimeSpan.FromSeconds(0.5)));
                animOld.Completed += delegate
                {
                    m_grid.Children.Remove(old);
                };
                var easeOld = new QuinticEase();
                easeOld.EasingMode = EasingMode.EaseOut;
                animOld.EasingFunction = easeOld;

                var translateOld = new TranslateTransform();
                old.RenderTransform = translateOld;
                old.RenderTransformOrigin = new Point(0, 0);
                translateOld.BeginAnimation(TranslateTransform.XProperty, animOld);
            }

            // The new form starts one width to the left and eases to 0.
            var anim = new DoubleAnimation(-this.RenderSize.Width, 0, new Duration(TimeSpan.FromSeconds(0.5)));
            var ease = new QuinticEase();
            ease.EasingMode = EasingMode.EaseOut;
            anim.EasingFunction = ease;

            var translate = new TranslateTransform();
            form.RenderTransform = translate;
            form.RenderTransformOrigin = new Point(0, 0);
            translate.BeginAnimation(TranslateTransform.XProperty, anim);
        }
    }
}
