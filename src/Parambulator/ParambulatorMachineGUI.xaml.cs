/*
 * A WPF control that edits a ParambulatorMachine's list of target machines and saves where its
 * window sits and how large the control is in the machine's state. Setting Machine binds the
 * logical machine. The Loaded handler runs once: it restores the saved geometry, hooks window,
 * song and update events, and builds displays for the current targets. update_targets brings the
 * stored MachineModel list and the panel's MachineDisplay items in line with a new machine list;
 * it is called at load, from the selector dialog and when a machine is removed. adjust_height sets
 * the control's height from the target count and the open parameter panels.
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
    public partial class ParambulatorMachineGUI : UserControl, IMachineGUI
	{
        /// <summary>
        /// Set only through the Machine setter, and the Loaded handler uses it at once, so Machine
        /// must be assigned before the control loads.
        /// </summary>
        ParambulatorMachine logical_machine;
		public ParambulatorMachineGUI()
		{		
			this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(ParambulatorMachineGUI_Loaded);
		}

        bool loaded_ = false;
        void ParambulatorMachineGUI_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can be raised more than once, and running this again would subscribe every
            // handler a second time.
            if (loaded_) return;
            loaded_ = true;

            Statics.UpdateAction += logical_machine.update_state;

            my_window = Window.GetWindow(this);
            my_window.SizeToContent = SizeToContent.WidthAndHeight;

            // A top of zero means no geometry was saved, so defaults are used; a window really
            // saved at top zero also gets the defaults.
            if (logical_machine.MachineState.top == 0)
            {
                my_window.Top = 300F;
                my_window.Left = 400F;
                this.Width = 400F; 
                adjust_height();
            }
            else
            {
                // A failure while applying saved values is swallowed, and any values already
                // applied are kept.
                try
                {
                    my_window.Top = logical_machine.MachineState.top;
                    my_window.Left = logical_machine.MachineState.left;

                    this.Height = logical_machine.MachineState.height;
                    this.Width = logical_machine.MachineState.width;
                }
                catch (Exception)
                {

                }
            }

            // These are subscribed only after the restore: setting Top earlier would fire
            // LocationChanged and store the current Left over the saved one before it was read.
            my_window.LocationChanged += My_window_LocationChanged;
            my_window.SizeChanged += My_window_SizeChanged;

            // A single selector window is created here and reused by each MachineSelectorClick.
            machine_selector_dialog_window = new PersistentWindow();
            machine_selector_dialog_window.Top = 400F;
            machine_selector_dialog_window.Left = 500F;
            machine_selector_dialog_window.Height = 300F;
            machine_selector_dialog_window.Width = 200F;

            // Passing the existing targets rebuilds a display for each of them without changing
            // the list.
            update_targets(logical_machine.targets.Select(m => m.machine).ToList());
            machine_panel.drag_drop_action += rearrangement_detected;

            Global.Buzz.Song.MachineRemoved += Song_MachineRemoved;
        }

        private void My_window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Stores the control's size, not the window's.
            logical_machine.MachineState.height = this.Height;
            logical_machine.MachineState.width = this.Width;
        }

        private void My_window_LocationChanged(object sender, EventArgs e)
        {
            logical_machine.MachineState.top = my_window.Top;
            logical_machine.MachineState.left = my_window.Left;
        }

        void Song_MachineRemoved(IMachine mac)
        {
            // When this machine itself is removed, only the global subscriptions are dropped; any
            // other removal takes that machine out of the targets.
            if (mac == Machine)
            {
                Global.Buzz.Song.MachineRemoved -= Song_MachineRemoved;
                Statics.UpdateAction -= logical_machine.update_state;
            }
            else
                update_targets(logical_machine.targets.
                    Select(m => m.machine).
                    Where(machine => machine != mac).ToList());
        }

        void rearrangement_detected(FrameworkElement fe)
        {
            // After a drag, the panel's order becomes the order of the targets.
            logical_machine.targets = machine_panel.items.Cast<MachineDisplay>().
                ToList().
                Select(m => m.model).
                ToList();
        }

        public IMachine Machine
        {
            get
            {
                return MyMachine_;
            }
            set
            {
                // A null machine or one without a managed machine is ignored, and the previous
                // binding stays.
                if (value == null || value.ManagedMachine == null) return;

                this.MyMachine_ = value;
                logical_machine = (ParambulatorMachine)MyMachine_.ManagedMachine;
            }
        }
        private IMachine MyMachine_;
        
        private PersistentWindow machine_selector_dialog_window;

        void MachineSelectorClick(object sender, RoutedEventArgs e)
        {
            MachineSelectorDialog i = new MachineSelectorDialog(logical_machine.targets.Select(m => m.machine).ToList(), machine_selector_dialog_window, update_targets);
            machine_selector_dialog_window.Content = i;
            machine_selector_dialog_window.Show();
        }

        /// <summary>
        /// Example: with targets A,B and a new list B,C, A's model and display are removed, B keeps
        /// its model, and C gets a new model appended, giving B,C. Kept models stay in their old
        /// order, and new ones go at the end.
        /// </summary>
        void update_targets(List<IMachine> new_list)
        {
            List<MachineModel> old_models = logical_machine.targets.ToList();
            List<IMachine> old_machines = logical_machine.targets.Select(m => m.machine).Where(machine => new_list.Contains(machine)).ToList();

            // Iterates over a copy so models can be removed from old_models inside the loop.
            foreach (MachineModel model in old_models.ToList())
            {
                if (!old_machines.Contains(model.machine))
                {
                    old_models.Remove(model);
                    foreach (MachineDisplay display in machine_panel.items.Cast<MachineDisplay>().ToList())
                    {
                        if (display.model.machine == model.machine)
                        {
                            display.prepare_for_deletion();
                            machine_panel.Remove(display);
                            break;
                        }
                    }
                }
            }

            List<IMachine> previous_machines = old_models.Select(m => m.machine).ToList();
            List<IMachine> displayed_machines = machine_panel.items.Cast<MachineDisplay>().ToList().Select(m => m.model.machine).ToList();
            foreach (IMachine mac in new_list)
            {
                MachineModel model = old_models.Where(m => m.machine == mac).FirstOrDefault();
                if (model == null) model = new MachineModel(mac);
                if (!previous_machines.Contains(mac))
                {
                    old_models.Add(model);
                }

                if (!displayed_machines.Contains(mac))
                {
                    // The display receives adjust_height so it can resize the control when its
                    // parameter panel opens or closes.
                    MachineDisplay display_for_mac = new MachineDisplay(model, adjust_height);
                    machine_panel.Add(display_for_mac);
                }
            }

            // Final sweep removes any remaining display whose machine is not in the new list.
            foreach (MachineDisplay display in machine_panel.items.Cast<MachineDisplay>().
                Where(md =>
                    !new_list.Contains(md.model.machine)))
            {
                display.prepare_for_deletion();
                machine_panel.Remove(display);
            }

            logical_machine.targets = old_models;

            adjust_height();
        }

        Window my_window;
        public void adjust_height()
        {
            // Does nothing before the first load, so the early call from update_targets does not
            // set the height.
            if (my_window == null || !loaded_) return;

            int controls_height = 20;
            int target_height = logical_machine.targets.Count * 22;
            int target_param_height = 0;
            foreach (MachineDisplay md in machine_panel.items.Cast<MachineDisplay>().ToList())
            {
                if (md.param_panel.Visibility == Visibility.Visible)
                    target_param_height += 20 * md.model.targeted_parameter_models.Count;
            }

            // Example: three targets and one open panel with two parameters give 20 + 66 + 40 =
            // 126.
            this.Height = controls_height + target_height + target_param_height;
        }
    }
}
