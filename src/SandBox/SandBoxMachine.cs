/*
 * Declares a Buzz machine allowing up to 32 tracks, plus a WPF control used as its editor. The
 * factory's CreateGUI builds a fresh SandBoxMachineGUI on each call, and the machine is handed to
 * that control afterwards through its Machine property. The machine class itself holds only a
 * property-change event.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xaml;
using BuzzGUI.Interfaces;
using BuzzGUI.Common;
using Buzz.MachineInterface;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.ComponentModel;

namespace SandBox
{
    /// <summary>
    /// MaxTracks caps the track count at 32.
    /// </summary>
    [MachineDecl(Name = "Snowglobe SandBox", ShortName = "SandBox", Author = "Sam Example", MaxTracks = 32)]
    public class SandBoxMachine : IBuzzMachine, INotifyPropertyChanged
    {
        // Implement INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class MachineGUIFactory : IMachineGUIFactory
    {
        public IMachineGUI CreateGUI(IMachineGUIHost host)
        {
            return new SandBoxMachineGUI();
        }
    }  
    
    /// <summary>
    /// Interaction logic for SandBoxMachineGUI.xaml
    /// </summary>
    public partial class SandBoxMachineGUI : UserControl, IMachineGUI, INotifyPropertyChanged
    {
        private IMachine machine;

        public event PropertyChangedEventHandler PropertyChanged;

        public IMachine Machine
        {
            get { return machine; }
            set 
            {
                machine = value;
            }
        }
        
        public SandBoxMachineGUI()
        {
            // Builds the control's visual tree from its XAML markup.
            InitializeComponent();
        }
    }

}
