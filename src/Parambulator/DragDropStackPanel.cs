/*
 * Hosts a StackPanel (`sp`) whose children can be reordered by dragging with the left mouse
 * button, or moved in from another such panel. A press records the start point. A move past the
 * system drag distance captures the element under the pointer and starts a blocking DoDragDrop
 * with the Move effect. A drop finds the child under the pointer, moves the dragged element to
 * that child's index and then calls drag_drop_action. The dragged element is kept in a static
 * field shared by every instance, so a drop on one panel can take its element from another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Parambulator
{
    /// <summary>
    /// Interaction logic for DragDropStackPanel.xaml
    /// </summary>
    public partial class DragDropStackPanel : UserControl
    {
        /// <summary>
        /// Called after a drop with the dragged element. This happens even when the drop landed on
        /// no child and nothing moved.
        /// </summary>
        public Action<FrameworkElement> drag_drop_action; 

        public DragDropStackPanel()
        {
            InitializeComponent();
            // The Tag points the inner panel back at its owner, so sp_Drop can check that the
            // dragged element's parent panel belongs to a DragDropStackPanel.
            sp.Tag = this;
            sp.RequestBringIntoView += sp_RequestBringIntoView;
        }

        void sp_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops it bubbling, so ancestors such as a ScrollViewer
            // don't scroll when a child asks to be brought into view.
            e.Handled = true;
        }

        void sp_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Source == sp) return; // mouse down on the panel itself starts no drag
            _isDown = true;
            _startPoint = e.GetPosition(sp);
        }

        // as with mouse down
        void sp_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // sp_PreviewMouseMove also calls this with null arguments, so it must never read
            // sender or e.
            _isDown = false;
            _isDragging = false;
            if (_realDragSource == null) return;
            _realDragSource.ReleaseMouseCapture();
            _realDragSource = null;
        }

        void sp_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Check ok_to_drag at start of drag
            if (!ok_to_drag)
            {
                // Clearing the static ok_to_drag makes the next mouse move cancel any press in
                // progress and release capture. The flag is then armed again for later drags.
                sp_PreviewMouseLeftButtonUp(null, null);
                ok_to_drag = true;
            }
            if (_isDown)
            {
                // A drag starts only once the pointer leaves a box around the start point. For
                // example, with a minimum horizontal distance of 4, a 5-pixel sideways move starts
                // it, while a 3-pixel move in both directions does not.
                if (!_isDragging && (Math.Abs(e.GetPosition(sp).X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(e.GetPosition(sp).Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    _isDragging = true;
                    _realDragSource = e.Source as FrameworkElement;
                    _realDragSource.CaptureMouse();
                    // The dummy element is passed as the drag source, and the payload is the event
                    // source under the "FrameworkElement" format. The call doesn't return until
                    // the drop or cancel finishes.
                    DragDrop.DoDragDrop(_dummyDragSource, new DataObject("FrameworkElement", e.Source, true), DragDropEffects.Move);
                }
            }
        }

        void sp_DragEnter(object sender, DragEventArgs e)
        {
            // Drags without that format keep their default effects.
            if (e.Data.GetDataPresent("FrameworkElement"))
            {
                e.Effects = DragDropEffects.Move;
            }
        }

        void sp_Drop(object sender, DragEventArgs e)
        {
            // A drop does nothing unless a drag source has been recorded.
            if (_realDragSource == null) return;
            if (e.Data.GetDataPresent("FrameworkElement"))
            {
                FrameworkElement target = e.Source as FrameworkElement;
                int targetindex = -1;
                int _n = 0;
                // targetindex stays -1 when the event source isn't a direct child, such as a drop
                // on empty panel space.
                foreach (FrameworkElement x in sp.Children)
                {
                    if (x.Equals(target))
                    {
                        targetindex = _n;
                        break;
                    }
                    _n++;
                }

                if (targetindex != -1)
                {
                    // These are exact type checks, so elements inside other panel types, or
                    // subclasses, are refused.
                    if (_realDragSource.Parent.GetType() != typeof(StackPanel)) return;
                    StackPanel source_panel = (StackPanel)_realDragSource.Parent;
                    if (source_panel.Tag.GetType() != typeof(DragDropStackPanel)) return;
                    // The element is removed before it is inserted, so within one panel the result
                    // depends on direction. With [A,B,C], dragging A onto C (index 2) gives
                    // [B,C,A], and dragging C onto A (index 0) gives [C,A,B].
                    source_panel.Children.Remove(_realDragSource);
                    sp.Children.Insert(targetindex, _realDragSource);
                }

                _isDown = false;
                _isDragging = false;
                // Capture is released here, but the field is cleared only by the mouse-up handler.
                _realDragSource.ReleaseMouseCapture();

                // if we have a drag_drop action defined, do it

                if (drag_drop_action != null) drag_drop_action(_realDragSource);
            }
        }

        public void Add(FrameworkElement fe) { sp.Children.Add(fe); }
        public void Remove(FrameworkElement fe) { sp.Children.Remove(fe); }

        /// <summary>
        /// Each read builds a new list, so changing it doesn't change the panel. Any child that
        /// isn't a FrameworkElement makes the cast throw.
        /// </summary>
        public List<FrameworkElement> items
        {
            get
            {
                return sp.Children.Cast<FrameworkElement>().ToList();
            }
        }

        public void Clear() { sp.Children.Clear(); }

        /// <summary>
        /// Static, so every panel sees the same current drag source.
        /// </summary>
        public static FrameworkElement _realDragSource = new FrameworkElement();
        /// <summary>
        /// Static flag. Setting it false cancels the next pending drag in any panel.
        /// </summary>
        public static bool ok_to_drag = true;

        FrameworkElement _dummyDragSource = new FrameworkElement();
        bool _isDown;
        bool _isDragging;
        Point _startPoint;


        public void set_horizontal() { sp.Orientation = Orientation.Horizontal; }
        public void set_vertical() { sp.Orientation = Orientation.Vertical; }
    }
}
