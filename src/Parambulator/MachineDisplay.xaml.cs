/*
 * Displays one target machine's name above a collapsible list of ParameterDisplay controls for its
 * targeted parameters. It is built from a MachineModel and a size-change callback, and listens to
 * the machine's PropertyChanged to refresh the name on renames; prepare_for_deletion undoes both
 * subscriptions. The edit click opens a ParamSelectorDialog in a window created on first load. The
 * dialog's OK callback is update_parameters, which swaps the model's list, rebuilds the displays
 * and fires the size and Statics.UpdateAction callbacks.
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
    /// User control to display a machine in the Parambulator UI
    /// </summary>
    public partial class MachineDisplay : UserControl
    {
        /// <summary>
        /// Invoked after the parameter panel is expanded, collapsed or rebuilt, so the host can
        /// resize.
        /// </summary>
        public Action AdjustSizeAction = null;
        /// <summary>
        /// Keeps the constructor's handler so prepare_for_deletion can unsubscribe exactly that
        /// delegate.
        /// </summary>
        public Action AdjustSizeActionHandler = null;

        public MachineModel model = null;

        public MachineDisplay()
        {
            InitializeComponent();
            Loaded += MachineDisplay_Loaded;
        }

        /// <summary>
        /// Loaded can fire again when the control re-enters the visual tree. This flag keeps the
        /// dialog window from being recreated.
        /// </summary>
        bool loaded_ = false;

        /// <summary>
        /// Chaining to this() runs InitializeComponent and the Loaded hookup before the name and
        /// parameter panel are filled.
        /// </summary>
        public MachineDisplay(MachineModel mm,Action handler) : this()
        {
            model = mm;
            AdjustSizeActionHandler = handler;
            AdjustSizeAction += handler;

            set_name();

            model.machine.PropertyChanged += Machine_PropertyChanged;

            // build the parameter displays
            update_parameters(model.targeted_parameter_models);
        }

        public void prepare_for_deletion()
        {
            AdjustSizeAction -= AdjustSizeActionHandler;
            model.machine.PropertyChanged -= Machine_PropertyChanged;
        }

        void Machine_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only renames matter here; other property changes are ignored.
            if (!e.PropertyName.Equals("Name")) return;
            set_name();
        }

        void MachineDisplay_Loaded(object sender, RoutedEventArgs e)
        {
            if (loaded_) return;
            loaded_ = true;
            // edit_MouseDown uses this window, so it works only after Loaded has run.
            parameter_selector_dialog_window = new PersistentWindow();
            parameter_selector_dialog_window.Top = 400;
            parameter_selector_dialog_window.Left = 500;
            parameter_selector_dialog_window.Height = 350;
            parameter_selector_dialog_window.Width = 300;
        }

        public void set_name()
        {
            if (model == null) return;
            machine_name_display.Text = model.ToString();
        }

        void Triangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The triangle's angle records the state: 90 means expanded and 0 means collapsed.
            // Each click flips both the angle and the panel visibility.
            if (triangle_rotation.Angle > 0)
            {
                param_panel.Visibility = Visibility.Collapsed;
                triangle_rotation.Angle = 0;
            }
            else
            {
                param_panel.Visibility = Visibility.Visible;
                triangle_rotation.Angle = 90;
            }

            AdjustSizeAction();
        }

        PersistentWindow parameter_selector_dialog_window;
        void edit_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A new dialog is built on every click, but it reuses the same window.
            ParamSelectorDialog psd = new ParamSelectorDialog(model, parameter_selector_dialog_window,update_parameters);
            parameter_selector_dialog_window.Content = psd;
            parameter_selector_dialog_window.Show();
        }

        void update_parameters(List<ParameterModel> new_list)
        {
            // delete existing parameter controls, if any
            model.targeted_parameter_models = new_list;
            // The children are copied into a list first so each old display can detach before
            // Clear. Every child is assumed to be a ParameterDisplay.
            foreach (ParameterDisplay c in param_panel.Children.Cast<ParameterDisplay>().ToList())
            {
                c.prepare_for_deletion();
            }
            param_panel.Children.Clear();

            // make new parameter controls and add to the panel
            foreach (ParameterModel p in new_list)
            {
                param_panel.Children.Add(new ParameterDisplay(p));
            }

            // Runs after the panel is rebuilt so the host can measure the new content.
            if(AdjustSizeAction != null) AdjustSizeAction();
           
            // update Buzz with a copy of the new state
            if (Statics.UpdateAction != null) Statics.UpdateAction();

        }
    }
}
