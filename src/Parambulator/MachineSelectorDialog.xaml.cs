/*
 * Shows a checkbox for every machine in the current song, ticked when that machine is in the list
 * passed in. Toggling a box edits that same list object in place, so changes reach the caller's
 * list even when Cancel closes the window. OK hands the list to the handler, and both buttons
 * empty and close the hosting window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BuzzGUI.Common;
using BuzzGUI.Interfaces;

namespace Parambulator
{
    /// <summary>
    /// User control to display list of machines to be added to the Parambulator
    /// </summary>
    public partial class MachineSelectorDialog : UserControl
    {
        public Action<List<IMachine>> OKAction;
        PersistentWindow my_window;

        List<IMachine> this_list = new List<IMachine>();

        public MachineSelectorDialog(List<IMachine> current_machines, PersistentWindow w, Action<List<IMachine>> handler )
        {
            InitializeComponent();
            this_list = current_machines;
            OKAction += handler;
            my_window = w;
            // Closing the window detaches the handler, so a later dialog in the same window
            // doesn't trigger it too.
            my_window.Closing += (o, e) => { OKAction -= handler; };
            foreach (IMachine m in Global.Buzz.Song.Machines)
            {
                CheckBox cb = new CheckBox() { Tag = m, Content = m.Name };
                cb.IsChecked = this_list.Contains(m);
                cb.Checked += checked_unchecked;
                cb.Unchecked += checked_unchecked;
                machine_selector_stack.Children.Add(cb);
            }
        }

        void checked_unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            IMachine m = (IMachine)cb.Tag;
            bool b_new_state = (bool)cb.IsChecked;

            // check to see whether this item is already in the list
            bool b_prev_state = false;
            // This membership test keeps a second tick from adding a duplicate. An untick removes
            // one occurrence of the machine.
            foreach (IMachine mac in this_list)
            {
                if (mac == m) { b_prev_state = true; break; }
            }

            if (b_new_state && !b_prev_state) this_list.Add(m);
            else if (!b_new_state) this_list.Remove(m);
        }

        void OK_Click(object sender, RoutedEventArgs e)
        {
            if (OKAction != null) OKAction(this_list);
            // The content is cleared before closing, which detaches this dialog so the window can
            // host another one later.
            my_window.Content = null;
            my_window.Close();
        }

        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            my_window.Content = null;
            my_window.Close();
        }
    }
}
