/*
 * Shows one parameter as a slider with its described value, linked both ways to the live
 * parameter: moving the slider calls SetValue, and parameter change events update the slider.
 * Subscription happens on the first Loaded and is undone by prepare_for_deletion, which should be
 * called before the control is dropped. Global parameters use track 0, others the model's track.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using BuzzGUI.Common;
using BuzzGUI.Interfaces;
using System.Windows.Input;

namespace Parambulator
{
    /// <summary>
    /// Interaction logic for ParameterDisplay.xaml
    /// </summary>
    public partial class ParameterDisplay : UserControl
    {
        ParameterModel model;
        public IParameter param { get { return model.parameter; } }

        public ParameterDisplay( ParameterModel pm )
        {
            InitializeComponent();
            model = pm;

            param_slider.Minimum = model.parameter.MinValue;
            param_slider.Maximum = model.parameter.MaxValue;
            param_slider.Value = param.GetValue( model.track );

            param_name_display.Text = model.ToString();
            param_name_display.ToolTip = param.Name;
            param_slider.ToolTip = param.Name;

            param_val_display.Text = param.DescribeValue( param_slider.Value );

            this.Loaded += ParameterDisplay_Loaded;
        }

        bool loaded_ = false;

        private void ParameterDisplay_Loaded( object sender, RoutedEventArgs e )
        {
            // Loaded can fire again when the control re-enters the visual tree; the flag keeps the
            // subscription and the slider handler from being added twice.
            if( loaded_ ) return;
            loaded_ = true;

            try {
                param.SubscribeEvents( param.Group.Type == ParameterGroupType.Global ? 0 : model.track, param_val_changed, null );
                param_slider.ValueChanged += param_slider_ValueChanged;
            } catch( Exception ) { }
        }

        private void param_val_changed( IParameter ip, int val )
        {
            // The slider handler is detached while the slider follows the parameter, so this
            // update is not written back through SetValue.
            param_slider.ValueChanged -= param_slider_ValueChanged;
            param_slider.Value = ip.GetValue( val );
            param_val_display.Text = ip.DescribeValue( param_slider.Value );
            param_slider.ValueChanged += param_slider_ValueChanged;
        }

        private void param_slider_ValueChanged( object sender, RoutedPropertyChangedEventArgs<int> e )
        {
            param.SetValue( param.Group.Type == ParameterGroupType.Global ? 0 : model.track, param_slider.Value );
        }

        private void param_slider_PreviewMouseMove( object sender, MouseEventArgs e )
        {
            // Slider mouse input clears the shared drag flag on DragDropStackPanel, so working the
            // slider is not treated as a drag.
            DragDropStackPanel.ok_to_drag = false;
        }

        private void param_slider_PreviewMouseDown( object sender, MouseButtonEventArgs e )
        {
            DragDropStackPanel.ok_to_drag = false;
        }

        public void prepare_for_deletion()
        {
            param_slider.ValueChanged -= param_slider_ValueChanged;
            param.UnsubscribeEvents( param.Group.Type == ParameterGroupType.Global ? 0 : model.track, param_val_changed, null );
        }
    }
}
