/*
 * Shows one page at a time and animates between pages. Choosing an index in Pages sets
 * NextPageControl, and that change queues a task which hands the work back to the UI thread
 * through the Dispatcher. There the current page is animated out, the content is cleared and the
 * next page is put in, and the new page's Loaded event starts the animation in. Each storyboard is
 * built on demand from the TransitionType flags and runs on the templated PART_ContentPresenter,
 * so nothing animates until the template is applied. The outgoing storyboard's Completed handler
 * performs the swap, so the next page appears only after the out animation ends.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Media.Animation;
using System.Threading.Tasks;

namespace SELDAVEX.Common.UI.Controls
{
    /// <summary>
    /// Every animation targets this part. Its RenderTransform must be a TransformGroup holding a
    /// ScaleTransform at index 0, a SkewTransform at 1 and a RotateTransform at 2, or the Grow,
    /// Spin and Flip property paths cannot resolve.
    /// </summary>
    [TemplatePart(Name = "PART_ContentPresenter", Type = typeof(ContentControl))]
    public class PageTransition : ContentControl
    {
        /// <summary>
        /// Stays null until OnApplyTemplate finds the part. While it is null, GetStoryBoard returns
        /// null and pages are swapped without animation.
        /// </summary>
        ContentControl contentPresenter;
        public static readonly DependencyProperty TransitionTypeProperty;
        public static readonly DependencyProperty NextPageControlProperty;
        public static readonly DependencyProperty PagesProperty;
        public static readonly DependencyProperty SelectedPageIndexProperty;

        /// <summary>
        /// Set in NewPageLoaded to the page whose Loaded event fired, once its in animation has
        /// begun.
        /// </summary>
        public Control CurrentPage { get; set; }

		/// <summary>
		/// Read each time a storyboard is built, so a change applies to the next transition and not
		/// to one already running.
		/// </summary>
		public PageTransitionType TransitionType { get { return (PageTransitionType)GetValue(TransitionTypeProperty); } set { SetValue(TransitionTypeProperty, value); } }
        /// <summary>
        /// Setting a different control starts a transition through NextPageChanged. Assigning the
        /// control that is already set raises no change, so nothing is shown again.
        /// </summary>
        public Control NextPageControl { get { return (Control)GetValue(NextPageControlProperty); } set { SetValue(NextPageControlProperty, value); } }
        public ObservableCollection<Control> Pages { get { return (ObservableCollection<Control>)GetValue(PagesProperty); } set { SetValue(PagesProperty, value); } }
        /// <summary>
        /// Values outside the range of Pages are ignored rather than clamped.
        /// </summary>
        public int SelectedPageIndex { get { return (int)GetValue(SelectedPageIndexProperty); } set { SetValue(SelectedPageIndexProperty, value); } }

        static PageTransition()
		{
            TransitionTypeProperty = DependencyProperty.Register("TransitionType", typeof(PageTransitionType), typeof(PageTransition), new PropertyMetadata(PageTransitionType.SlideAndFade));
			NextPageControlProperty = DependencyProperty.Register("NextPageControl", typeof(Control), typeof(PageTransition), new PropertyMetadata(null, NextPageChanged));
            PagesProperty = DependencyProperty.Register("Pages", typeof(ObservableCollection<Control>), typeof(PageTransition), new PropertyMetadata(null, PagesPropertyChangedCallback));
            SelectedPageIndexProperty = DependencyProperty.Register("SelectedPageIndex", typeof(int), typeof(PageTransition), new PropertyMetadata(0, SelectedPageIndexPropertyChangedCallback));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PageTransition), new FrameworkPropertyMetadata(typeof(PageTransition)));
		}
		/// <summary>
		/// Tells GetStoryBoard which half of a transition to build: In for the arriving page, Out
		/// for the leaving page.
		/// </summary>
		private enum Direction
		{
			In = 0,
			Out = 1,
		}

		public PageTransition()
		{
            // Set here rather than as metadata default, so each instance gets its own collection.
            // The assignment runs PagesPropertyChangedCallback, which hooks CollectionChanged.
            Pages = new ObservableCollection<Control>();
		}

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The result is null when the template lacks the part or the part is not a
            // ContentControl, and later code treats null as "no animation".
            contentPresenter = this.Template.FindName("PART_ContentPresenter", this) as ContentControl;
        }

        static void NextPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PageTransition pageTransition = d as PageTransition;
            if (pageTransition == null)
            {
                return;
            }

            // The setter returns at once. ShowNewPage then blocks this pool thread in
            // Dispatcher.Invoke until the UI thread has run the swap.
            Task.Factory.StartNew(() =>
            {
                pageTransition.ShowNewPage();
            });
        }

        void ShowNewPage()
        {
            // Content and storyboards belong to the UI thread that owns the control, hence the
            // marshalling back.
            Dispatcher.Invoke(new Action(() =>
                               {
                                   if (Content != null)
                                   {
                                       Control page = Content as Control;
                                       if (page != null)
                                       {
                                           // Without this, selecting the same page again would add
                                           // a second handler, and its in animation would start
                                           // twice.
                                           page.Loaded -= NewPageLoaded;
                                           // Content stays set during the out animation; the next
                                           // page is shown from the storyboard's Completed
                                           // handler.
                                           UnloadPage();
                                       }
                                   }
                                   else
                                   {
                                       // With nothing shown yet, as for the first page, the next
                                       // page goes in directly with no out animation.
                                       ShowNextPage();
                                   }
                               })
                         );
        }
        void ShowNextPage()
        {
            // Subscribed before Content is set, so the Loaded event raised when the page enters
            // the tree is not missed.
            NextPageControl.Loaded += NewPageLoaded;
            Content = NextPageControl;
        }

        void NewPageLoaded(object sender, RoutedEventArgs e)
        {
            Storyboard storyboard = GetStoryBoard(TransitionType, Direction.In);

            if (storyboard == null)
            {
                return;
            }

            // Begin is given this as the containing object; each animation already has its target
            // set explicitly.
            storyboard.Begin(this);
            CurrentPage = sender as Control;
        }


        void UnloadPage()
        {
            Storyboard storyboard = GetStoryBoard(TransitionType, Direction.Out)?.Clone();
            // Without the template part there is nothing to animate out, so the page is swapped
            // at once.
            if (storyboard == null)
            {
                Content = null;
                ShowNextPage();
                return;
            }
            // The swap waits for Completed, so the old page stays visible for the whole out
            // animation. Clearing Content first removes it from the tree before the next page is
            // added.
            storyboard.Completed += (sender, args) =>
            {

                Content = null;
                ShowNextPage();

            };
            storyboard.Begin(this);
        }


        /// <summary>
        /// Builds one storyboard of 500 ms animations, adding one group per set flag so that
        /// combined flags animate together. For example, a value with the Fade and Slide bits
        /// yields both an opacity animation and a margin animation.
        /// </summary>
        Storyboard GetStoryBoard(PageTransitionType transition, Direction dir)
        {
            if (contentPresenter == null)
            {
                return null;
            }

            Storyboard storyBoard = new Storyboard();
            DoubleAnimation animation;
            DoubleAnimation animation2;
            DoubleAnimation rotate;

            Duration time = new Duration(TimeSpan.FromMilliseconds(500));

            if ((transition & PageTransitionType.Fade) != 0)
            {
                // Fade animates the presenter's Opacity from 0 to 1 coming in and from 1 to 0
                // going out.
                animation = dir == Direction.In ? new DoubleAnimation(0, 1, time) : new DoubleAnimation(1, 0, time);
                storyBoard.Children.Add(animation);
                Storyboard.SetTarget(animation, contentPresenter);
                Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity"));
            }


            if ((transition & (PageTransitionType.Slide |
                                PageTransitionType.SlideBack)) != 0)
            {
                Thickness beginThickness;
                Thickness midThickness;
                Thickness lastThickness;
                // Slide and SlideBack share one margin animation; if both bits are set,
                // SlideBack's direction wins.
                if ((transition & PageTransitionType.SlideBack) != 0)
                {
                    beginThickness = new Thickness(-500, 0, 500, 0);
                    midThickness = new Thickness(0);
                    lastThickness = new Thickness(500, 0, -500, 0);
                }
                else
                {
                    // A left margin of 500 with a right margin of -500 shifts the content 500
                    // units right. With Slide the page enters from the right and leaves to the
                    // left, ending at left -500; SlideBack mirrors this.
                    beginThickness = new Thickness(500, 0, -500, 0);
                    midThickness = new Thickness(0);
                    lastThickness = new Thickness(-500, 0, 500, 0);
                }
                // Arrival decelerates over 90 per cent of the 500 ms and departure accelerates
                // over 90 per cent, so motion slows into place and speeds up on the way out.
                ThicknessAnimation slideAnimation = dir == Direction.In ?
                                                        new ThicknessAnimation(beginThickness, midThickness, time) { DecelerationRatio = 0.9 }
                                                            : new ThicknessAnimation(midThickness, lastThickness, time) { AccelerationRatio = 0.9 };
                storyBoard.Children.Add(slideAnimation);

                Storyboard.SetTarget(slideAnimation, contentPresenter);
                Storyboard.SetTargetProperty(slideAnimation, new PropertyPath("Margin"));
            }

            // Spin also scales, so a spinning page grows or shrinks as it turns.
            if ((transition & (PageTransitionType.Grow |
                                PageTransitionType.Spin)) != 0)
            {
                animation = dir == Direction.In ?
                          new DoubleAnimation(0, 1, time) { DecelerationRatio = 0.9 } :
                          new DoubleAnimation(1, 0, time) { AccelerationRatio = 0.9 };

                // ScaleX and ScaleY get clones of one animation, so both axes stay in step and the
                // page keeps its proportions.
                animation2 = animation.Clone();
                storyBoard.Children.Add(animation);
                storyBoard.Children.Add(animation2);
                Storyboard.SetTarget(animation, contentPresenter);
                Storyboard.SetTargetProperty(animation, new PropertyPath("(RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
                Storyboard.SetTarget(animation2, contentPresenter);
                Storyboard.SetTargetProperty(animation2, new PropertyPath("(RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));
            }
            if ((transition & PageTransitionType.Spin) != 0)
            {
                // Coming in, the angle runs from -360 to 0; going out, it runs from 360 down to 0.
                // Either way it makes one full turn.
                rotate = dir == Direction.In ?
                             new DoubleAnimation(-360, 0, time) { DecelerationRatio = 0.9 } :
                             new DoubleAnimation(360, 0, time) { AccelerationRatio = 0.9 };
                storyBoard.Children.Add(rotate);
                Storyboard.SetTarget(rotate, contentPresenter);
                Storyboard.SetTargetProperty(rotate, new PropertyPath("(RenderTransform).(TransformGroup.Children)[2].(RotateTransform.Angle)"));

            }
            if ((transition & PageTransitionType.Flip) != 0)
            {
                // Flip skews both axes together, in degrees: from -100 to 0 coming in and from 0
                // to 100 going out.
                animation = dir == Direction.In ?
                          new DoubleAnimation(-100, 0, time) { DecelerationRatio = 0.9 } :
                          new DoubleAnimation(0, 100, time) { AccelerationRatio = 0.9 };

                animation2 = animation.Clone();
                storyBoard.Children.Add(animation);
                storyBoard.Children.Add(animation2);
                Storyboard.SetTarget(animation, contentPresenter);
                Storyboard.SetTargetProperty(animation, new PropertyPath("(RenderTransform).(TransformGroup.Children)[1].(SkewTransform.AngleX)"));
                Storyboard.SetTarget(animation2, contentPresenter);
                Storyboard.SetTargetProperty(animation2, new PropertyPath("(RenderTransform).(TransformGroup.Children)[1].(SkewTransform.AngleY)"));
            }


            return storyBoard;
        }

        /// <summary>
        /// Runs on each assignment to Pages, including the constructor's. The old collection is
        /// unhooked first, so a replaced collection no longer drives selection.
        /// </summary>
        private static void PagesPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            PageTransition pageTransition = dependencyObject as PageTransition;

            var oldPages = dependencyPropertyChangedEventArgs.OldValue as ObservableCollection<Control>;
            if (pageTransition != null && oldPages != null)
            {
                oldPages.CollectionChanged -= pageTransition.PagesCollectionChanged;
            }

            if (pageTransition == null || pageTransition.Pages == null)
            {
                return;
            }

            // Re-applies SelectedPageIndex to the new collection; that callback does not read its
            // event args.
            SelectedPageIndexPropertyChangedCallback(pageTransition, new DependencyPropertyChangedEventArgs());

            pageTransition.Pages.CollectionChanged += pageTransition.PagesCollectionChanged;
        }

        void PagesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any collection change re-selects by index. For example, inserting a page at 0 while
            // SelectedPageIndex is 0 makes the inserted page the next page and starts a
            // transition.
            SelectedPageIndexPropertyChangedCallback(this, new DependencyPropertyChangedEventArgs());
        }

        private static void SelectedPageIndexPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            PageTransition pageTransition = dependencyObject as PageTransition;

            if (pageTransition == null || pageTransition.Pages == null || pageTransition.Pages.Count == 0)
            {
                return;
            }

            // Valid indices run from 0 to Count - 1. With three pages, index 2 picks the third
            // page, while index 3 is ignored and the current page stays.
            if (pageTransition.SelectedPageIndex < 0 || pageTransition.SelectedPageIndex > pageTransition.Pages.Count - 1)
            {
                return;
            }

            // Setting NextPageControl is what starts the transition, through NextPageChanged.
            pageTransition.NextPageControl = pageTransition.Pages.ElementAt(pageTransition.SelectedPageIndex);
        }
    }
}
