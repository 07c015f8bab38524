// Stands in for the Buzz host: the global access to it and the two controls that the machines' XAML uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BuzzGUI.Interfaces;

namespace BuzzGUI.Common
{
    public static class Global
    {
        public static IBuzz Buzz { get; set; }
    }

    public class ParameterSlider : ContentControl
    {
        readonly Slider slider = new Slider { IsSnapToTickEnabled = true, TickFrequency = 1 };

        public event RoutedPropertyChangedEventHandler<int> ValueChanged;

        public ParameterSlider()
        {
            Content = slider;
            slider.ValueChanged += (o, e) => ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<int>((int)e.OldValue, (int)e.NewValue));
        }

        public int Minimum { get { return (int)slider.Minimum; } set { slider.Minimum = value; } }
        public int Maximum { get { return (int)slider.Maximum; } set { slider.Maximum = value; } }
        public int Value { get { return (int)slider.Value; } set { slider.Value = value; } }
    }

    public class NumericUpDown : ContentControl
    {
        readonly TextBlock text = new TextBlock { Text = "0", Width = 24, TextAlignment = TextAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        int value_;

        public event RoutedPropertyChangedEventHandler<int> ValueChanged;

        public NumericUpDown()
        {
            RepeatButton down = new RepeatButton { Content = "-", Width = 16 };
            RepeatButton up = new RepeatButton { Content = "+", Width = 16 };
            down.Click += (o, e) => { if (Value > 0) Value--; };
            up.Click += (o, e) => Value++;
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(down);
            panel.Children.Add(text);
            panel.Children.Add(up);
            Content = panel;
        }

        public int Value
        {
            get { return value_; }
            set
            {
                if (value == value_) return;
                int old = value_;
                value_ = value;
                text.Text = value.ToString();
                ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<int>(old, value));
            }
        }
    }
}
