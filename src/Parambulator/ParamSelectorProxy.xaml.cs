/*
 * Builds a selector row for one parameter: it wraps the parameter in a ParameterModel with a track
 * and shows its name. It then keeps is_selected and the model's track in step with the checkbox
 * and track spinner as the user edits them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using BuzzGUI.Interfaces;
using BuzzGUI.Common;

namespace Parambulator
{
    /// <summary>
    /// Interaction logic for ParamSelectorProxy.xaml
    /// </summary>
    public partial class ParamSelectorProxy : UserControl
    {
        public ParameterModel param_model { get; set; }
        public bool is_selected { get; set; }

        public ParamSelectorProxy( IParameter ip, int trk, bool selected )
        {
            InitializeComponent();

            param_model = new ParameterModel( ip );
            param_model.track = trk;

            param_name_display.Text = ip.Name;

            is_selected = selected;
            selector_box.IsChecked = is_selected;
            selector_box.Checked += select_deselect;
            selector_box.Unchecked += select_deselect;

            // Global parameters have no track, so the spinner is hidden and the model keeps the
            // track passed in.
            if( ip.Group.Type == ParameterGroupType.Global )
                track_spinner.Visibility = System.Windows.Visibility.Collapsed;
            else {
                track_spinner.Value = param_model.track;
                track_spinner.ValueChanged += (o, e) => param_model.track = (int)track_spinner.Value;
            }
        }

        private void select_deselect( object sender, RoutedEventArgs e )
        {
            CheckBox cb = sender as CheckBox;
            is_selected = cb.IsChecked.Value;
        }
    }
}
