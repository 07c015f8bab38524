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
    /// User control dialog to choose parameters to target.
    /// </summary>
    public partial class ParamSelectorDialog : UserControl
    {
        public Action<List<ParameterModel>> OKAction;

        MachineModel machine_model; // the machine to display this dialog for, with model of its currently selected params
        Window my_window; // window into which this dialog is placed.

        public ParamSelectorDialog(MachineModel mm, PersistentWindow w , Action<List<ParameterModel>> handler)
        {
            InitializeComponent();

            machine_model = mm;
            machine_name_display.Text = machine_model.name;

            OKAction += handler;
            System.ComponentModel.CancelEventHandler on_closing = null;
            on_closing = (o, e) => { OKAction -= handler; w.Closing -= on_closing; };
            w.Closing += on_closing;
            my_window = w;
            build_selector_display();
        }

        IMachine machine
        {
            get
            {
                return machine_model.machine;
            }
        }

        void build_selector_display()
        {
            // check which of the param 
            // buttons should be selected
            List<IParameter> current_selections = machine_model.targeted_parameter_models.Select(tpm => tpm.parameter).ToList();

            // build a list of all global & track params in this machine

            List<IParameter> track_globals = machine.ParameterGroups.Where(pg => pg.Type == ParameterGroupType.Global).FirstOrDefault().Parameters.ToList();
            List<IParameter> track_params  = machine.ParameterGroups.Where(pg => pg.Type == ParameterGroupType.Track).FirstOrDefault().Parameters.ToList();
            List<IParameter> track_params_and_globals = track_globals.Union(track_params).ToList();

            foreach (IParameter ip in track_params_and_globals)
            {
                int track = 0;
                if(current_selections.Contains(ip)) track = machine_model.targeted_parameter_models.Where(tm => tm.parameter == ip).Select(tm => tm.track).FirstOrDefault();

                param_stack.Children.Add(
                    new ParamSelectorProxy(
                        ip,
                        track,
                        current_selections.Contains(ip)
                        )
                    );
            }
        }

        void OK_Click(object sender, RoutedEventArgs e)
        {
            List<ParamSelectorProxy> param_proxys = param_stack.Children.Cast<ParamSelectorProxy>().ToList();

            List<ParameterModel> targets = param_proxys.Where(p => p.is_selected).Select(p => p.param_model).ToList();

            // call back to the Parambulator to save the new set of selected targets & update everything
            if (OKAction != null) OKAction(targets);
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
